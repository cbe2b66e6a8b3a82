using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays its shots in order through CameraControl, each for its shotDuration. If canSkip is set,
/// keys can skip ahead.
/// </summary>
public class CameraPanSequence : MonoBehaviour
{
    public List<CameraShot> shots;

    bool completed;
    int index;
    CameraShot currentShot;

    public bool canSkip = true;

    CameraControl cameraControl;

    void Start()
    {
        // Needs an object tagged CameraSystem with a CameraControl under it.
        cameraControl = GameObject.FindWithTag("CameraSystem").GetComponentInChildren<CameraControl>();
    }

    bool playing = false;
    protected ButtonManager _buttonManager;
    protected ButtonManager buttonManager
    {
        get
        {
            if (_buttonManager == null)
            { _buttonManager = Hierarchy.GetComponentWithTag<ButtonManager>("ButtonManager"); }
            return _buttonManager;
        }
    }

    /// <summary>
    /// If a run is already going, this waits for it to end instead of starting a second one.
    /// </summary>
    public Coroutine Play()
    {
        if(!playing)
                return StartCoroutine("PlaySequence");

        return StartCoroutine("WaitForFinish");
    }

    public Coroutine PlayAndHold()
    {
        if (!playing)
            return StartCoroutine("PlaySequenceAndHold");

        return StartCoroutine("WaitForFinish");
    }

    public void Stop()
    {
        // This ends a PlaySequence or a PlaySequenceAndHold run.
        StopCoroutine("PlaySequence");
        StopCoroutine("PlaySequenceAndHold");
        playing = false;
    }

    IEnumerator WaitForFinish()
    {
        while (playing)
            yield return null;
    }

    IEnumerator PlaySequence()
    {
        playing = true;
        foreach (CameraShot shot in shots)
        {
            currentShot = shot;
            // The script's movement is stretched to span the whole shot.
            currentShot.cameraScript.duration = currentShot.shotDuration;

            if (!currentShot.keepFollowingTarget)
                currentShot.cameraScript.target = null;

            // Created before the cut, so crossfade time counts toward the shot's length.
            Timer t = new Timer(currentShot.shotDuration);

            foreach (CameraShot.MessageTrigger mt in shot.events)
            {
                // Each trigger gets its own coroutine and fires triggerTime seconds after the shot
                // starts, even if later shots have begun.
                this.StartCoroutine("SendMessage", mt);
            }

            // Keeps the cut within the shot, so a 3 s cut on a 2 s shot becomes 2 s.
            currentShot.cutDuration = Mathf.Clamp(currentShot.cutDuration, 0, currentShot.shotDuration);

            if (currentShot.cutType == CameraCutType.crossfade)
                yield return cameraControl.CrossFade(currentShot.cameraScript, currentShot.cutDuration, currentShot.layer, currentShot.easingType, true);
            else
                cameraControl.HardCut(currentShot.cameraScript, currentShot.layer);

            bool skip = false;

            // Return, Space, KeypadEnter or Escape end the current shot early. They are polled
            // once per frame.
            while(t && !skip)
            {
                bool shouldSkip = Input.GetKeyDown(KeyCode.Return) ||
                Input.GetKeyDown(KeyCode.Space) ||
                Input.GetKeyDown(KeyCode.KeypadEnter) ||
                Input.GetKeyDown(KeyCode.Escape);

                skip = canSkip && shouldSkip;
                
                yield return null;
            }

            // Checked on the frame after the wait loop ends. A single skip press therefore
            // normally moves on to the next shot, and a key held down on this frame ends the whole
            // sequence.
            if(canSkip && Input.anyKeyDown)
            {
                playing = false;
                break;
            }
        }
        
        // Empties layer 2 at the end with zero duration.
        cameraControl.CrossFade(null, 0.0f, 2);

        playing = false;       
    }

    /// <summary>
    /// The same as PlaySequence, but layer 2 is not emptied, so the last shot stays on screen. Any
    /// key except the left mouse button skips a shot.
    /// </summary>
    IEnumerator PlaySequenceAndHold()
    {
        playing = true;
        foreach (CameraShot shot in shots)
        {
            currentShot = shot;
            currentShot.cameraScript.duration = currentShot.shotDuration;

            if (!currentShot.keepFollowingTarget)
                currentShot.cameraScript.target = null;

            Timer t = new Timer(currentShot.shotDuration);

            foreach (CameraShot.MessageTrigger mt in shot.events)
            {
                this.StartCoroutine("SendMessage", mt);
            }

            currentShot.cutDuration = Mathf.Clamp(currentShot.cutDuration, 0, currentShot.shotDuration);

            if (currentShot.cutType == CameraCutType.crossfade)
                yield return cameraControl.CrossFade(currentShot.cameraScript, currentShot.cutDuration, currentShot.layer, currentShot.easingType, true);
            else
                cameraControl.HardCut(currentShot.cameraScript, currentShot.layer);

            bool skip = false;

            while (t && !skip)
            {
                bool shouldSkip = Input.anyKeyDown && !Input.GetMouseButtonDown(0);
                skip = canSkip && shouldSkip;
                
                yield return null;
            }

            if (canSkip && Input.anyKeyDown)
            {
                playing = false;
                yield break;
            }
        }
        playing = false;
    }

    IEnumerator SendMessage(CameraShot.MessageTrigger mt)
    {
        // WaitForSeconds uses scaled time.
        yield return new WaitForSeconds(mt.triggerTime);

        mt.GetTarget();

        // RequireReceiver logs an error if no component on the target handles messageName.
        mt.target.SendMessage(mt.messageName, SendMessageOptions.RequireReceiver);
    }
}
