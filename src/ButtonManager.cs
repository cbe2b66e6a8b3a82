using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A button is always active (receives clicks) if its rectangle is contained on screen
/// and a parent does not clip it and a 2d object is not blocking it.
/// Layering order can be programmed in. 2d object is drawn based on when it appears down the hierarchy.
/// Keyboard use and mouse use can be detected, and work interrelatedly-- picking any button with a mouse will
/// restart mouse selections (doesnt just keep the last selected). Using a keyboard to select will
/// maintain the keyboard selection mode until the mouse is moved or clicked.
/// </summary>
public class ButtonManager : MonoBehaviour {
    /// <summary>
    /// Mouse and keyboard are the two selection modes; moving the mouse more than one pixel
    /// switches back to mouse picking.
    /// </summary>
    private enum SelectionType { mouse, keyboard }

    #region fields

    /// <summary>
    /// Catch-all button covering the whole screen at the lowest layer, so a click that lands on no
    /// other button still resolves to this name.
    /// </summary>
    public const string NO_BUTTON = "_SCREEN";
    public List<KeyCode> selectKeys;

    /// <summary>
    /// lastKey holds the previous frame's raw axis values, so a held arrow key moves the selection
    /// only once; lastMouse is used to detect mouse movement between frames.
    /// </summary>
    private Vector2 lastKey, lastMouse;
    private ButtonInfo activeButton, lastButton;
    /// <summary>
    /// Turn this off if you dont actually want to use keyboard navigation for this. Note that
    /// it dosnt fix the problem with being uncertain about whether you are using keyboard or mouse
    /// -- you should just have to turn off keyboard support if you want
    /// it to require mouses for functioning (but it will still focus on a keyboard selected button,
    /// and click it)
    /// </summary>
    public bool allowKeyboardSelect = true;
    /// <summary>
    /// All the button info objects that could be selected. Will be sorted before selection takes
    /// place based on the layer of the buttons. Higher layer numbers mean higher possibility for buttons to
    /// be picked.
    /// </summary>
    private List<ButtonInfo> buttons = new List<ButtonInfo>();

    /// <summary>
    /// Screen size at the time the rectangles were last scaled; OnResolutionChanged compares
    /// against these to get the scale ratio.
    /// </summary>
    private float screenWidth = Screen.width;
    private float screenHeight = Screen.height;

    #endregion
    #region class lifetime

    /// <summary>
    /// Sorts by descending layer so higher layers are tested first and win overlaps. List.Sort is
    /// not stable, so the order among equal layers is not guaranteed to follow subscription order.
    /// </summary>
    private static int CompareButtonInfo(ButtonInfo a, ButtonInfo b) {
        return -a.layer.CompareTo(b.layer);
    }

    #endregion
    #region script lifetime

    /// <summary>
    /// Input.mousePosition has its origin at the bottom left. Flipping y gives the top-left origin
    /// that GUI rectangles use, e.g. y=10 on a 600-high screen becomes 590.
    /// </summary>
    public Vector2 mousePosition {
        get {
            Vector2 mouse = Input.mousePosition;
            mouse.y = Screen.height - mouse.y;
            return mouse;
        }
    }

    void Awake() {
        // Only one screen catch-all may exist; it takes layer int.MinValue so every other button
        // sorts ahead of it, and it is left out of keyboard navigation.
        if (!IsSubscribed(NO_BUTTON)) {
            SubscribeButton(NO_BUTTON, Master2D.screenRect, null, null, int.MinValue, false);
        }
    }

