/*
 * Keeps a list of GameObjects that are switched on or off together, skipping null entries.
 */
using System.Collections.Generic;
using UnityEngine;

	[AddComponentMenu("Waves and Spawning/Object Group")]
	public class ObjectGroup : MonoBehaviour {
		[HideInInspector] public List<GameObject> _objects;
		
		public string label{
			get {
				return gameObject != null ? gameObject.name : "?";
			}
		}
		
		public List<GameObject> objects{
			get{
				// Created on first access, so callers never see a null list.
				if (_objects == null){
					_objects = new List<GameObject>();
				}
				return _objects;
			}
		}
		
		public void Enable()
		{
			foreach(GameObject o in this.objects)
			{
				if(o != null)
					o.active = true;
			}
		}
	
		public void Disable()
		{
			foreach(GameObject o in this.objects)
			{
				if(o != null)
					o.active = false;
			}
		}
	}
