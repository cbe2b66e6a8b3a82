/*
 * Drives the main menu through typed commands. Play.Start resets the scene, and "frames 60" lets
 * the menu draw. Each check then reads GUI.record, which holds the textures and texts drawn by the
 * GUI. Buttons are found by their drawn text or texture and clicked at their centre. The tests
 * then look for the next screen's text or the loaded level's name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void PlayLevelSelectionAndLoadingLeadIntoLondon()
	{
		Play.Start();
		Play.Run("frames 60");
		Assert.Contains(GUI.record, d => d.texture == "logo");
		Assert.Contains(GUI.record, d => d.text == "In cinemas this December");

		// Click waits one second after clicking, so the next screen is drawn before GUI.record is
		// read.
		Play.Click(Play.Drawn("Play").rect);
		Assert.Contains(GUI.record, d => d.text == "Select a level");

		Play.Click(GUI.record.First(d => d.texture == "level_london").rect);
		Assert.Contains(GUI.record, d => d.text == "Walk and run");
		Assert.Contains(GUI.record, d => d.texture == "logo_alt");

		Play.Click(Play.Drawn("Play").rect);
		Play.Run("wait 3");
		// The leading space is part of the level name this comparison expects.
		Assert.Equal(" Lv1 - London", Application.loadedLevelName);
	}

	[Fact]
	public void TheMenuButtonPlaysItsHoverAndClickSounds()
	{
		Play.Start();
		Play.Run("frames 60");
		Rect r = Play.Drawn("Play").rect;
		// This turns the centre of the GUI rect, measured from the top, into a click position
		// measured from the bottom of the screen.
		string at = (r.x + r.width / 2) + " " + (Screen.height - (r.y + r.height / 2));

		Play.Run("mouse " + at);
		// The sound object is looked up as "Sound " plus the clip's name, and its clip name is
		// then checked.
		Assert.Equal("button_over", GameObject.Find("Sound button_over").GetComponent<AudioSource>().clip.name);
		Play.Run("click " + at);
		Assert.Equal("button_click", GameObject.Find("Sound button_click").GetComponent<AudioSource>().clip.name);
	}

	[Fact]
	public void AHeldMouseButtonShowsTheButtonPressed()
	{
		Play.Start();
		Play.Run("frames 60");
		Rect r = Play.Drawn("Play").rect;

		// The button goes down with no release, so the pressed texture is drawn but no click
		// happens, and the level selection never appears.
		Play.Run("mouse " + (r.x + r.width / 2) + " " + (Screen.height - (r.y + r.height / 2)), "key Mouse0 down", "frames 2");
		Assert.Contains(GUI.record, d => d.texture == "button_click");
		Assert.DoesNotContain(GUI.record, d => d.text == "Select a level");
	}

	[Fact]
	public void TheKeyboardSelectsAndPressesAButton()
	{
		Play.Start();
		// The axis moves the selection once and is reset to 0. Return down and up then press the
		// selected button.
		Play.Run("frames 60", "axis Vertical -1", "axis Vertical 0", "key Return down", "key Return up", "wait 1");

		Assert.Contains(GUI.record, d => d.text == "Select a level");
	}

	[Fact]
	public void ClickingBesideTheButtonsChangesNothing()
	{
		Play.Start();
		Play.Run("frames 60");
		// The point (5, 5) lies near the screen's bottom-left corner, outside every button.
		Play.Run("click 5 5", "wait 1");

		Assert.Contains(GUI.record, d => d.text == "Play");
		Assert.DoesNotContain(GUI.record, d => d.text == "Select a level");
	}

	[Fact]
	public void BackOnTheLoadingScreenReturnsToTheLevelSelection()
	{
		Play.Start();
		Play.Run("frames 60");
		Play.Click(Play.Drawn("Play").rect);
		Play.Click(GUI.record.First(d => d.texture == "level_woods").rect);
		Play.Click(Play.Drawn("Back").rect);

		Assert.Contains(GUI.record, d => d.text == "Select a level");
		// Back changes only the menu screen, so the loaded level stays the menu scene.
		Assert.Equal("1_MainMenu", Application.loadedLevelName);
	}
}
