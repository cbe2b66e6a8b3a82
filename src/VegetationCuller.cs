/*
 * Manages the vegetation inside this object's collider bounds while a player is in its trigger.
 * Start gathers, without duplicates, each Vegetation-tagged object whose position lies within the
 * bounds. Entering starts Cull, which every cullInterval checks 30 entries in turn and calls Show
 * or Hide by camera distance. Leaving stops it and hides everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VegetationCuller : MonoBehaviour 
{
	public float cullDistance = 20.0f;
	public float cullInterval = 1.0f;
	
	private float sqrCullDist;
	List<Vegetation> veggies = new List<Vegetation>();
	
	private Camera _cam;
	private Camera cam {
		get {
			if (_cam == null) _cam = Camera.main;
			return _cam;
		}
	}
	
	private int index = 0;
	private int increment = 30;
	
	void Start()
	{
		sqrCullDist = cullDistance * cullDistance;
		
		Bounds b = collider.bounds;
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Vegetation");
		foreach (GameObject obj in objs) {
			if (b.Contains(obj.transform.position)) {
				Vegetation v = obj.GetComponent<Vegetation>();
				// Checked so an object is not added twice to the list.
				if (!veggies.Contains(v)) {
					veggies.Add(v);
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Vegetation Hidden Updates
		if (other.tag == "Player" && veggies.Count > 0) StartCoroutine("Cull");
	}
	
	void OnTriggerExit(Collider other)
	{
		// Vegetation Hidden Updates
		if (other.tag == "Player")
		{
			StopCoroutine("Cull");
			// Stops the round-robin before hiding so a running pass cannot show trees again.
			HideAll();
		}
	}

	private void HideAll()
	{
		foreach (Vegetation tree in veggies)
		{
			tree.Hide();
		}
	}
	
	IEnumerator Cull() 
	{
		while (true) {
			int max = index + increment;
			if (max >= veggies.Count) max = veggies.Count - 1;
			int i;
			// Checks a fixed 30 entries per pass, continuing from where the last pass stopped.
			// With 50 entries, one pass covers 0–29 and the next covers 30–49 and then 0–9.
			for (i = 0; i < increment; i++) {
				// Wraps to the start; with fewer than 30 entries, some are checked more than once
				// in a pass.
				if (index == veggies.Count) index = 0;
				Vegetation veg = veggies[index];
				if (Vector3.SqrMagnitude(cam.transform.position - veg.trans.position) < sqrCullDist) {
					veg.Show();
				} else {
					veg.Hide();
				}
				index++;
			}
			yield return new WaitForSeconds(cullInterval);
		}
	}
}