    /// <summary>
    /// Compares names by value in a linear scan; duplicate names are allowed, and this only reports
    /// whether at least one exists.
    /// </summary>
    public bool IsSubscribed(string identifier) {
        for (int i = 0; i < buttons.Count; i ++) {
            if (buttons[i].name == identifier) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Exactly the same as SubscribeButton but forces a 0 to the layer parameter.
    /// If you are planning on keeping a button for the lifetime of the hud, feel free to just throw away the return result
    /// of this function. That is, in most cases the buttons you subscribe will always be around.
    /// </summary>
    public string SubscribeButton(string identifier, Rect r) {
        return SubscribeButton(identifier, r, null, null, 0, true);
    }

    /// <summary>
    /// Exactly the same as SubscribeButton but forces a 0 to the layer parameter and puts in the
    /// "allowKeyboardSelect" value.
    /// </summary>
    public string SubscribeButton(string identifier, Rect r, bool allowKeyboardSelect) {
        return SubscribeButton(identifier, r, null, null, 0, allowKeyboardSelect);
    }

    /// <summary>
    /// Exactly the same as SubscribeButton but forces a 0 to the layer parameter and element2D to the identifier parameter
    /// </summary>
    public string SubscribeButton(string element2D) {
        return SubscribeButton(element2D, null, null, 0, true);
    }

    /// <summary>
    /// Exactly the same as SubscribeButton but forces a 0 to the layer parameter and element2D to the identifier parameter
    /// and sets the allowKeyboardSelect variable.
    /// </summary>
    public string SubscribeButton(string element2D, bool allowKeyboardSelect) {
        return SubscribeButton(element2D, null, null, 0, allowKeyboardSelect);
    }

    /// <summary>
    /// Exactly the same as SubscribeButton but forces null on each sound parameter.
    /// </summary>
    public string SubscribeButton(string identifier, Rect r, int layer) {
        return SubscribeButton(identifier, r, null, null, layer, true);
    }

    /// <summary>
    /// Exactly the same as SubscribeButton but sets null to the mouseOverSound and clickSound parameters.
    /// </summary>
    public string SubscribeButton(string element2D, int layer) {
        return SubscribeButton(element2D, null, null, layer, true);
    }

    /// <summary>
    /// Exactly the same as SubscribeButton but forces a 0 to the layer parameter.
    /// </summary>
    public string SubscribeButton(string identifier, Rect r, string mouseOverSound, string clickSound) {
        return SubscribeButton(identifier, r, mouseOverSound, clickSound, 0, true);
    }

    /// <summary>
    /// Exactly the same as SubscribeButton but forces a 0 to the layer parameter.
    /// </summary>
    public string SubscribeButton(string element2D, string mouseOverSound, string clickSound) {
        return SubscribeButton(element2D, mouseOverSound, clickSound, 0, true);
    }

    /// <summary>
    /// This function is responsible for subscribing a button to ButtonManager's list
    /// of active buttons. A button will only be able to be clicked if the button manager knows
    /// about it. The function returns the new identifier (string name of the button) if you
    /// don't want it to be the exact same as what you entered in.
    /// </summary>
    /// <param name="identifier">A name that you make up to help identify this button in the future.</param>
    /// <param name="r">The rectangle of this button.</param>
    /// <param name="mouseOverSound">A sound to play when the mouse hovers this button.</param>
    /// <param name="clickSound">The sound to play when this button is clicked.</param>
    /// <param name="layer">Which layer to place this on. Higher number = higher layer. Equalities are settled naturally, first subscribed, first layer</param>
    /// <param name="allowKeyboardSelect">true if you want to allow this button object to behave like the eight-directional buttons in a fighting game.</param>
    public string SubscribeButton(string identifier, Rect r, string mouseOverSound,
        string clickSound, int layer, bool allowKeyboardSelect) {
        // Sorting after every add keeps the list ordered by layer, which GetMouseSelect relies on
        // when it returns the first hit.
        ButtonInfo b = new ButtonInfo(identifier, r, mouseOverSound, clickSound, layer);
        b.allowKeyboardSelect = allowKeyboardSelect;
        buttons.Add(b);
        buttons.Sort(CompareButtonInfo);
        return b.name;
    }

    /// <summary>
    /// This function is responsible for subscribing a button to ButtonManager's list
    /// of active buttons. This button will open the settings of an element2D if you click on it.
    /// The element2D attached must be somewhere in the chain of ancestors to this HUD.
    /// A button will only be able to be clicked if the button manager knows
    /// about it. The function returns the new identifier (string name of the button) if you
    /// don't want it to be the exact same as what you entered in.
    /// </summary>
    /// <param name="element2D">The name of the element2D.</param>
    /// <param name="mouseOverSound">A sound to play when the mouse hovers this button.</param>
    /// <param name="clickSound">The sound to play when this button is clicked.</param>
    /// <param name="layer">Which layer to place this on. Higher number = higher layer. Equalities are settled naturally, first subscribed, first layer</param>
    /// <param name="allowKeyboardSelect">true if you want to allow this button object to behave like the eight-directional buttons in a fighting game.</param>
    public string SubscribeButton(string element2D, string mouseOverSound,
        string clickSound, int layer, bool allowKeyboardSelect) {
        ButtonInfo b = new ButtonInfo(element2D, mouseOverSound, clickSound, layer);
        b.allowKeyboardSelect = allowKeyboardSelect;
        buttons.Add(b);
        buttons.Sort(CompareButtonInfo);
        return b.name;
    }

    /// <summary>
    /// This function is responsible for subscribing a button to ButtonManager's list
    /// of active buttons. This button can open the settings of any child element2D at any child.
    /// </summary>
    /// <param name="rect">The information about the row/column selecting and the 2d settings to give the element 2d</param>
    /// <param name="mouseOverSound">A sound to play when the mouse hovers this button.</param>
    /// <param name="clickSound">The sound to play when this button is clicked.</param>
    /// <param name="layer">Which layer to place this on. Higher number = higher layer. Equalities are settled naturally, first subscribed, first layer</param>
    /// <param name="allowKeyboardSelect">true if you want to allow this button object to behave like the eight-directional buttons in a fighting game.</param>
    public string SubscribeButton(HUDIcon.RectangleSettings rect, string mouseOverSound,
        string clickSound, int layer, bool allowKeyboardSelect) {
        ButtonInfo b = new ButtonInfo(rect, mouseOverSound, clickSound, layer);
        b.allowKeyboardSelect = allowKeyboardSelect;
        buttons.Add(b);
        buttons.Sort(CompareButtonInfo);
        return b.name;
    }

    /// <summary>
    /// This function is responsible for removing a button from the ButtonManager's list
    /// of active buttons. When a button is removed, it will be unselectable and cannot be
    /// accessed by IsSelected, IsBeingClicked, or WasClicked.
    /// </summary>
    public void UnsubscribeButton(string identifier) {
        // Removes only the first button with this name if duplicates exist.
        int kill = -1;
        for (int i = 0; i < buttons.Count; i ++) {
            if (buttons[i].name == identifier) {
                kill = i;
                break;
            }
        }
        if (kill >= 0) {
            // The active and last references are cleared so no removed button can still report as
            // selected or trigger a hover sound.
            if (activeButton != null && activeButton.name == identifier) {
                activeButton = null;
            }
            if (lastButton != null && lastButton.name == identifier) {
                lastButton = null;
            }
            buttons.RemoveAt(kill);
        }
    }

    #endregion
    #region user info

    /// <summary>
    /// This function allows you to see if a button is selected right now.
    /// </summary>
    public bool IsSelected (string s) {
        return activeButton != null && activeButton.name == s;
    }

    /// <summary>
    /// This is the replacement for IsButtonSelected. It allows if something is just hovered over, but its clicking
    /// button down. This is useful for knowing if you should highlight a button
    /// that has two or more different rendering options based on if it is highlighted,
    /// but still clickable
    /// </summary>
    public bool IsBeingClicked(string s) {
        // chances for IsBeingClicked happening is low, manage form here
        bool keyPressed = false;
        foreach (KeyCode key in selectKeys) {
            if (Input.GetKey(key)) {
                keyPressed = true;
            }
        }
        // Like the keys, the left mouse button counts the whole time it is held down.
        bool mouseHeld = Input.GetMouseButton(0);
        return IsSelected(s) && (mouseHeld|| keyPressed);
    }

    /// <summary>
    /// You can use this event from within an If block to do something ONCE in a ButtonState.Clicked cycle.
    /// It should only ever fire when the user has finished selecting a button and the moment they depress it.
    /// Anything else and WasClicked will always return false, and IsSelected will return false if you
    /// dont know the button string entered by the user.
    /// </summary>
    /// <param name="s">The identification string for the button.</param>
    /// <returns>True if the selected button was clicked this frame</returns>
    public bool WasClicked(string s) {
        // return false if the button isnt selected
        if (!IsSelected(s)) {
            return false;
        }
        // check for keyboard selection of buttons
        bool keyPressed = false;
        // The key check also requires a GUI KeyUp event, which limits a keyboard click to the
        // release event rather than every frame a key is held.
        if (Event.current.type == EventType.KeyUp) {
            foreach (KeyCode key in selectKeys) {
                if (Input.GetKeyUp(key)) {
                    keyPressed = true;
                    break;
                }
            }
        }
        // find if teh mouse was clicked
        bool mouseWasClicked = Event.current.type == EventType.MouseUp && Input.GetMouseButtonUp(0);
        bool clicked = IsSelected(s) && (mouseWasClicked|| keyPressed);
        if (clicked) {
            activeButton.PlayClick();
        }
        return clicked;
    }

    #endregion
    #region button selection

    /// <summary>
    /// Unlike Mathf.Sign, which returns 1 for zero, this returns 0 for zero, so an idle axis means
    /// no movement.
    /// </summary>
    private float Sign(float num) {
        if (num < 0f) {
            return -1f;
        } else if (num > 0f) {
            return 1f;
        }
        return 0;
    }

    // determines INPUT vector AFTER buttons are gone
    private Vector2 GetInputVector() {
        Vector2 input = Vector2.zero;
        Vector2 raw = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        // here, we are saying, only move if we just pressed down in the right direction
        if (Mathf.Sign(raw.x) != Sign(lastKey.x)) {
            input.x = Sign(raw.x);
        }
        if (Mathf.Sign(raw.y) != Sign(lastKey.y)) {
            // Vertical is negated because screen y grows downward: pressing up (+1) moves toward
            // smaller y.
            input.y = -Sign(raw.y);
        }
        lastKey = raw;
        return input;
    }

    private ButtonInfo GetKeyboardSelect() {
        Vector2 input = GetInputVector();
        if (input == Vector2.zero) {
            return activeButton;
        }

        // With nothing selected, the search starts from the screen center.
        Vector2 mid = activeButton == null ? new Vector2(Screen.width / 2f, Screen.height / 2f) : Math.Center(activeButton.rect);
        float minDis = float.PositiveInfinity;
        ButtonInfo selection = activeButton;
        foreach (ButtonInfo bi in buttons) {
            if (bi != activeButton && bi.allowKeyboardSelect) { // active button is no longer allowed to stay itself. Tryto look for other buttons
                Vector2 center = Math.Center(bi.rect); // center of the box we are considering
                // Both vectors are at most unit length, so project's size is the cosine of the
                // angle between the direction to the button and the input, scaled by the input's
                // length.
                Vector2 project = Vector3.Project(
                    (center - mid).normalized,
                    input
                ); // this vector is the project of center onto the input. The SIZE of this determines
                   // acceptibility, the DIRECTION determines if its behind us or not
                if (Sign(Vector2.Dot(project, input)) < 0) {
                    continue;
                }
                // now we just have to combine the square magnitude of the difference with the squaremag of project
                // we arent sure on a scale (a unit vector dosnt provide enough weigtht), so we divide by the project
                // squared magnitude to get the ratio between rectangle distance and project distance. Thats what we minimize (wow)

                float rat = (center - mid).sqrMagnitude / project.sqrMagnitude;
                if (rat < minDis) {
                    minDis = rat;
                    selection = bi;
                }
            }
        }
        // If no candidate qualifies, the current active button stays selected.
        return selection;
    }

    private ButtonInfo GetMouseSelect() { 
        // Buttons are ordered by descending layer, so the first one that contains the point is the
        // topmost hit.
        foreach (ButtonInfo bi in buttons) {
            if (bi.Contains(mousePosition)) {
                return bi;
            }
        }
        return null;
    }

    protected void Update() {
        if (buttons.Count > 0) {
            // Any mouse movement over one pixel, or keyboard navigation being disabled, switches
            // this frame to hover-based picking; otherwise the keyboard keeps or moves the current
            // selection.
            activeButton = (mousePosition - lastMouse).sqrMagnitude > 1f || !allowKeyboardSelect?
                GetMouseSelect() : GetKeyboardSelect();
            // The hover sound plays only when the selection changes to a non-null button.
            if (lastButton != activeButton && activeButton != null) {
                activeButton.PlayOver();
            }
            lastButton = activeButton;
            lastMouse = mousePosition;
        }
        // The check runs even when there are no buttons, so the stored size stays current.
        if (screenWidth != Screen.width || screenHeight != Screen.height) {
            OnResolutionChanged();
        }
    }

    #endregion
    #region resolution changed

    protected void OnResolutionChanged() {
        foreach (ButtonInfo info in buttons) {
            // Only rectangles given directly are rescaled, in proportion to the size change;
            // element2D-driven ones are skipped. For example, going from 800 to 1600 wide doubles
            // both x and width.
            if (!info.useElement2D) {
                float widRat = Screen.width / screenWidth;
                float heiRat = Screen.height / screenHeight;

                float x = info.rect.x * widRat;
                float y = info.rect.y * heiRat;

                float wid = info.rect.width * widRat;
                float hei = info.rect.height * heiRat;

                info.rect = new Rect(x, y, wid, hei);
            }
        }
        // The stored size is updated after scaling so that the next ratio is relative to this
        // resolution.
        screenWidth = Screen.width;
        screenHeight = Screen.height;
    }

    #endregion
    #region button info class

    // info about a button, such as its rect
    // if the tex is not null, then its a precision click region
    // placed in a buttonTexture state. note that setting the rect
    // to the texture dimensions guarentees a full block (not transparent)
    // click region
    private class ButtonInfo {
        private ManagedClip over, click;
        private Texture2D pixel;
        public readonly string name;
        public readonly int layer;
        private HUDIcon.RectangleSettings rectangleSettings = new HUDIcon.RectangleSettings();
        public bool allowKeyboardSelect = true;

        private Timer lastClickPlay, lastOverPlay;

        public ButtonInfo(string element2DID)
            : this(element2DID, null, null, null, 0) { }

        public ButtonInfo(string element2DID, string mouseOverSound, string clickSound)
            : this(element2DID, null, mouseOverSound, clickSound, 0) { }

        public ButtonInfo(string element2DID, string mouseOverSound, string clickSound, int layer)
            : this(element2DID, null, mouseOverSound, clickSound, layer) { }

        public ButtonInfo(string element2DID, Texture2D pixelPrecise)
            : this(element2DID, pixelPrecise, null, null, 0) {
        }

        public ButtonInfo(string n, Rect r) : this(n, r, null, null, null, 0) { }
        public ButtonInfo(string n, Rect r, string mouseOverSound, string clickSound)
            : this(n, r, null, mouseOverSound, clickSound, 0) { }
        public ButtonInfo(string n, Rect r, string mouseOverSound, string clickSound, int layer)
            : this(n, r, null, mouseOverSound, clickSound, layer) { }
        public ButtonInfo(string n, Rect r, Texture2D pixelPrecise)
            : this(n, r, pixelPrecise, null, null, 0) {
        }
        public ButtonInfo(HUDIcon.RectangleSettings rs)
            : this(rs, null, null, null, 0) { }
        public ButtonInfo(HUDIcon.RectangleSettings rs, string mouseOverSound, string clickSound)
            : this(rs, null, mouseOverSound, clickSound, 0) { }
        public ButtonInfo(HUDIcon.RectangleSettings rs, string mouseOverSound, string clickSound, int layer)
            : this(rs, null, mouseOverSound, clickSound, layer) { }
        public ButtonInfo(HUDIcon.RectangleSettings rs, Texture2D pixelPrecise)
            : this(rs, pixelPrecise, null, null, 0) {
        }

        public ButtonInfo(string n, Rect r, Texture2D pixelPrecise, string mouseOverSound, string clickSound, int layer) {
            // setting is null if the clips arent found
            over = string.IsNullOrEmpty(mouseOverSound) ? null : ManagedAudio.GetClip(mouseOverSound);
            click = string.IsNullOrEmpty(clickSound) ? null : ManagedAudio.GetClip(clickSound);
            name = n;
            rectangleSettings.useElement2D = false;
            rectangleSettings.rect = r;
            pixel = pixelPrecise;
            this.layer = layer;
        }
        public ButtonInfo(string element2D, Texture2D pixelPrecise, string mouseOverSound, string clickSound, int layer) {
            over = string.IsNullOrEmpty(mouseOverSound) ? null : ManagedAudio.GetClip(mouseOverSound);
            click = string.IsNullOrEmpty(clickSound) ? null : ManagedAudio.GetClip(clickSound);
            name = element2D;
            rectangleSettings.useElement2D = true;
            rectangleSettings.element2DName = name;
            pixel = pixelPrecise;
            this.layer = layer;
        }
        public ButtonInfo(HUDIcon.RectangleSettings rect, Texture2D pixelPrecise, string mouseOverSound, string clickSound, int layer) {
            over = string.IsNullOrEmpty(mouseOverSound) ? null : ManagedAudio.GetClip(mouseOverSound);
            click = string.IsNullOrEmpty(clickSound) ? null : ManagedAudio.GetClip(clickSound);
            // The name is built from the element name plus column and row, with 0 used when not
            // selected, e.g. "Grid(2,0)", so that cells of one element get distinct names.
            name = rect.element2DName + "(" + (rect.getColumn? rect.column : 0) + "," + (rect.getRow? rect.row : 0) + ")";
            rectangleSettings = rect;
            pixel = pixelPrecise;
            this.layer = layer;
        }

        public Rect rect {
            get { return rectangleSettings.rect; }
            set { rectangleSettings.rect = value; }
        }

        public bool useElement2D {
            get { return rectangleSettings.useElement2D; }
        }

        public void PlayClick() {
            if (click != null) {
                // A Timer created here gates replays, limiting the click sound to at most once per
                // 0.1 s even if it is requested every frame.
                if (!lastClickPlay) {
                    lastClickPlay = new Timer(.1f, true);
                    click.PlayOnce();
                }
            }
        }

        public void PlayOver() {
            if (over != null) {
                // Same 0.1 s gate as PlayClick, applied to the hover sound.
                if (!lastOverPlay) {
                    lastOverPlay = new Timer(.1f, true);
                    over.PlayOnce();
                }
            }
        }

        public bool Contains(Vector2 mouse) {
            // A non-null pixel mask throws here whenever the point falls inside the rectangle.
            if (rectangleSettings.rect.Contains(mouse)) {
                if (pixel == null) {
                    return true;
                } else {
                    // do pixel checking
                    throw new Exception("Pixel perfect mouse selection not implemented");
                }
            }
            return false;
        }
    }
    #endregion
}
