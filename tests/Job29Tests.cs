/*
 * Checks the screen effects on the main camera. The game phase fades in from black over about two
 * and a half seconds with the image effects off. The pause screen switches grayscale, blur and
 * full vignetting on, and Resume switches them off. Quitting draws a dark cover, an effect marked
 * unsupported stays off in a window but comes on in full screen, and a hit enemy shows a single
 * hit flash material that then clears.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Job29Tests
{
	/// <summary>
	/// Fetches the component of type T on the object tagged MainCamera.
	/// </summary>
	static T Effect<T>() where T : Component
	{
		return GameObject.FindWithTag("MainCamera").GetComponent<T>();
	}

	[Fact]
	public void TheGamePhaseFadesInFromBlack()
	{
		Course.ToLevel();
		Assert.False(Effect<GrayscaleMapEffect>().enabled);
		Assert.False(Effect<MappedVignetting>().enabled);
		Assert.False(Effect<BlurEffect>().enabled);

		Course.Until(() => Level.gamePhase.running);
		// The fader's alpha is above 0.9 when the game phase starts, between 0.3 and 0.7 a second
		// later, and zero with the fader switched off after another 1.5 seconds.
		Assert.True(Fader.color.a > 0.9f);
		Play.Run("wait 1");
		Assert.InRange(Fader.color.a, 0.3f, 0.7f);
		Play.Run("wait 1.5");
		Assert.Equal(0f, Fader.color.a);
		Assert.False(Fader.fading);
		Assert.False(Fader.instance.enabled);
	}

	[Fact]
	public void ThePauseScreenSwitchesTheEffectsOnAndResumeOff()
	{
		Course.Play();
		Play.Run("key Escape down", "key Escape up", "wait 0.5");
		Assert.True(Effect<GrayscaleMapEffect>().enabled);
		Assert.True(Effect<BlurEffect>().enabled);
		// Vignetting is checked by its strength of 1 rather than by being enabled.
		Assert.Equal(1f, Effect<MappedVignetting>().effectStrength);

		Play.Click(Play.Drawn("Resume").rect);
		Assert.False(Effect<GrayscaleMapEffect>().enabled);
		Assert.False(Effect<BlurEffect>().enabled);
	}

	[Fact]
	public void QuittingFadesTheScreenToBlack()
	{
		Course.Play();
		Play.Run("key Escape down", "key Escape up", "wait 0.5");
		Play.Run("click 190 152", "frames 2");
		// The cover is the one DrawTexture drawn at x -10, and Single fails if there is none or
		// more than one.
		GUIDraw cover = GUI.record.Single(d => d.kind == "DrawTexture" && d.rect.x == -10f);
		Assert.Equal(0f, cover.color.r);
		Assert.True(cover.color.a > 0f);
	}

	[Fact]
	public void AnUnsupportedEffectStaysOffInAWindowButNotInFullScreen()
	{
		Course.Play();
		SupportImageEffects support = Effect<SupportImageEffects>();
		// With supportedOver raised to 9, blur counts as unsupported, so SetEnabled(true) leaves
		// it off in a window.
		support.supportedOver = 9f;
		SupportImageEffects.SetEnabled(Effect<BlurEffect>(), true);
		Assert.False(Effect<BlurEffect>().enabled);

		// After ToggleFullScreen and two frames, the same effect is on.
		GameSettings.ToggleFullScreen();
		Play.Run("frames 2");
		Assert.True(Effect<BlurEffect>().enabled);
	}

	[Fact]
	public void AHitBodyFlashesOnceForAMomentEvenWhenHitAgain()
	{
		Play.ToLevel();
		Renderer body = Level.enemy.GetComponent<Renderer>();
		CharacterStatus status = Level.enemy.GetComponent<CharacterStatus>();

		status.Damage(1, WeaponType.firearm, Play.Hero(true));
		Play.Run("frames 2");
		status.Damage(1, WeaponType.firearm, Play.Hero(true));
		Play.Run("frames 1");
		// Two hits two frames apart leave exactly one material, hit flash, rather than two.
		Assert.Equal(new[] { "hit flash" }, body.sharedMaterials.Select(m => m.name));

		Play.Run("wait 0.3");
		// Within 0.3 seconds the flash is gone and the renderer has no shared materials left.
		Assert.Empty(body.sharedMaterials);
	}
}
