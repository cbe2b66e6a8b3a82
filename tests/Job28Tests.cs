/*
 * Checks the camera system through the main camera's transform. The tests cover third-person
 * follow and aim, a wall that pushes the camera forward, crossfades and hard cuts between
 * CameraControl's layers, a held pan sequence that is stopped, a spline pan that is restarted, a
 * shake that settles, and an occluder that fades out and back. Each test enters the level with
 * Play.ToLevel and Play.Quiet. It then moves the hero or drives CameraControl directly, waits, and
 * compares positions and angles.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 28: the camera system (CameraControl's blended layers, ThirdPersonCamera, CameraShaker, ObjectFading).</summary>
public class Job28Tests
{
	/// <summary>
	/// The main camera's transform, read anew on every use.
	/// </summary>
	static Transform Cam { get { return Camera.main.transform; } }

	/// <summary>
	/// The CameraControl on the object tagged CameraSystem.
	/// </summary>
	static CameraControl Control { get { return Hierarchy.GetComponentWithTag<CameraControl>("CameraSystem"); } }

	[Fact]
	public void TheCameraFollowsBehindTheActiveHeroAndLooksAtIt()
	{
		Play.ToLevel();
		Play.Quiet();
		Transform holmes = Play.Hero(true).transform;
		Play.Run("axis Vertical 1", "wait 1", "axis Vertical 0", "frames 2");

		// This is the vector from the camera to a point 1.2 above Holmes's feet, taken as where
		// the camera looks.
		Vector3 toHero = holmes.position + Vector3.up * 1.2f - Cam.position;
		Assert.True(holmes.position.z > 4f);
		// After a second of running forward, the camera trails about four units behind in z.
		Assert.InRange(toHero.z, 3.5f, 4.5f);
		// The camera's forward direction is within two degrees of that point.
		Assert.True(Vector3.Angle(Cam.forward, toHero) < 2f);
	}

	[Fact]
	public void AWallBehindTheHeroKeepsTheCameraInFrontOfIt()
	{
		Play.ToLevel();
		Play.Quiet();
		// The south wall's inner face is at z = -24.5: 3.5 behind the point the camera looks at.
		Play.Hero(true).transform.position = new Vector3(0, 0, -21);
		Play.Run("frames 2");

		// The look point is at z -21, and four units behind it would be -25, past the wall's face
		// at -24.5. The wall must keep the camera between -24.4 and -23.5.
		Assert.InRange(Cam.position.z, -24.4f, -23.5f);
	}

	[Fact]
	public void ALayerFadingInBlendsFromThePreviousPoseWithoutPullingTowardTheOrigin()
	{
		Play.ToLevel();
		Play.Quiet();
		Play.Hero(true).transform.position = new Vector3(0, 0, 20);
		Play.Run("frames 2");
		Vector3 before = Cam.position;
		ThirdPersonCamera third = Hierarchy.GetComponentWithTag<ThirdPersonCamera>("CameraSystem");

		// HardCut(null) empties the camera, then the crossfade brings the third-person layer back,
		// and the blend must start from the previous pose rather than from the origin.
		Control.HardCut(null);
		Control.CrossFade(third, 1f);
		for (int i = 0; i < 20; i++)
		{
			Play.Run("frames 1");
			// Each of the first twenty frames stays within 0.1 of the earlier pose.
			Assert.True(Vector3.Distance(Cam.position, before) < 0.1f, "frame " + i + ": " + Cam.position);
		}
	}

	[Fact]
	public void AHardCutDuringACrossfadeStays()
	{
		Play.ToLevel();
		Play.Quiet();
		Play.Run("frames 2");
		Vector3 before = Cam.position;
		ThirdPersonCamera third = Hierarchy.GetComponentWithTag<ThirdPersonCamera>("CameraSystem");

		Control.CrossFade(GameObject.Find("Closing side").GetComponent<CameraFixedOffset>(), 1f);
		Play.Run("wait 0.3");
		// A hard cut to third person 0.3 seconds into a one-second crossfade must stand. After 1.2
		// more seconds the camera is back at its starting pose, not at the fixed offset.
		Control.HardCut(third);
		Play.Run("wait 1.2");
		Assert.True(Vector3.Distance(Cam.position, before) < 0.1f, Cam.position.ToString());
	}

	[Fact]
	public void ACrossfadeAskedForDuringAFadeOutWaitsForItThenShows()
	{
		Play.ToLevel();
		Play.Quiet();
		CameraPanToTarget run = GameObject.Find("Closing run").GetComponent<CameraPanToTarget>();

		Control.CrossFade(GameObject.Find("Closing side").GetComponent<CameraFixedOffset>(), 0.2f, 3);
		Play.Run("wait 0.5");
		// This fades from the side shot to nothing over half a second, and the run is asked for
		// two frames into that fade-out.
		Control.CrossFade(null, 0.5f, 3);
		Play.Run("frames 2");
		Control.CrossFade(run, 0.2f, 3);
		// The run waits for the fade-out and then pans, so 2.5 seconds later the camera sits at
		// the run's end pose.
		Play.Run("wait 2.5");
		// The run pans to its end pose.
		Assert.True(Vector3.Distance(Cam.position, new Vector3(5, 2.5f, 18)) < 0.1f, Cam.position.ToString());
	}

	[Fact]
	public void StopEndsASequenceThatHolds()
	{
		Play.ToLevel();
		Play.Quiet();
		CameraPanSequence closing = GameObject.Find("Closing pans").GetComponent<CameraPanSequence>();

		closing.PlayAndHold();
		Play.Run("wait 0.7");
		// Stop, called 0.7 seconds into a held sequence, must end it so that its second shot never
		// plays.
		closing.Stop();
		Play.Run("wait 2");
		// Its first shot stays at its end pose; the second (beside Holmes) never comes.
		Assert.True(Vector3.Distance(Cam.position, new Vector3(5, 2.5f, 18)) < 0.1f, Cam.position.ToString());
	}

	[Fact]
	public void ASplinePanRestartedTurnsAsWhenItFirstStarted()
	{
		Play.ToLevel();
		Play.Quiet();
		CameraPanAlongSpline street = GameObject.Find("Intro street").GetComponent<CameraPanAlongSpline>();
		street.duration = 2f;
		// A rotation point half a second in gives the pan a turn to compare against.
		street.rotationPoints.Add(new CameraPanAlongSpline.RotationPoint { startTime = 0.5f, transform = GameObject.Find("Overview end").transform });

		Control.HardCut(street, 2);
		Play.Run("wait 0.7");
		// At 0.7 seconds, past the turn's start time of 0.5, the camera's facing is recorded.
		Vector3 first = Cam.forward;
		// Cut away and back before its turns are done.
		Control.HardCut(null, 2);
		// Cutting away and straight back must restart the turns, so 0.7 seconds later the facing
		// matches within one degree.
		Control.HardCut(street, 2);
		Play.Run("wait 0.7");
		Assert.True(Vector3.Angle(Cam.forward, first) < 1f, Cam.forward + " " + first);
	}

	[Fact]
	public void AShakeMovesTheCameraForAMomentThenItSettles()
	{
		Play.ToLevel();
		Play.Quiet();
		Play.Run("frames 2");
		Vector3 still = Cam.position;

		Hierarchy.GetComponentWithTag<CameraShaker>("CameraSystem").Shake(1f);
		Play.Run("frames 2");
		// The shake moves the camera more than 0.1 within two frames, and half a second later it
		// is back within 0.01.
		Assert.True(Vector3.Distance(Cam.position, still) > 0.1f);

		Play.Run("wait 0.5");
		Assert.True(Vector3.Distance(Cam.position, still) < 0.01f);
	}

	[Fact]
	public void AnOccluderBetweenCameraAndHeroFadesAndComesBack()
	{
		Play.ToLevel();
		Play.Quiet();
		Renderer pillar = GameObject.Find("Pillar").GetComponent<Renderer>();
		// Camera 4 behind, hero 2 in front of the pillar: the pillar stands between them.
		Play.Hero(true).transform.position = new Vector3(-8, 0, -6);
		Play.Run("wait 0.5");
		// A faded occluder has an alpha of 0.2, compared here to two decimal places.
		Assert.Equal(0.2f, pillar.material.color.a, 2);

		Play.Hero(true).transform.position = new Vector3(5, 0, 5);
		Play.Run("wait 0.5");
		Assert.Equal(1f, pillar.material.color.a, 2);

		// Back behind it, out and in again within its fade back: it stays faded.
		Play.Hero(true).transform.position = new Vector3(-8, 0, -6);
		Play.Run("wait 0.5");
		Play.Hero(true).transform.position = new Vector3(5, 0, 5);
		Play.Run("frames 2");
		// Two frames away is still within the fade back, so on return the pillar stays at 0.2 and
		// keeps the transparent material's shader.
		Play.Hero(true).transform.position = new Vector3(-8, 0, -6);
		Play.Run("wait 0.5");
		Assert.Equal(0.2f, pillar.material.color.a, 2);
		Assert.Same(Hierarchy.GetComponentWithTag<ObjectFading>("CameraSystem").transparentMaterial.shader, pillar.sharedMaterial.shader);
	}
}
