/*
 * Picks a movement animation and looping move sound each frame from how fast the object actually
 * moved since the previous frame. Speed is sorted into idle, walk or run by two thresholds. Each
 * type falls back to a slower animation when the faster one is missing: walk falls back to run
 * then stand, and run falls back to stand. The sound loops while moving and is cleaned up when
 * standing.
 */
using UnityEngine;

public class AIMovementAnimation : MonoBehaviour
{
	public string moveSound;
	private AIObject ai;

	protected ManagedClip snd_move;
	protected AudioSource sndsrc_move;
	
	private Vector3 prevPos;
	
	/// <summary>
	/// Speed thresholds in units per second; walkThreshold should exceed idleThreshold for the walk
	/// band to exist.
	/// </summary>
	public float idleThreshold = 0.1f;
	public float walkThreshold = 2.0f;
	
	public enum AISpeedType {idle, walk, run};

	// Use this for initialization
	void Start () {
		prevPos = transform.position;	
		// snd_move stays null for an empty name, which turns off all sound playback below.
		if (moveSound.Length > 0) {
			snd_move = ManagedAudio.GetClip (moveSound);
		}
	}
	
	void Awake ()
	{
		ai = GetComponent<AIObject>();
	}
	
	private AISpeedType FindSpeed()
	{
		Vector3 npos = transform.position;
		Vector3 dpos = npos - prevPos;
		prevPos = npos;

		// Speed in units per second; below idleThreshold is idle, below walkThreshold is walk,
		// else run. With time stopped (deltaTime 0) the object stands still.
		float speed = Time.deltaTime > 0.0f ? dpos.magnitude/Time.deltaTime : 0.0f;
		
		if (speed < idleThreshold)
		{
			return AISpeedType.idle;
		}
		else if (speed < walkThreshold)
		{
			return AISpeedType.walk;
		}
		else
		{
			return AISpeedType.run;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// Returning early also skips FindSpeed, so prevPos is not updated on these frames.
		if (ai.anim == null)
		{
			return;
		}
		
		AISpeedType speedType = FindSpeed();
		if(speedType == AISpeedType.walk)
		{
			if(ai.props.HasAnimation("walk"))
			{
				if (snd_move != null) {
					sndsrc_move = snd_move.PlayLooping(gameObject);
				}
				ai.anim.CrossFade("walk", ai.props.GetFadeInTime("walk"));
			}
			else if(ai.props.HasAnimation("run"))
			{
				if (snd_move != null) {
					sndsrc_move = snd_move.PlayLooping (gameObject);
				}
				ai.anim.CrossFade("run", ai.props.GetFadeInTime("run"));
			}
			else if(ai.props.HasAnimation("stand"))
			{
				// Cleanup only happens once a looping source has been created.
				if (sndsrc_move != null) {
					snd_move.CleanUp (sndsrc_move);
				}
				ai.anim.CrossFade("stand", ai.props.GetFadeInTime("stand"));
			}
		}
		else if(speedType == AISpeedType.run)
		{
			if(ai.props.HasAnimation("run"))
			{
				if (snd_move != null) {
					sndsrc_move = snd_move.PlayLooping (gameObject);
				}
				ai.anim.CrossFade("run", ai.props.GetFadeInTime("run"));
			}
			else if(ai.props.HasAnimation("stand"))
			{
				if (sndsrc_move != null) {
					snd_move.CleanUp (sndsrc_move);
				}
				ai.anim.CrossFade("stand", ai.props.GetFadeInTime("stand"));
			}
		}
		else
		{
			if (sndsrc_move != null) {
				snd_move.CleanUp(sndsrc_move);
			}
			if(ai.props.HasAnimation("stand"))
			{
				ai.anim.CrossFade("stand", ai.props.GetFadeInTime("stand"));
			}
		}
	}
}
