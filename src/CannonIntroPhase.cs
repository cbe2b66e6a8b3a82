using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//This is meant to be applied to the level manager
//The level manager can use this base class to determine what phase of the level the player is on
//and to perform level initialization like opening doors, closing doors, etc

//New phases can be created that perform different duties in the level setup while maintaining the concept
//of being the currently running phase
public class CannonIntroPhase : LevelPhase
{
    public List<Transform> playerPos;
    public List<GameObject> linkedCannons;
    protected List<CameraPanToTarget> scripts;
    GameObject character;

    private CameraScript currentScript;
    private CameraPanSequence panSequence;

    public bool blockPause = true;

    public override void Initialize()
    {
        Fader.Maxxed();
        FaderOnGUI.Clear();
    }

    /// <summary>
    /// The HUD camera stays off and both heroes lose control until the pan sequence completes.
    /// </summary>
    public override void OnActivate()
    {
        Fader.Maxxed();

        GameObject hud = GameObject.FindWithTag("HUDCam");
        Camera cam = hud.GetComponent<Camera>();
        cam.enabled = false;
        character = GameObject.FindGameObjectWithTag("Player");

        List<Vector3> positions = new List<Vector3>(playerPos.Count);
        foreach (Transform t in playerPos)
            positions.Add(t.position);

        // Each player gets a random, distinct spawn position. This needs at least as many
        // playerPos entries as tagged players.
        foreach (PlayerControl pc in Hierarchy.GetComponentsWithTag<PlayerControl>("Player"))
            pc.startPos = Arrays.PickRandomAndRemove<Vector3>(positions);

	    List<Quaternion> rotations = new List<Quaternion>(playerPos.Count);
        foreach (Transform t in playerPos)
            rotations.Add(t.rotation);

        // Rotations are drawn separately from positions, so a player's rotation need not come from
        // the same transform as its position.
        foreach (PlayerControl pc in Hierarchy.GetComponentsWithTag<PlayerControl>("Player"))
            pc.startRot = Arrays.PickRandomAndRemove<Quaternion>(rotations);

        // The respawn is requested only for the first object tagged Player.
        character.GetComponent<PlayerControl>().CallRespawnOnCutscene();
        StartCoroutine("PlaySequence");
        StartCoroutine("FireCannons");
        StartCoroutine("LowerWeapons");

        PlayerToggling toggle = Hierarchy.GetComponentWithTag<PlayerToggling>("PlayerToggling");
        toggle.mainCharacter.allowControl.Off(this);
        toggle.companion.allowControl.Off(this);

        Fader.FadeIn(1f);
    }
	
	//Lower our weapons for the cutscene
	IEnumerator LowerWeapons(){
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject player in players)
		{
			WeaponControl wc = player.GetComponent<WeaponControl>();
			wc.ForceWeaponReadiness(WeaponReadyState.lowered);	
			
		}
		yield return 0;
	}
	
	
    //start firing the cannons!
    IEnumerator FireCannons()
    {
        foreach (GameObject cn in linkedCannons)
        {
            ShootCannon cannonScript = cn.GetComponent<ShootCannon>();
            if(!cannonScript.isActivated)
                cannonScript.activateCannon();
            // Each cannon fires 0.2 seconds after the one before it. Cannons that are already
            // active are skipped but still wait their turn.
            yield return new WaitForSeconds(0.2f);
        }        
    }

    IEnumerator PlaySequence()
    {
        // The pan waits for level initialisation plus one extra frame before looking up the camera
        // pans.
        yield return LevelInitialization.WaitUntilReady();
        yield return null;

        CameraPanManager pans = GameObject.FindWithTag("CameraPans").GetComponent<CameraPanManager>();
        panSequence = pans.GetPanSequenceFor(2);
        yield return panSequence.Play();

        completed = true;
    }

    public override void OnFailure()
    {
        StartCoroutine("WaitAndUnblockPause");
    }

    /// <summary>
    /// Control released here balances the Off calls made with this phase as the owner in
    /// OnActivate.
    /// </summary>
    public override void OnCompleted()
    {
        PlayerToggling toggle = Hierarchy.GetComponentWithTag<PlayerToggling>("PlayerToggling");
        toggle.mainCharacter.allowControl.On(this);
        toggle.companion.allowControl.On(this);

        StartCoroutine("WaitAndUnblockPause");
    }

    /// <summary>
    /// Pause stays blocked for 0.1 seconds after the phase ends, and is cleared only once.
    /// </summary>
    IEnumerator WaitAndUnblockPause()
    {
        if (!blockPause)
            yield break;

        yield return new WaitForSeconds(0.1f);
        blockPause = false;
    }
}
