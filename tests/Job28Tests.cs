using UnityEngine;
using Xunit;

/// <summary>Job 28: the camera system (CameraControl's blended layers, ThirdPersonCamera, CameraShaker, ObjectFading).</summary>
public class Job28Tests
{
	static Transform Cam { get { return Camera.main.transform; } }

	static CameraControl Control { get { return Hierarchy.GetComponentWithTag<CameraControl>("CameraSystem"); } }

	[Fact]
	public void TheCameraFollowsBehindTheActiveHeroAndLooksAtIt()
	{
		Play.ToLevel();
		Play.Quiet();
		Transform holmes = Play.Hero(true).transform;
		Play.Run("axis Vertical 1", "wait 1", "axis Vertical 0", "frames 2");

		Vector3 toHero = holmes.position + Vector3.up * 1.2f - Cam.position;
		Assert.True(holmes.position.z > 4f);
		Assert.InRange(toHero.z, 3.5f, 4.5f);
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

		Control.HardCut(null);
		Control.CrossFade(third, 1f);
		for (int i = 0; i < 20; i++)
		{
			Play.Run("frames 1");
			Assert.True(Vector3.Distance(Cam.position, before) < 0.1f, "frame " + i + ": " + Cam.position);
		}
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
		Assert.Equal(0.2f, pillar.material.color.a, 2);

		Play.Hero(true).transform.position = new Vector3(5, 0, 5);
		Play.Run("wait 0.5");
		Assert.Equal(1f, pillar.material.color.a, 2);
	}
}
