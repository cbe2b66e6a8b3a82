using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//This is meant to be applied to the level manager
//The level manager can use this base class to determine what phase of the level the player is on
//and to perform level initialization like opening doors, closing doors, etc

//New phases can be created that perform different duties in the level setup while maintaining the concept
//of being the currently running phase
public abstract class LevelPhase : MonoBehaviour
{
    private bool _completed, _failed;
    public bool completed
    {
        get { return _completed; }
        // Complete runs only when the value changes from false to true. Assigning true twice fires
        // it once.
        set { if(_completed != value) { _completed = value; if(_completed) Complete(); } }
    }

    public bool failed
    {
        get { return _failed; }
        // Fail likewise fires only on the change from false to true.
        set { if(_failed != value) { _failed = value; if(_failed) Fail(); } }
    }
    
    public List<LevelPhase> unlocks;
    public List<LevelPhase> deactivates;
    public List<LevelPhase> unlockOnFailure;

    protected CameraControl _cameraControl;
    protected CameraControl cameraControl
    {
        get
        {
            if (_cameraControl == null)
                _cameraControl = GameObject.FindWithTag("CameraSystem").GetComponentInChildren<CameraControl>();
            return _cameraControl;
        }
        
    }

    public bool _running = false;
    public bool running
    {
        get { return _running; }
        set { if (_running != value) { _running = value; UpdateRunning(); } }
    }

    private void UpdateRunning()
    {
        if(_running)
        {
            // Both flags are cleared before OnActivate, so a phase that runs again can complete or
            // fail again.
            completed = false;
            failed = false;
            OnActivate();
        }
        else
        {
            OnDeactivate();
        }
    }

    void Complete()
    {
        // The phase stops running before its unlocks start, which calls OnDeactivate before
        // OnCompleted.
        running = false;
        OnCompleted();
        foreach (LevelPhase lp in unlocks)
            lp.running = true;
        foreach (LevelPhase lp in deactivates)
            lp.running = false;
    }

    void Fail()
    {
        running = false;
        OnFailure();
        foreach (LevelPhase lp in unlockOnFailure)
            lp.running = true;
    }

    void Start()
    {
        StartCoroutine("OnStart");
    }

    /// <summary>
    /// Activation is held back one frame after Initialize, so every phase has initialised before
    /// any of them activates. A phase already marked complete in the editor completes at that
    /// point.
    /// </summary>
    IEnumerator OnStart()
    {
        Initialize();
        yield return null;
        if (_running)
        {
            completed = false;
            failed = false;
            OnActivate();
        }
        if (_completed)
            Complete();
    }

    public void Reset()
    {
        completed = false;
        failed = false;
        // The backing field is set directly so that OnDeactivate is not called during a reset.
        _running = false;
        OnReset();
        StartCoroutine("OnStart");
    }
    
    public virtual void Initialize() { }
    public virtual void OnActivate() { }
    public virtual void OnDeactivate() { }
    public virtual void OnCompleted() { }
    public virtual void OnFailure() { }
    public virtual void OnReset() { }
}
