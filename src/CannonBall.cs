/*
 * Animates a shell that falls from startPos toward endPos while its shadow slides down to the
 * landing point. Start launches the whistle, ShadowDrop and DropBombAndShadow coroutines, and
 * DropBombAndShadow starts Drop. Drop calls Collided on ground contact or when its timer ends.
 * Collided plays the impact sound, spawns the effect and decal, hides the shell and runs DoDamage.
 * DoDamage damages nearby colliders, shakes the camera and may slow time briefly, then destroys
 * the parent object.
 */
using UnityEngine;
using System.Collections;

public class CannonBall : MonoBehaviour
{
	public GameObject effect;
	public GameObject decal;
	public Transform target;
	public ManagedClip impactClip;
	public ManagedClip whistleClip;
	float distanceToGround;
	public GameObject _camera;
    public float fallHeight;
    public float horShellOffset;
	/// <summary>
	/// Looks up the MainCamera-tagged object on first use and caches it.
	/// </summary>
	public GameObject camera {
		get {
            if (_camera == null) {
                _camera = GameObject.FindWithTag ("MainCamera");
            }

			return _camera;
		}
	}

    public Vector3 startPos;
    public Vector3 endPos;

    public float dropTime;
    public float shadowDropTime;
    public LayerMask useLayers;
    public Transform shadow;
    private Vector3 shadowStartPos;
    private Vector3 shadowEndPos;
    private Vector3 shadowPos;

    public LayerMask targetLayers;

    private MotionBlur _motionScript;

    /// <summary>
    /// Caches the MotionBlur found under the camera.
    /// </summary>
    private MotionBlur motionScript {
        get {
            if (_motionScript == null) {
                _motionScript = camera.GetComponentInChildren <MotionBlur> ();
            }
        
            return _motionScript;
        }
    }

	void Start ()
	{
        shadowEndPos = endPos;
        // The shadow starts fallHeight above the landing point and drops straight down onto it.
        shadowStartPos = shadowEndPos;
        shadowStartPos.y += fallHeight;

        transform.position = startPos;
        shadow.position = shadowStartPos;

		// Passes a limit of 7 for the decal prefab to the shared spawner.
		CyclicPrefabSpawner.instance.SetMaximum (decal, 7);
		whistleClip = ManagedAudio.GetClip("grenade_whistle");
		StartCoroutine (whistle ());
		StartCoroutine ("ShadowDrop");
		StartCoroutine ("DropBombAndShadow");

	}

	public IEnumerator DropBombAndShadow()
	{
		yield return new WaitForSeconds(0f);
		StartCoroutine ("Drop");
	}

	public IEnumerator ShadowDrop()
	{
		Timer timer = new Timer(shadowDropTime);
		bool detonated = false;
		// The loop runs while the timer evaluates true, moving the shadow by the timer's progress
		// each frame.
		while (timer && !detonated) 
		{
			shadowPos = Vector3.Lerp(shadowStartPos, endPos, timer.progress);
			shadow.position = shadowPos;
			yield return null;
		}
	}

	public IEnumerator Drop ()
    {
        Timer timer = new Timer (dropTime);
        bool detonated = false;
        while (timer && !detonated) {
            Vector3 oldPos = transform.position;
            transform.position = Vector3.Lerp (startPos, endPos, timer.progress);
            // The shell is pushed below the straight start-to-end line by pi/2 plus a sine term.
            // At progress 0 that is about 1.57 units, and at progress 1 it is about 2.57 units.
            float lowering = 90f * Mathf.Deg2Rad + Mathf.Sin (timer.progress * 90f * Mathf.Deg2Rad);
            transform.position -= Vector3.up * lowering;

            Vector3 newForward = transform.position - oldPos;

            // Assigning a zero vector to forward is skipped when the shell did not move this
            // frame.
            if (newForward != Vector3.zero)
            {
                transform.forward = newForward;
            }

            RaycastHit hit;
           
            if (Physics.Raycast(transform.position, -Vector3.up, out hit, 100, useLayers.value)) {
                float distanceToGround = hit.distance;
                // Ground within 0.5 units below counts as a hit, and the loop ends.
                if (distanceToGround <= 0.5f) {
                    StartCoroutine ("Collided");
                    detonated = true;
                }
            }
            yield return null;
        } 
        // If the timer runs out without ground contact, the impact still happens at the final
        // position.
        if (!detonated)
            StartCoroutine ("Collided");
    }

	void LateUpdate ()
	{
		
		// After Collided destroys the rigidbody, this no longer turns the shell.
		if (rigidbody) {
			if (rigidbody.velocity.sqrMagnitude > 0) {
				transform.rotation = Quaternion.LookRotation (rigidbody.velocity);
			}

		}
	}

	void Collided ()
	{
		impactClip = ManagedAudio.GetClip("grenade_impact");
		impactClip.PlayOnce(transform.position);
		Instantiate (effect, transform.position, Quaternion.Euler (new Vector3 (0, 30, 0)));
		// The decal is spawned 2 units above the impact point, using the shell's rotation.
		Vector3 vec = new Vector3 (transform.position.x, transform.position.y + 2.0f, transform.position.z);
		CyclicPrefabSpawner.instance.SpawnPrefab (decal, vec, transform.rotation);
		renderer.enabled = false;
		Destroy (rigidbody);
		StartCoroutine (DoDamage ());
	}

	private IEnumerator DoDamage ()
    {
        Vector3 diff = camera.transform.position - transform.position;
        float sqrDistance = diff.sqrMagnitude;

        // Squared distance 90 means the camera is within about 9.49 units.
        if (sqrDistance <= 90)
        {
            GameObject cameraSys = GameObject.FindWithTag ("CameraSystem");

            CameraShaker camShake = cameraSys.GetComponent ("CameraShaker") as CameraShaker;
            camShake.Shake (0.2f, 7, 0.3f);
        }
        CannonWeapon weaponScript = GetComponent ("CannonWeapon") as CannonWeapon;
        
        var targets = new System.Collections.Generic.List <Collider>();
        // Every collider within 3 units on targetLayers is passed to the CannonWeapon on this
        // object.
        targets.AddRange (Physics.OverlapSphere (transform.position, 3f, targetLayers));
		weaponScript.DoDamageInRange (targets);

		if (Vector3.Distance (target.position, transform.position) < 3.0f) {
			TimeManager.AddTimeModifier (this, 0.2f);
            SupportImageEffects.SetEnabled (motionScript, true);
		}
		
		// The time modifier is held for two 0.1-second waits. The motion blur stays on for 0.5
		// seconds more.
		yield return new WaitForSeconds (0.1f);
		yield return new WaitForSeconds (0.1f);

		TimeManager.RemoveTimeModifier (this);
        yield return new WaitForSeconds (0.5f);
		
        SupportImageEffects.SetEnabled (motionScript, false);

        // Destroys the parent object, which takes the shell with it.
        Destroy (transform.parent.gameObject);
	}

	System.Collections.IEnumerator whistle ()
	{
		bool played= false;

		
		while(played==false)
		{
			RaycastHit hit;
			
			// This ray has no length limit and no layer mask. Drop uses its own local distance, so
			// only this coroutine writes the field.
			if (Physics.Raycast (transform.position, -Vector3.up, out hit)) {
				distanceToGround = hit.distance;
			} 
		

			
			// If no ray has hit yet, the stored distance is still 0, so the whistle plays at once.
			if (distanceToGround < 6) {
				whistleClip.PlayOnce (transform.position);
				played = true;
			} 
			
			yield return 0;
		}
		
		yield return 0;
		
	}
}
