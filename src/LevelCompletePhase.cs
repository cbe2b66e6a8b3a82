using System.Collections;
using UnityEngine;

//This is meant to be applied to the level manager
//The level manager can use this base class to determine what phase of the level the player is on
//and to perform level initialization like opening doors, closing doors, etc

//New phases can be created that perform different duties in the level setup while maintaining the concept
//of being the currently running phase
public class LevelCompletePhase : LevelPhase
{
    protected System.Collections.Generic.List<CameraPanToTarget> scripts;
    PlayerControl[] player;
    private CameraScript currentScript;
    private CameraPanSequence panSequence;

    public float runDuration;
    public float startFadeAfter;
    public Transform pOneStartPos;
    public Transform pTwoStartPos;
    public Transform pOneEndPos;
    public Transform pTwoEndPos;
    AnimationProperties animProps;
    private readonly string animRun = "cinematic-run";
    HUD _hud;
    HUD hud { get { return _hud ? _hud : (_hud = Hierarchy.GetComponentWithTag<HUD>()); } }

    public bool blockPause = true;

    public override void Initialize()
    {
        Fader.Maxxed();
        FaderOnGUI.Clear();
    }

    public override void OnActivate()
    {
        GameObject hud = GameObject.FindWithTag("HUDCam");
        Camera cam = hud.GetComponent<Camera>();
        cam.enabled = false;

        // This local array hides the player field, so the field is never filled.
        GameObject[] player = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject pl in player)
        {
            PlayerControl control = pl.GetComponent<PlayerControl>();
            DisablePlayer(control);

            // The player-controlled hero runs along the pOne path and the AI companion along the
            // pTwo path. Any other mode is not moved.
            if (control.playerControlMode == PlayerControlMode.player)
                StartCoroutine(MoveToPoint(pl, pOneStartPos, pOneEndPos));

            if (control.playerControlMode == PlayerControlMode.ai)
                StartCoroutine(MoveToPoint(pl, pTwoStartPos, pTwoEndPos));
        }

        StartCoroutine("WaitForCompletion");
        StartCoroutine("PlaySequence");
    }

    IEnumerator MoveToPoint(GameObject pl, Transform beginPos, Transform endPos)
    {
        Animation anim = pl.GetComponentInChildren<Animation>();
        AnimationProperties animProps = pl.GetComponent<AnimationProperties>();
        anim.Play(animRun);
        anim.Blend(animRun, 1f, animProps.GetFadeInTime(animRun));

        // The run takes runDuration seconds. Each frame the hero is placed on the line and faces
        // along it.
        for (Timer t = new Timer(runDuration); t; )
        {
            pl.transform.position = Vector3.Lerp(beginPos.position, endPos.position, t.progress);
            pl.transform.forward = endPos.position - beginPos.position;
            yield return null;
        }

        // This loop never ends on its own. It pins the hero to the end point and freezes the run
        // animation until the phase is destroyed or its coroutines are stopped.
        while (true)
        {
            pl.transform.position = endPos.position;
            anim[animRun].speed = 0;
            yield return null;
        }
    }

    IEnumerator PlaySequence()
    {
        yield return LevelInitialization.WaitUntilReady();
        yield return null;

        CameraPanManager pans = GameObject.FindWithTag("CameraPans").GetComponent<CameraPanManager>();
        panSequence = pans.GetPanSequenceFor(3);
        // The camera holds on the final pan. Completion comes from the startFadeAfter timer, not
        // from the pan.
        yield return panSequence.PlayAndHold();
    }

    private void DisablePlayer(PlayerControl control)
    {
        control.character.weaponControl.ForceWeaponReadiness(WeaponReadyState.lowered);
        control.allowControl.Off(this);

        // The crosshair is hidden only for the player-controlled hero.
        if (control.playerControlMode == PlayerControlMode.player)
            hud.SetCrosshair(0f);
    }

    IEnumerator WaitForCompletion()
    {
        for (Timer t = new Timer(startFadeAfter, true); t; )
            yield return null;

        // Setting completed calls Complete, which ends this phase and starts the phases in
        // unlocks.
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
