/*
 * Base for menu screens that an owner draws by calling DrawGUI, which does nothing until ready is
 * true. The first WaitUntilReady call starts DoInitialise once, and it returns a coroutine that
 * polls ready every frame. An override of DoInitialise must set ready itself, or every waiter
 * polls forever and the screen never draws. EnableInput and DisableInput register or drop each
 * name in buttons with the ButtonManager, then call the matching hook. The MainGUI, ButtonManager
 * and Translator are looked up on first use and cached.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Simple base for a GUI screen - component controlling the GUI
/// </summary>
public class GUIScreen : MonoBehaviour {
    private bool _ready;
    public bool ready
    {
        get { return _ready; }
        protected set { _ready = value; }
    }
    private bool initialised = false;

    protected MainGUI _guiScreens;
    protected MainGUI guiScreens
    {
        get
        {
            // Looked up by tag on first access and kept; if the lookup comes back null it is tried
            // again on the next access.
            if (_guiScreens == null)
            {
                _guiScreens = Hierarchy.GetComponentWithTag<MainGUI>("GUIScreens");
            }
            return _guiScreens;
        }
    }
    private ButtonManager _buttonManager;
    protected ButtonManager buttonManager
    {
        get
        {
            if (_buttonManager == null)
            {
                _buttonManager = Hierarchy.GetComponentWithTag<ButtonManager>("ButtonManager");
            }
            return _buttonManager;
        }
    }
    private Translator _translator;
    protected Translator translator
    {
        get
        {
            if (_translator == null)
            {
                _translator = Localization.GetTranslator();
            }
            return _translator;
        }
    }
    public string[] buttons;
    // The hover and click sounds of this screen's buttons (none when left empty).
    public string mouseOver;
    public string clickSound;

    void Start()
    {
        // Switched off at start, so this component has no per-frame callbacks and draws only when
        // DrawGUI is called.
        enabled = false;
    }
    public void EnableInput()
    {
        foreach (string element2D in buttons)
        {
            buttonManager.SubscribeButton(element2D, mouseOver, clickSound);
        }
        OnEnableScreen();
    }
    public virtual void OnEnableScreen()
    { }
    public void DisableInput()
    {
        foreach (string element2D in buttons)
        {
            buttonManager.UnsubscribeButton(element2D);
        }
        OnDisableScreen();
    }
    public virtual void OnDisableScreen()
    { }

    public virtual void Reset() { }

    public void DrawGUI()
    {
        if (!ready)
            return;
        RenderGUI();
    }

    public virtual void RenderGUI()
    { }

    public Coroutine WaitUntilReady()
    {
        // A null result makes a yield return wait just one frame.
        if (ready)
            return null;

        if (!initialised)
        {
            initialised = true;
            StartCoroutine("DoInitialise");
        }

        return StartCoroutine("WaitForReady");
    }

    protected virtual IEnumerator DoInitialise()
    {
        yield return null;
        ready = true;
    }
    private IEnumerator WaitForReady()
    {
        while (!ready)
        {
            yield return null;
        }
    }
}
