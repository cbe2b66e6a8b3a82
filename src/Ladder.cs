/*
 * Moves a character up and down between two climb points once LadderTrigger hands it over through
 * Triggered. Triggered claims the ladder with busy, records the user and picks the entry side from
 * height. StartLadder locks the character, DoStartLadder slides it onto the ladder, and DoLadder
 * then moves it each frame from input until it pushes past an end. ExitLadder and DoExitLadder
 * carry it to the matching exit point, and StopLadder frees the ladder and gives control back. The
 * user, progress and climbing fields are shared by these steps and describe one climb at a time.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Class for controlling what happens when we come
/// close to a ladder.
/// </summary>
#region
public class Ladder : MonoBehaviour {

    #region Cache
    private ThirdPersonCamera _cam;
    private ThirdPersonCamera cam {
        get {
            if (_cam == null)
                _cam = Hierarchy.GetComponentWithTag<ThirdPersonCamera>("CameraSystem");
            return _cam;
        }
    }

    private ActionAxis _axis;
    private ActionAxis axis {
        get { return _axis ?? (_axis = Hierarchy.GetComponentWithTag<ActionAxis>()); }
    }

    private Transform _trans;
    private Transform trans {
        get {
            if (_trans == null)
                _trans = transform;
            return _trans;
        }
    }

    private Vector3 _forward = Vector3.zero;
    /// <summary>
    /// The ladder's facing is read once and kept; a zero vector marks it as not yet read.
    /// </summary>
    private Vector3 forward {
        get {
            if (_forward == Vector3.zero)
                _forward = trans.forward;
            return _forward;
        }
    }

    private Vector3 _backward = Vector3.zero;
    private Vector3 backward {
        get {
            if (_backward == Vector3.zero)
                _backward = forward * -1f;
            return _backward;
        }
    }

    private HUD _hud;
    private HUD hud {
        get {
            if (_hud == null)
                _hud = Hierarchy.GetComponentWithTag<HUD>();
            return _hud;
        }
    }
    #endregion

    #region Inspector Set
    public Transform topClimbPoint;
    public Transform bottomClimbPoint;

    public Transform topExitPoint;
    public Transform bottomExitPoint;

    public BoxCollider topCollider;
    public BoxCollider bottomCollider;
    #endregion

    #region Public
    public bool busy { get; private set; }
    #endregion

    #region Private
    /// <summary>
    /// Climb speed is in units per second, because DoLadder divides it by ladderLength.
    /// </summary>
    private readonly float climbSpeed = 2f;
    /// <summary>
    /// For this many seconds after reaching the ladder, DoLadder ignores pushes past either end.
    /// </summary>
    private readonly float exitDelay = 0.5f;
    private readonly float enterTime = 0.1f;
    private readonly float middleEnterTime = 0.05f;
    private readonly float exitTime = 0.2f;

    private readonly float exitAnimFade = 0.15f;
    private readonly string climbLoop = "Climbing";

    private bool downMode = false;

    private PlayerControl user;
    private float progress;
    private float ladderLength;
    private bool climbing;

    private Timer exitDelayTimer;
    private EnterSide enterSide;
    private Animation anim;
    private AnimationProperties animProps;
    private float cachedAlpha = 0f;
    #endregion

    private Vector3 userPos {
        get { return user.trans.position; }
        set { user.trans.position = value; }
    }

    private Vector3 userForward {
        get { return user.trans.forward; }
        set { user.trans.rotation = Quaternion.LookRotation(value); }
    }

    #region Start / End

    private void Awake() {
        ladderLength = Vector3.Distance(topClimbPoint.position, bottomClimbPoint.position);
        SetColliders(false);
    }

    private void SetColliders(bool enable) {
        if (topCollider != null)
            topCollider.enabled = enable;

        if (bottomCollider != null)
            bottomCollider.enabled = enable;
    }

    /// <summary>
    /// Maps only the height to 0..1 between the bottom and top climb points. With bottom at y 0 and
    /// top at y 4, a point at y 1 gives 0.25, and points outside the range are clamped. The two
    /// points need different heights.
    /// </summary>
    public float PositionToProgress(Vector3 position) {
        float start = bottomClimbPoint.position.y;
        float end = topClimbPoint.position.y;
        float here = position.y;
        float p = (here - start) / (end - start);

        return Mathf.Clamp01(p);
    }
    #endregion

    #region Triggers
    public void Triggered(PlayerControl player) {
        if (busy) return;
        busy = true;
        user = player;
        anim = player.GetComponentInChildren<Animation>();
        animProps = player.GetComponent<AnimationProperties>();
        progress = PositionToProgress(userPos);

        // The outer 10 percent at each end snaps to that end; for example, 0.95 becomes Top with
        // progress 1, while 0.5 stays Middle.
        if (progress > 0.9f) {
            enterSide = EnterSide.Top;
            progress = 1f;
        } else if (progress < 0.1f) {
            enterSide = EnterSide.Bottom;
            progress = 0f;
        } else
            enterSide = EnterSide.Middle;

        if (enterSide == EnterSide.Top)
            StartCoroutine(DoDownMode());

        StartLadder();
    }
    #endregion

    private void StartLadder() {
        DisablePlayer(user);

        if (user.playerControlMode == PlayerControlMode.player) {
            cam.smoothCam = true;
            user.actionAxis.forward = forward;
        }

        Vector3 climbPos = Vector3.zero;

        switch (enterSide) {
            case EnterSide.Top:
                climbPos = topClimbPoint.position;
                break;
            case EnterSide.Bottom:
                climbPos = bottomClimbPoint.position;
                break;
            default:
                // A middle entry joins the ladder at its current height, on the line between the
                // climb points.
                climbPos = Vector3.Lerp(
                    bottomClimbPoint.position,
                    topClimbPoint.position,
                    progress);
                break;
        }

        StartCoroutine(DoStartLadder(climbPos, enterSide == EnterSide.Middle ? middleEnterTime : enterTime));
        SetColliders(true);
    }

    private IEnumerator DoStartLadder(Vector3 point, float time) {
        var startPos = userPos;
        var startForward = userForward;

        anim.Play(climbLoop);
        anim.Blend(climbLoop, 1, animProps.GetFadeInTime(climbLoop));

        Timer t = new Timer(time);
        while (t) {
            userPos = Vector3.Lerp(startPos, point, t.progress);
            userForward = Vector3.Lerp(startForward, forward, t.progress);
            yield return null;
        }

        userPos = point;
        userForward = forward;

        // The delay starts only after the slide, so a character entering at an end with the stick
        // already pointing off that end does not leave at once.
        exitDelayTimer = new Timer(exitDelay);
        climbing = true;
        StartCoroutine("DoLadder");
    }

    private void ExitLadder(EnterSide side) {
        climbing = false;

        // Leaving at the bottom also turns the character to face away from the ladder; leaving at
        // the top keeps its facing.
        if (side == EnterSide.Bottom) {
            userPos = bottomClimbPoint.position;
            StartCoroutine(DoExitLadder(bottomExitPoint.position, true));
        } else {
            userPos = topClimbPoint.position;
            StartCoroutine(DoExitLadder(topExitPoint.position, false));
        }
    }

    private IEnumerator DoExitLadder(Vector3 point, bool setRot) {
        var startPos = userPos;
        var startForward = userForward;

        anim.Blend(climbLoop, 0, exitAnimFade);

        Timer t = new Timer(exitTime);
        while (t) {
            userPos = Vector3.Lerp(startPos, point, t.progress);
            if (setRot)
                userForward = Vector3.Lerp(startForward, backward, t.progress);
            yield return null;
        }

        // The short pause comes after the move and before the climb animation stops and control
        // returns.
        yield return new WaitForSeconds(0.1f);

        anim.Stop(climbLoop);

        StopLadder();
    }

    private void StopLadder() {
        busy = false;

        if (user.playerControlMode == PlayerControlMode.player) {
            cam.smoothCam = false;
        }

        SetColliders(false);
        EnablePlayer(user);
    }

    private IEnumerator DoLadder() {
        while (climbing) {
            float input = GetInput();
            // Progress per second is climbSpeed over ladderLength: on a 4 unit ladder with full
            // input that is 0.5, so a full climb takes 2 seconds.
            float step = input * climbSpeed / ladderLength * Time.deltaTime;

            if (!exitDelayTimer) {
                if (progress <= 0 && input < 0) {
                    // ExitLadder sets climbing to false, so the loop ends at its next check.
                    ExitLadder(EnterSide.Bottom);
                } else if (progress >= 1 && input > 0) {
                    ExitLadder(EnterSide.Top);
                }
            }

            // Negative input plays the climb animation backward, and zero input holds it still.
            anim[climbLoop].speed = input;

            // Progress stays within 0..1, so without an exit the character stops at the end of the
            // ladder.
            progress = Mathf.Clamp01(progress + step);
            userPos = Vector3.Lerp(bottomClimbPoint.position, topClimbPoint.position, progress);

            yield return null;
        }
    }

    private float GetInput() {
        if (user.playerControlMode == PlayerControlMode.player) {
            return GetPlayerInput();
        } else if (user.playerControlMode == PlayerControlMode.ai) {
            // AI climbs toward the far end: down when it came on at the top, up otherwise,
            // including middle entries.
            if (enterSide == EnterSide.Top) {
                return -1;
            } else {
                return 1;
            }
        }

        return 0f;
    }

    private float GetPlayerInput() {
        return downMode ? -1 : Input.GetAxis("Vertical");
    }
    
    /// <summary>
    /// This runs only for top entries. While the vertical axis stays positive, player input reads
    /// as fully down, so a player who walked onto the ladder holding forward climbs down rather
    /// than off the top. The override ends once the axis is no longer positive.
    /// </summary>
    private IEnumerator DoDownMode() {
        downMode = true;
        while (Input.GetAxis("Vertical") > 0)
            yield return null;
        downMode = false;
    }

    private void EnablePlayer(PlayerControl control) {
        control.allowControl.On(this);

        if (control.playerControlMode == PlayerControlMode.player) {
            axis.allowRotation = true;
            hud.SetCrosshair(cachedAlpha);
        }
    }

    private void DisablePlayer(PlayerControl control) {
        // Lowers the weapon and turns off control and rotation; for the player, the crosshair
        // alpha is saved before the crosshair is hidden.
        control.character.weaponControl.ForceWeaponReadiness(WeaponReadyState.lowered);

        control.allowControl.Off(this);

        if (control.playerControlMode == PlayerControlMode.player) {
            axis.allowRotation = false;
            cachedAlpha = hud.GetCrosshairAlpha(); 
            hud.SetCrosshair(0f);
        }
    }

    public enum EnterSide {
        Bottom,
        Middle,
        Top
    }
}
#endregion
