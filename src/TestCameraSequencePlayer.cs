/*
 * Plays the first camera pan sequence in the scene as soon as the object starts. Start launches
 * PlaySequence, which finds the CameraPans-tagged manager, gets sequence 0 and waits on its Play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestCameraSequencePlayer : MonoBehaviour {
	CameraPanSequence panSequence;

	// Use this for initialization
	void Start () {
		StartCoroutine(PlaySequence());
		Debug.Log("start function");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator PlaySequence()
	{
		Debug.Log("start play");
		CameraPanManager pans = GameObject.FindWithTag("CameraPans").GetComponent<CameraPanManager>();
		panSequence = pans.GetPanSequenceFor(0);
		yield return panSequence.Play();
	}
}
