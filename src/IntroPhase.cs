using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//This is meant to be applied to the level manager
//The level manager can use this base class to determine what phase of the level the player is on
//and to perform level initialization like opening doors, closing doors, etc

//New phases can be created that perform different duties in the level setup while maintaining the concept
//of being the currently running phase
public class IntroPhase : LevelPhase
{
    protected List<CameraPanToTarget> scripts;
    private CameraScript currentScript;
    private CameraPanSequence panSequence;
    private Music music;

    public bool blockPause = true;

    public override void Initialize()
    {
        Fader.Maxxed();
        FaderOnGUI.Clear();
        // Grayscale, vignette and blur start switched off for every level start.
        ResetScreenColor();
    }

    public override void OnActivate()
    {
        Fader.Maxxed();

        GameObject hud = GameObject.FindWithTag("HUDCam");
        Camera cam = hud.GetComponent<Camera>();
        cam.enabled = false;
		
		PlayerToggling toggle = Hierarchy.GetComponentWithTag<PlayerToggling>("PlayerToggling");
		toggle.mainCharacter.allowControl.Off(this);
		toggle.companion.allowControl.Off(this);

        StartCoroutine("PlaySequence");
        Fader.FadeIn(1f);
    }

    IEnumerator PlaySequence()
    {
        yield return LevelInitialization.WaitUntilReady();
        yield return null;

        CameraPanManager pans = GameObject.FindWithTag("CameraPans").GetComponent<CameraPanManager>();
        // Pan sequence 1 is the intro. The cannon intro uses 2 and the ending run uses 3.
        panSequence = pans.GetPanSequenceFor(1);
        yield return panSequence.Play();

        completed = true;
    }

    public void ResetScreenColor()
    {
        // The string form of StopCoroutine affects only coroutines that were started by that name.
        StopCoroutine("FadeScreenColor");

        GameObject screenFX = GameObject.FindWithTag("MainCamera");
        GrayscaleMapEffect effect = screenFX.GetComponent<GrayscaleMapEffect>();
        SupportImageEffects.SetEnabled(effect, false);

        MappedVignetting mv = screenFX.GetComponent<MappedVignetting>();
        SupportImageEffects.SetEnabled(mv, false);

        BlurEffect blur = screenFX.GetComponent<BlurEffect>();
        SupportImageEffects.SetEnabled(blur, false);
    }

    public override void OnFailure()
    {
        StartCoroutine("WaitAndUnblockPause");
    }

    /// <summary>
    /// Control comes back only once the pan completes, which undoes the Off calls made in
    /// OnActivate.
    /// </summary>
    public override void OnCompleted()
    {
        PlayerToggling toggle = Hierarchy.GetComponentWithTag<PlayerToggling>("PlayerToggling");
        toggle.mainCharacter.allowControl.On(this);
        toggle.companion.allowControl.On(this);

        StartCoroutine("WaitAndUnblockPause");
    }

    IEnumerator WaitAndUnblockPause()
    {
        if (!blockPause)
            yield break;

        yield return new WaitForSeconds(0.1f);
        blockPause = false;
    }
}
