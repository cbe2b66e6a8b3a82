using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//This is meant to be applied to the level manager
//The level manager can use this base class to determine what phase of the level the player is on
//and to perform level initialization like opening doors, closing doors, etc

//New phases can be created that perform different duties in the level setup while maintaining the concept
//of being the currently running phase
public class GamePhase : LevelPhase
{
    protected List<CameraPanToTarget> scripts;
    private CameraScript currentScript;
    private CameraPanSequence panSequence;
    WaveManager waves;
    public float completionWait;
    private Music music;

    public bool blockPause = true;

    public bool active { get; private set; }

    public override void Initialize()
    {
        Fader.Maxxed();
        FaderOnGUI.Clear();

        waves = GameObject.FindWithTag("WaveManager").GetComponent<WaveManager>();
        // Wave events reach OnWaveStarted and OnWaveCompleted on this object.
        waves.SubscribeToWaveUpdates(gameObject);
        // This runs from Initialize, so holding Q and L together ends the level even before this
        // phase is active. It can trigger only once.
        StartCoroutine(CheatCompletion());
    }

    IEnumerator CheatCompletion()
    {
        for (bool activated = false; !activated; )
        {
            if (Input.GetKey(KeyCode.Q) && Input.GetKey(KeyCode.L))
            {
                activated = true;
                Debug.Log("Ending game");
                StartCoroutine(WaitAndComplete());
            }

            yield return null;
        }
    }

    public override void OnActivate()
    {
        // The active flag gates character switching in PlayerToggling.
        active = true;
        
        Fader.Maxxed();

        GameObject hud = GameObject.FindWithTag("HUDCam");
        Camera cam = hud.GetComponent<Camera>();
        cam.enabled = true;

        Fader.FadeIn(2.0f);

        EventHandler.GeneralStateChanged(EventHandler.EventType.LEVEL_START);
    }

    public override void OnDeactivate()
    {
        active = false;
    }

    void OnWaveStarted(WaveManager.WaveInformation wave) { }

    void OnWaveCompleted(WaveManager.WaveInformation wave)
    {
        // The level completes only when the last wave, the one whose number equals the total, is
        // finished.
        if (wave.number == wave.total)
            StartCoroutine(WaitAndComplete());
    }

    IEnumerator WaitAndComplete()
    {
        EventHandler.GeneralStateChanged(EventHandler.EventType.LEVEL_COMPLETE);

        // The completion event is raised straight away, and the phase is marked complete only
        // after completionWait seconds have passed.
        for (Timer t = new Timer(completionWait, true); t; )
            yield return null;

        completed = true;
    }

    public override void OnFailure()
    {
        StartCoroutine("WaitAndUnblockPause");
    }

    public override void OnCompleted()
    {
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
