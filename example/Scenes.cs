/*
 * Builds every scene in code and loads the first one. Start registers one builder per name in
 * buildOrder with Host, then loads index 0. Each builder makes GameObjects and sets their
 * component fields directly. BuildInit makes the objects that carry DontDestroy, and BuildMainMenu
 * wires its screens to each other before handing them to MainGUI. Both levels go through
 * BuildLevel, which decides London or Forest from the scene name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The scenes of the build, in build order, built in code from the game's real classes with the
/// field values a scene would give them. Missing art is a blank placeholder.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Scenes are registered and loaded by these names; the two level names keep their leading
	/// space, which BuildLevel trims only for the root object's name.
	/// </summary>
	public static readonly string[] buildOrder = { "_Init", "1_MainMenu", " Lv1 - London", " Lv2 - Forest" };

	/// <summary>Registers the scenes, installs the page stand-in and loads _Init; the prefs are kept in prefsFile.</summary>
	public static void Start(string prefsFile)
	{
		Host.Reset();
		Host.prefsFile = prefsFile;
		// The project's layer collision matrix: a hero's fists pass through the heroes, an enemy's through the enemies.
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("PlayerWeapon"), LayerMask.NameToLayer("Player"));
		Physics.IgnoreLayerCollision(LayerMask.NameToLayer("EnemyWeapon"), LayerMask.NameToLayer("Enemy"));
		WebPage.Install(new Uri(Path.Combine(AppContext.BaseDirectory, "www") + "/").AbsoluteUri);
		// The level lambdas each capture their own name, so one BuildLevel serves both levels.
		Host.RegisterScene(buildOrder[0], BuildInit);
		Host.RegisterScene(buildOrder[1], BuildMainMenu);
		Host.RegisterScene(buildOrder[2], () => BuildLevel(buildOrder[2]));
		Host.RegisterScene(buildOrder[3], () => BuildLevel(buildOrder[3]));
		// Index 0 is "_Init", the first entry of buildOrder; it is loaded only after all four
		// builders are registered.
		Application.LoadLevel(0);
	}

	/// <summary>A blank placeholder texture with the given name.</summary>
	public static Texture2D Blank(string name)
	{
		// Every blank texture is 1 by 1, so only the name tells them apart.
		Texture2D t = new Texture2D(1, 1);
		t.name = name;
		return t;
	}

	public static GameObject Make(string name, string tag = null)
	{
		GameObject go = new GameObject(name);
		// A null tag leaves the object with its default tag.
		if (tag != null)
			go.tag = tag;
		return go;
	}

	/// <summary>Every sound id the game's code and the scenes play, as silent clips (of one second, the music of three minutes).</summary>
	static readonly string[] clipIds = {
		"music_menu", "music_level", "button_over", "button_click", "grenade_fire", "grenade_impact", "grenade_whistle",
		"pickup_ammo", "pickup_medkit", "pickup_use_medkit", "player_outofbullets", "player_switch_character",
		"player_switch_weapon", "wave_cleared", "player_weapon_pistol_fire_1",
		"enemy_riflefire", "enemy_sniperriflefire", "enemy_gatling_spinup", "enemy_gatling_fire", "enemy_gatling_spindown",
		"holmesvision_init", "holmesvision_correct", "holmesvision_incorrect",
		"footstep_stone1", "footstep_stone2", "footstep_grass1", "footstep_grass2", "footstep_wood1", "footstep_wood2",
		"holmes_jump1", "holmes_jump2", "watson_jump1", "watson_jump2",
		"enemy_alert1", "enemy_alert2", "enemy_attack1", "enemy_death1", "enemy_death2",
		"ambience_bells", "ambience_birds"
	};

	static void BuildInit()
	{
		GameObject master = Make("Master2D", "Master2D");
		master.AddComponent<Master2D>();
		master.AddComponent<DontDestroy>();

		GameObject audio = Make("ManagedAudio");
		ManagedAudio managed = audio.AddComponent<ManagedAudio>();
		List<ManagedClip> clips = new List<ManagedClip>();
		foreach (string id in clipIds)
		{
			ManagedClip c = new ManagedClip();
			c.id = id;
			// Ids starting with "music" get a 180-second clip on the "music" channel; all others
			// get one second on "sfx". For example, "music_menu" gets 180 s on "music", and
			// "button_over" gets 1 s on "sfx".
			c.clip = AudioClip.Create(id, id.StartsWith("music") ? 180f : 1f);
			c.channel = id.StartsWith("music") ? "music" : "sfx";
			clips.Add(c);
		}
		managed.clips = clips.ToArray();
		audio.AddComponent<DontDestroy>();

		GameObject music = Make("Music", "Music");
		music.AddComponent<Music>();
		music.AddComponent<DontDestroy>();

		GameObject buttons = Make("ButtonManager", "ButtonManager");
		ButtonManager bm = buttons.AddComponent<ButtonManager>();
		bm.selectKeys = new List<KeyCode> { KeyCode.Return, KeyCode.Space };
		buttons.AddComponent<DontDestroy>();

		GameObject menuButton = Make("MenuButton");
		MenuButton mb = menuButton.AddComponent<MenuButton>();
		mb.normal = Blank("button_normal");
		mb.hover = Blank("button_hover");
		mb.click = Blank("button_click");
		// The GUIStyle constructor copies "head_white", so the alignment change below affects only
		// this button's style.
		mb.textStyle = new GUIStyle(GUIStyles.GetStyle("head_white"));
		mb.textStyle.alignment = TextAnchor.MiddleCenter;
		menuButton.AddComponent<DontDestroy>();

		GameObject init = Make("_Init", "_Init");
		InitScript script = init.AddComponent<InitScript>();
		// Both initializers are components on the _Init object itself.
		script.initBeforeLoad = new Initializer[] { init.AddComponent<CheckForInit>(), init.AddComponent<FacebookInitializer>() };
		// The list names every object this builder makes, _Init included.
		script.destroyOnAdditiveLoad = new GameObject[] { master, audio, music, buttons, menuButton, init };
	}

	static void BuildMainMenu()
	{
		GameObject gui = Make("GUIScreens", "GUIScreens");
		MainGUI main = gui.AddComponent<MainGUI>();

		// The menu's sounds are ids from clipIds, which ManagedAudio registered in _Init.
		MainMenu menu = Make("MainMenu").AddComponent<MainMenu>();
		menu.buttons = new[] { "PLAY_BUTTON" };
		menu.mouseOver = "button_over";
		menu.clickSound = "button_click";

		GameObject help = Make("HelpScreen", "HelpScreen");
		HelpScreen helpScreen = help.AddComponent<HelpScreen>();
		List<HelpScreen.HelpIcon> icons = new List<HelpScreen.HelpIcon>();
		foreach (string name in new[] { "Move", "Jump", "Attack", "Aim", "Switch", "Use" })
		{
			HelpScreen.HelpIcon icon = new HelpScreen.HelpIcon();
			icon.name = name;
			icon.texture = Blank("help_" + name.ToLower());
			icon.useIconText = true;
			icons.Add(icon);
		}
		helpScreen.icons = icons.ToArray();

		LoadingScreen loading = Make("LoadingScreen").AddComponent<LoadingScreen>();
		loading.buttons = new[] { "LOADING_BACK_BUTTON" };
		// The loading screen shows the same HelpScreen instance built above, not a copy.
		loading.helpScreen = helpScreen;
		loading.barFG = Blank("loading_bar");

		LevelSelect select = Make("LevelSelect").AddComponent<LevelSelect>();
		select.buttons = new[] { "LEVEL_LONDON", "LEVEL_WOODS" };
		// LevelSelect holds the loading screen, so the loading screen must be built before it.
		select.loadingScreen = loading;
		select.frame = Blank("level_frame");
		select.highlight = Blank("level_highlight");
		select.london_normal = Blank("level_london");
		select.london_clicked = Blank("level_london_clicked");
		select.woods_normal = Blank("level_woods");
		select.woods_clicked = Blank("level_woods_clicked");
		select.hover = Blank("level_hover");

		// Each of the three modes maps to one of the screens built above.
		main.screens.Add(new MainGUI.ModeToScreen { screenMode = MainGUI.GUIScreenMode.main, screen = menu });
		main.screens.Add(new MainGUI.ModeToScreen { screenMode = MainGUI.GUIScreenMode.levelselection, screen = select });
		main.screens.Add(new MainGUI.ModeToScreen { screenMode = MainGUI.GUIScreenMode.loading, screen = loading });
	}

	/// <summary>Both levels share one builder; what differs between them is passed in.</summary>
	static void BuildLevel(string name)
	{
		// The root object takes the trimmed name, e.g. " Lv1 - London" becomes "Lv1 - London".
		GameObject level = Make(name.Trim());
		level.AddComponent<CheckForInit>();
		// The untrimmed name is compared with buildOrder[2], so the flag is true only for London
		// and false for the Forest.
		Level.Build(level, name == buildOrder[2]);
	}
}
