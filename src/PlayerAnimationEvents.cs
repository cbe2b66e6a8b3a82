/*
 * Handlers reached by name through Unity messaging, as animation events can call them: they play
 * named or randomly picked sounds, spawn hitPrefab at either hand, slow time to 0.1 and restore
 * it, and pass calls on to forwardTo. Start must run first, since it resolves both hands through a
 * LimbLookup in the parents and fills in forwardTo.
 */
using UnityEngine;

[AddComponentMenu("Animation/Player Animation Events")]
public class PlayerAnimationEvents : MonoBehaviour
{
	public GameObject forwardTo;

	Transform handL;
	Transform handR;

	public GameObject hitPrefab;

	string[] swooshes = new string[]{
		"fight_swoosh_1",
		"fight_swoosh_2",
		"fight_swoosh_3",
		"fight_swoosh_4",
	};

	string[] punches = new string[]{
		"fist_punch_1",
		"fist_punch_2",
		"fist_punch_3",
		"fist_punch_4",
		"fist_punch_5",
		"fist_punch_6",
		"fist_punch_7",
		"fist_punch_8",
		"fist_punch_9",
		"fist_punch_10",
	};

	void Start()
	{
		// get limbs
		var limbs = Hierarchy.GetComponentInParents<LimbLookup>( transform );
		handL = limbs.GetLimb( "HandL" );
		handR = limbs.GetLimb( "HandR" );

		// define forwarder if not set
		if( forwardTo == null ) forwardTo = transform.parent.gameObject;
	}

	void Forward( string func )
	{
		// Broadcast reaches forwardTo and all its children; ForwardToWeapon instead sends one
		// SendToWeapon message carrying the function name.
		forwardTo.BroadcastMessage( func, SendMessageOptions.DontRequireReceiver );
	}

	void ForwardToWeapon( string func )
	{
		forwardTo.SendMessage( "SendToWeapon", func, SendMessageOptions.DontRequireReceiver );
	}
	
	// sound
	
	void PlaySoundOnObject( string soundName )
	{
		ManagedAudio.GetClip( soundName ).PlayOnce( gameObject );
	}
	
	void PlaySoundOnPosition( string soundName )
	{
		ManagedAudio.GetClip( soundName ).PlayOnce( transform.position );
	}
	
	void PlaySoundOnListener( string soundName )
	{
		ManagedAudio.GetClip( soundName ).PlayOnce();		
	}
	
	void PlaySwooshSound()
	{
		// Picks one name from the list; a name with no clip plays nothing.
		var clip = ManagedAudio.GetClip( Arrays.PickRandom( swooshes ) );
		if( clip == null ) return;

		clip.PlayOnce( transform.position );
	}

	void PlayPunchSound()
	{
		var clip = ManagedAudio.GetClip( Arrays.PickRandom( punches ) );
		if( clip == null ) return;

		clip.PlayOnce( transform.position );
	}

	// particles

	void LeftHandParticles()
	{
		// Spawns at the hand, facing along the hand's forward axis.
		Instantiate( hitPrefab, handL.position, Quaternion.LookRotation( handL.forward ) );
	}

	void RightHandParticles()
	{
		Instantiate( hitPrefab, handR.position, Quaternion.LookRotation( handR.forward ) );
	}

	void SlowDown()
	{
		TimeManager.AddTimeModifier( this, 0.1f );
	}

	void SpeedUp()
	{
		TimeManager.RemoveTimeModifier( this );
	}
}
