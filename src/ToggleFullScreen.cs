using UnityEngine;

public class ToggleFullScreen : MonoBehaviour {

	// Update is called once per frame
	void Update () 
	{
		// The button name must be defined in the input settings.
		if (Input.GetButtonDown("ToggleFullScreen"))
		{
            GameSettings.ToggleFullScreen();
		}
	}

}
