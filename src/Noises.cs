/*
 * Holds the Noise data record: where a sound happened, how far it carries, and which object made
 * it.
 */
using UnityEngine;

public class Noises {
	public class Noise {
		public Vector3 position;
		public float range;
		public GameObject sourceObject;
		
		public Noise(Vector3 position, float range, GameObject sourceObject) {
			this.position = position;
			this.range = range;
			this.sourceObject = sourceObject;
		}
	}
}
