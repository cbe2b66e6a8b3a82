/*
 * Makes AI characters inside this trigger leap to destinationPoint along an arc. Enter and exit
 * events keep the list of characters inside. Update offers each of them a jump every frame, and
 * AttemptJump starts MovePlayerToJumpSpot only for a grounded AI that is moving toward the
 * destination. The shared jumping flag allows one jump at a time for the whole trigger.
 * OnDrawGizmos draws the path in the editor and snaps destinationPoint down onto surfaceLayers.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class controlling what happens when an AI
/// is passing by the jump trigger.
/// </summary>
#region

public class JumpTrigger : MonoBehaviour {

    public LayerMask surfaceLayers;

    public Transform destinationPoint;

    public float jumpHeight = 1.0f;

    /// <summary>
    /// Holds the characters currently inside, found through the collider's parents; each appears
    /// once.
    /// </summary>
    private List<PlayerControl> insiders = new List<PlayerControl>();

    private Vector3 playerPos;

    private bool jumping = false;

    #region Insider Handling
    private void OnTriggerEnter(Collider other) {
        PlayerControl pc = other.transform.GetComponentInParents<PlayerControl>();
        if (pc == null) return;
        if (!insiders.Contains(pc))
            insiders.Add(pc);
    }

    private void OnTriggerExit(Collider other) {
        PlayerControl pc = other.transform.GetComponentInParents<PlayerControl>();
        if (pc == null) return;
        if (insiders.Contains(pc))
            insiders.Remove(pc);
    }
    #endregion

    #region Jump Control
    private void AttemptJump(PlayerControl pc) {
        if (jumping)
            return;

        if (pc.inFakeJump || !pc.grounded)
            return;

        if (pc.playerControlMode == PlayerControlMode.ai) {
            Vector3 toDestination = (destinationPoint.position - pc.transform.position).normalized;
            float dot = Vector3.Dot(toDestination, pc.movementDirection);

            // A positive dot means the movement direction is less than 90 degrees from the
            // direction to the destination, so AI characters walking away are ignored.
            if (dot > 0)
                StartCoroutine("MovePlayerToJumpSpot", pc);
        }
    }
    
    private void Update() {
        if (insiders.Count > 0) {
            // The coroutine runs to its first yield inside StartCoroutine, so jumping is already
            // true when the next insider is checked in this same loop.
            foreach (PlayerControl p in insiders) {
                AttemptJump(p);
            }
        }
    }

    private IEnumerator MovePlayerToJumpSpot(PlayerControl player) {
        player.allowControl.Off(this);
        jumping = true;
        player.inFakeJump = true;

        Transform playerTrans = player.transform;
        Vector3 startPos = playerTrans.position;
        playerPos = startPos;
        Vector3 toDestination = destinationPoint.position - startPos;
        playerTrans.forward = Math.FlattenY(toDestination);

        // The flight takes half the time a walk at moveSpeed would; for 6 units at moveSpeed 3 it
        // lasts 1 second.
        float eta = toDestination.magnitude / player.moveSpeed;
        eta *= 0.5f;

        CharacterMovementAnimation ani = player.GetComponent<CharacterMovementAnimation>();
        string prejump = player.preJumpAnimation;
        ani.ForceAnimation(prejump);

        Animation anim = player.GetComponentInChildren<Animation>();
        anim[prejump].normalizedTime = 0;
        // A forced animation lasts one frame, so it is forced again on each frame of the wait.
        while (anim[prejump].normalizedTime < 0.95f) {
            ani.ForceAnimation(prejump);
            yield return null;
        }

        anim.Blend(prejump, 0);

        Timer timer = new Timer(eta);
        while (timer) {
            playerTrans.position = Vector3.Lerp(startPos, destinationPoint.position, timer.progress);
            // The sine is 0 at both ends and 1 halfway, so the height peaks at jumpHeight
            // mid-flight and the character lands exactly at the destination height; at progress
            // 0.25 it adds about 0.71 of jumpHeight.
            float frac = Mathf.Sin(timer.progress * Mathf.PI);
            playerTrans.position += Vector3.up * jumpHeight * frac;

            yield return null;
        }

        // finalize
        playerTrans.position = destinationPoint.position;

        player.allowControl.On(this);
        ani.ForceAnimation(string.Empty);
        jumping = false;
        player.inFakeJump = false;
    }
    #endregion

    private void Ground() {
        RaycastHit hit;
        // Casts down over 100 units from 3 units above the point and moves the point onto the
        // surface hit; with no hit the point stays where it is.
        if (Physics.Raycast(destinationPoint.position + Vector3.up * 3f, -Vector3.up, out hit, 100f, (int)surfaceLayers)) {
            destinationPoint.position = hit.point;
        }
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.cyan;

        Bounds b = collider.bounds;
        Vector3 triggerPoint = b.center;

        Gizmos.DrawSphere(destinationPoint.position, 0.3f);

        Vector3 start = triggerPoint;
        // playerPos is only written when a jump starts, so until then the line begins at the
        // trigger's center.
        if (playerPos != Vector3.zero)
            start = playerPos;

        Gizmos.DrawLine(start, destinationPoint.position);

        if (jumping) {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(playerPos, 0.3f);
        }

        Ground();
    }
}
#endregion
