/*
 * Drives the pause screen through Play.Run scripts of key, wait and frame steps after Course.Play
 * starts a level, then checks Time.timeScale, the labels in GUI.record and the hero's
 * allowControl. One test saves the audio setting to a temporary prefs file and starts the scenes
 * again from it. Its finally block resets Host.prefsFile and GameSettings.audioMode so that this
 * static state does not reach later tests.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class Job03Tests
{
	static void Pause()
	{
		Play.Run("key Escape down", "key Escape up", "wait 0.5");
	}

	[Fact]
	public void EscapeStopsTimeAndOpensThePauseScreenAndResumeGoesOn()
	{
		Course.Play();
		Pause();
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains(GUI.record, d => d.text == "Paused");
		Assert.False(Course.holmes.allowControl);
		float t = Time.time;
		Play.Run("wait 1");
		Assert.Equal(t, Time.time);

		Play.Click(Play.Drawn("Resume").rect);
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain(GUI.record, d => d.text == "Paused");
		Assert.True(Course.holmes.allowControl);

		Play.Run("key P down", "key P up", "wait 0.5");
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void FullScreenAndQuitToTheMenu()
	{
		Course.Play();
		Pause();
		Play.Click(Play.Drawn("Full screen").rect);
		Assert.True(Screen.fullScreen);
		Assert.Contains(GUI.record, d => d.text == "Windowed");

		Play.Click(Play.Drawn("Quit to menu").rect);
		Play.Run("wait 1");
		Assert.Equal("1_MainMenu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AudioOffIsKeptInThePrefsAndAppliedAtTheNextStart()
	{
		string prefs = Path.GetTempFileName();
		try
		{
			Course.Play();
			Host.prefsFile = prefs;
			Pause();
			Play.Click(Play.Drawn("Audio on").rect);
			Assert.Contains(GUI.record, d => d.text == "Audio off");
			Assert.Contains(GUI.record, d => d.texture == "icon_audio_off");
			Assert.Equal(0f, Channels.GetChannel("music").volume);

			// The next start of the example, with the same prefs file.
			GameSettings.audioMode = GameSettings.AudioMode.on;
			// audioMode is forced back to on just before Scenes.Start, so an off value afterwards
			// can only have come from the prefs file.
			Scenes.Start(prefs);
			Play.Run("frames 5");
			Assert.Equal(GameSettings.AudioMode.off, GameSettings.audioMode);
			Assert.Equal(0f, Channels.GetChannel("music").volume);
		}
		finally
		{
			Host.prefsFile = null;
			GameSettings.audioMode = GameSettings.AudioMode.on;
			File.Delete(prefs);
		}
	}

	[Fact]
	public void ThePauseKeysDoNothingOnceTheLevelIsComplete()
	{
		Course.Play();
		// Q and L held together for two frames complete the level, the same keys Job04Tests uses
		// before the results phase. The Escape press that follows must therefore leave timeScale
		// at 1 and draw no Paused label.
		Play.Run("key Q down", "key L down", "frames 2", "key Q up", "key L up", "wait 0.5");
		Pause();
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain(GUI.record, d => d.text == "Paused");
	}
}
