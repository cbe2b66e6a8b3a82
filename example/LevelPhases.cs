using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's course: the phases (intro pan or cannon intro, play, the heroes' closing run, the
/// results), the camera pans, the screen effects, the waves with their spawn groups and the wall
/// they close and open, a roadblock, an area that unlocks when its guard is dead, and the pause
/// and results screens.
/// </summary>
public static partial class Level
{
	/// <summary>The parts of this level's course that the tests look at.</summary>
	public static IntroPhase introPhase;
	public static CannonIntroPhase cannonIntroPhase;
	public static GamePhase gamePhase;
	public static LevelCompletePhase levelCompletePhase;
	public static ShowResultsPhase showResultsPhase;
	public static WaveManager waveManager;
	public static RoadblockManager roadblock;
	public static RoadBlockSegment roadBlockSegment;
	public static TriggerForceField waveWall;
	public static UnlockAreaWhenEnemiesDead unlockArea;

	static void Phases(GameObject level, bool london)
	{
		GameObject root = Scenes.Make("Course");
		root.transform.parent = level.transform;
		Transform t = root.transform;

		ScreenEffects();
		CameraPans(t);
		LevelPhases(t, london);
		Waves(t, london);
		Roadblock(t);
		UnlockArea(t);
		Screens(t);
	}

	static GameObject Thing(string name, Transform parent, Vector3 position, string tag = null)
	{
		GameObject go = Scenes.Make(name, tag);
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	/// <summary>A point looking at another one (the poses of camera pans).</summary>
	static Transform Pose(string name, Transform parent, Vector3 position, Vector3 lookAt)
	{
		Transform p = Thing(name, parent, position).transform;
		p.LookAt(lookAt);
		return p;
	}

	/// <summary>The enemy the waves spawn: the melee enemy of the level's enemies.</summary>
	static GameObject WaveEnemy()
	{
		return meleeEnemy;
	}

	// Screen effects -------------------------------------------------------------------------------

	/// <summary>
	/// The image effects on the main camera that the phases and the pause and results screens
	/// switch: grayscale map, vignetting and blur (switched through SupportImageEffects), and a
	/// gradient.
	/// </summary>
	static void ScreenEffects()
	{
		GameObject cam = GameObject.FindWithTag("MainCamera");
		if (cam == null)
			return;
		GrayscaleMapEffect gray = cam.AddComponent<GrayscaleMapEffect>();
		gray.shader = Shader.Find("Hidden/Grayscale Map");
		gray.textureRamp = Scenes.Blank("grayscale_ramp");
		MappedVignetting vignetting = cam.AddComponent<MappedVignetting>();
		vignetting.shader = Shader.Find("Hidden/Mapped Vignetting");
		vignetting.vignettingTexture = Scenes.Blank("vignetting");
		BlurEffect blur = cam.AddComponent<BlurEffect>();
		GradientMultiplier gradient = cam.AddComponent<GradientMultiplier>();
		gradient.top = new Color(1f, 0.95f, 0.85f);
		gradient.bottom = new Color(0.8f, 0.8f, 0.9f);
		SupportImageEffects support = cam.AddComponent<SupportImageEffects>();
		// On the web player in a window the blur needs a Unity version over 3.5 (this one is 3.5.7).
		support.unsupportedPlatforms = new[] { RuntimePlatform.WindowsWebPlayer, RuntimePlatform.OSXWebPlayer };
		support.unsupportedEffects = new MonoBehaviour[] { blur };
		support.supportedOver = 3.5f;
	}

	// Camera pans ----------------------------------------------------------------------------------

	static CameraShot Shot(TargetedCameraScript script, float duration, CameraCutType cut, params CameraShot.MessageTrigger[] events)
	{
		CameraShot shot = new CameraShot();
		shot.cameraScript = script;
		shot.shotDuration = duration;
		shot.cutType = cut;
		shot.cutDuration = 0.5f;
		shot.easingType = EasingType.easeInOut;
		// Layer 2 is the one a sequence empties when it ends.
		shot.layer = 2;
		shot.events = new List<CameraShot.MessageTrigger>(events);
		return shot;
	}

	static CameraShot.MessageTrigger Message(float time, string message, string tag)
	{
		CameraShot.MessageTrigger m = new CameraShot.MessageTrigger();
		m.triggerTime = time;
		m.messageName = message;
		m.targetTag = tag;
		return m;
	}

	static CurveObject Curve(string name, Transform parent, params Vector3[] points)
	{
		GameObject go = Thing(name, parent, Vector3.zero);
		for (int i = 0; i < points.Length; i++)
			Thing("Point" + (i + 1), go.transform, points[i]);
		return go.AddComponent<CurveObject>();
	}

	static CameraPanSequence Sequence(string name, Transform parent, params CameraShot[] shots)
	{
		CameraPanSequence seq = Thing(name, parent, Vector3.zero).AddComponent<CameraPanSequence>();
		seq.shots = new List<CameraShot>(shots);
		foreach (CameraShot s in shots)
			s.cameraScript.transform.parent = seq.transform;
		return seq;
	}

	/// <summary>
	/// The object tagged CameraPans: sequence 1 is the intro (a pan over the street, then along it),
	/// 2 the cannon intro (along the road), 3 the heroes' closing run (a pan to Holmes, then a shot
	/// from 8 units to his left that keeps beside him). During the intros the pans raise the
	/// roadblock and call in its guards (shot events to the tagged objects).
	/// </summary>
	static void CameraPans(Transform root)
	{
		GameObject pans = Thing("CameraPans", root, Vector3.zero, "CameraPans");
		Transform p = pans.transform;
		CameraShot.MessageTrigger[] roadblockEvents = {
			Message(0.2f, "Activate", "RoadBlockSegment"),
			Message(0.5f, "Spawn", "RoadblockManager"),
		};

		CameraPanToTarget overview = Thing("Intro overview", p, Vector3.zero).AddComponent<CameraPanToTarget>();
		overview.origin = Pose("Overview start", p, new Vector3(0, 12, -22), new Vector3(0, 0, 10));
		overview.destination = Pose("Overview end", p, new Vector3(0, 6, -12), new Vector3(0, 0, 10));
		overview.zoom = true;
		overview.startFov = 50;
		overview.destFov = 60;
		CameraPanAlongSpline along = Thing("Intro street", p, Vector3.zero).AddComponent<CameraPanAlongSpline>();
		along.curve = Curve("Intro curve", p, new Vector3(-12, 5, 22), new Vector3(-4, 4, 12), new Vector3(0, 3, -5));
		along.origin = Pose("Street start", p, new Vector3(-12, 5, 22), new Vector3(-4, 4, 12));
		CameraPanSequence intro = Sequence("Intro pans", p,
			Shot(overview, 1.5f, CameraCutType.hardcut),
			Shot(along, 2.5f, CameraCutType.crossfade, roadblockEvents));

		CameraFollowSpline road = Thing("Cannon road", p, Vector3.zero).AddComponent<CameraFollowSpline>();
		road.curve = Curve("Cannon curve", p, new Vector3(15, 6, 22), new Vector3(8, 4, 8), new Vector3(2, 3, -5));
		CameraPanSequence cannon = Sequence("Cannon pans", p, Shot(road, 3f, CameraCutType.hardcut, roadblockEvents));

		CameraPanToTarget run = Thing("Closing run", p, Vector3.zero).AddComponent<CameraPanToTarget>();
		run.origin = Pose("Run start", p, new Vector3(6, 3, 14), new Vector3(0, 1, 20));
		run.destination = Pose("Run end", p, new Vector3(5, 2.5f, 18), new Vector3(0, 1, 22));
		run._target = holmes != null ? holmes.transform : null;
		CameraFixedOffset side = Thing("Closing side", p, Vector3.zero).AddComponent<CameraFixedOffset>();
		side.camTarget = run._target;
		CameraPanSequence end = Sequence("Closing pans", p, Shot(run, 2f, CameraCutType.crossfade), Shot(side, 2f, CameraCutType.hardcut));

		CameraPanManager manager = pans.AddComponent<CameraPanManager>();
		manager.introSequences.Add(new CameraPanManager.SequenceForRound { panSequence = intro, roundNumber = 1 });
		manager.introSequences.Add(new CameraPanManager.SequenceForRound { panSequence = cannon, roundNumber = 2 });
		manager.introSequences.Add(new CameraPanManager.SequenceForRound { panSequence = end, roundNumber = 3 });
	}

	// Phases ---------------------------------------------------------------------------------------

	static T Phase<T>(string name, Transform parent) where T : LevelPhase
	{
		T phase = Thing(name, parent, Vector3.zero).AddComponent<T>();
		phase.unlocks = new List<LevelPhase>();
		phase.deactivates = new List<LevelPhase>();
		phase.unlockOnFailure = new List<LevelPhase>();
		return phase;
	}

	/// <summary>
	/// London opens with the intro pan, the Forest with the cannon intro; either gives way to the
	/// game phase, which ends with the last wave (or, in London, at the exit trigger beyond the
	/// wall) in the heroes' closing run and the results.
	/// </summary>
	static void LevelPhases(Transform root, bool london)
	{
		GameObject manager = Thing("LevelManager", root, Vector3.zero, "LevelManager");
		Transform m = manager.transform;
		manager.AddComponent<ToggleFullScreen>();

		gamePhase = Phase<GamePhase>("GamePhase", m);
		gamePhase.completionWait = 2f;

		introPhase = null;
		cannonIntroPhase = null;
		if (london)
		{
			introPhase = Phase<IntroPhase>("IntroPhase", m);
			introPhase._running = true;
			introPhase.unlocks.Add(gamePhase);
		}
		else
		{
			cannonIntroPhase = Phase<CannonIntroPhase>("CannonIntroPhase", m);
			cannonIntroPhase._running = true;
			cannonIntroPhase.unlocks.Add(gamePhase);
			cannonIntroPhase.playerPos = new List<Transform> {
				Pose("Cannon start 1", m, new Vector3(0, 0, 0), new Vector3(0, 0, 10)),
				Pose("Cannon start 2", m, new Vector3(-2, 0, -2), new Vector3(0, 0, 10)),
			};
			// The cannons that fire during the cannon intro are added by the level's extras.
			cannonIntroPhase.linkedCannons = new List<GameObject>();
		}

		levelCompletePhase = Phase<LevelCompletePhase>("LevelCompletePhase", m);
		levelCompletePhase.runDuration = 3f;
		levelCompletePhase.startFadeAfter = 4f;
		levelCompletePhase.pOneStartPos = Thing("Run 1 start", m, new Vector3(0, 0, 14)).transform;
		levelCompletePhase.pOneEndPos = Thing("Run 1 end", m, new Vector3(0, 0, 22)).transform;
		levelCompletePhase.pTwoStartPos = Thing("Run 2 start", m, new Vector3(2, 0, 13)).transform;
		levelCompletePhase.pTwoEndPos = Thing("Run 2 end", m, new Vector3(2, 0, 21)).transform;
		gamePhase.unlocks.Add(levelCompletePhase);

		showResultsPhase = Phase<ShowResultsPhase>("ShowResultsPhase", m);
		levelCompletePhase.unlocks.Add(showResultsPhase);

		// The heroes' run of the closing pan.
		foreach (GameObject hero in new[] { holmes, watson })
		{
			Animation anim = hero != null ? hero.GetComponent<Animation>() : null;
			if (anim != null && anim["cinematic-run"] == null)
			{
				AnimationClip clip = new AnimationClip("cinematic-run", 0.7f);
				clip.wrapMode = WrapMode.Loop;
				anim.AddClip(clip, "cinematic-run");
			}
		}

		// The exit beyond the wall, left of the yard, also ends the level (the Forest's ends its wave,
		// see Waves).
		if (!london)
			return;
		GameObject exit = Thing("Exit", m, new Vector3(-16, 1, 22));
		exit.layer = LayerMask.NameToLayer("Trigger");
		exit.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
		LevelPhaseTrigger trigger = exit.AddComponent<LevelPhaseTrigger>();
		trigger.unlocks = new List<LevelPhase> { levelCompletePhase };
		trigger.deactivates = new List<LevelPhase> { gamePhase };
	}

	// Waves ----------------------------------------------------------------------------------------

	static SpawnGroup Group(string name, Transform parent, params Vector3[] points)
	{
		SpawnGroup group = Thing(name, parent, points[0]).AddComponent<SpawnGroup>();
		group.Init();
		for (int i = 0; i < points.Length; i++)
		{
			Transform point = Pose("Spawn point " + (i + 1), group.transform, points[i], Vector3.zero);
			group.points.Add(point);
		}
		return group;
	}

	static WaveCondition Condition(WaveConditionType type, Wave wave)
	{
		return new WaveCondition(type, wave);
	}

	static Wave MakeWave(string label, SpawnGroup group, int number, bool hostile)
	{
		Wave w = ScriptableObject.CreateInstance<Wave>();
		w.label = label;
		w.spawnGroup = group;
		w.spawnData = new List<WaveManager.WaveSpawnData> {
			new WaveManager.WaveSpawnData { prefabIndex = 0, number = number, hostileOnSpawn = hostile }
		};
		return w;
	}

	static ObjectGroup Objects(string name, Transform parent, params GameObject[] objects)
	{
		ObjectGroup group = Thing(name, parent, Vector3.zero).AddComponent<ObjectGroup>();
		group.objects.AddRange(objects);
		return group;
	}

	/// <summary>
	/// London's three waves (the Forest's one is below). 1 "Street" stands ahead from the start
	/// (start Always) and comes again when a hero walks back behind the start (restart Triggers);
	/// 2 "Square" comes when 1 is done (start WavesCompleted) and goes for the heroes; 3 "Yard"
	/// comes 2 seconds after 2 is done (start Timer), beyond the wall. Each is done when all its
	/// enemies are dead (complete PercentKilled). The wall across the street closes when wave 1
	/// starts and opens when it is done (WaveEvents).
	/// </summary>
	static void Waves(Transform root, bool london)
	{
		GameObject go = Thing("WaveManager", root, new Vector3(0, 0, 8), "WaveManager");
		Transform w = go.transform;
		waveManager = go.AddComponent<WaveManager>();
		// The Forest's heroes meet the enemies that stand in the level: its one wave spawns none,
		// starts the level music and is done when a hero reaches the exit.
		if (!london)
		{
			waveManager.startSounds = new[] { "music_level" };
			Wave forest = MakeWave("Forest", null, 0, false);
			forest.startConditions.Add(Condition(WaveConditionType.Always, forest));
			WaveCondition atExit = Condition(WaveConditionType.Triggers, forest);
			GameObject exit = Thing("Exit", w, new Vector3(-16, 1, 22));
			exit.layer = LayerMask.NameToLayer("Trigger");
			exit.AddComponent<BoxCollider>().size = new Vector3(4, 2, 4);
			atExit.triggers.triggers.Add(exit.AddComponent<WaveTrigger>());
			forest.completeConditions.Add(atExit);
			waveManager.waves.Add(forest);
			return;
		}
		SpawnManager spawner = go.AddComponent<SpawnManager>();
		waveManager.spawnManager = spawner;
		waveManager.startSounds = new[] { "music_level" };
		GameObject enemy = WaveEnemy();
		waveManager.prefabs = enemy != null ? new[] { enemy } : new GameObject[0];

		GameObject flock = Thing("Wave flock", w, Vector3.zero);
		FlockCreator flockCreator = flock.AddComponent<FlockCreator>();
		flockCreator.flockChildren = false;
		flockCreator.flockMembers = new List<GameObject>();
		flockCreator.flock = new Flock();
		spawner.flockCreator = flockCreator;
		spawner.spawnParent = w;

		// The ground of the spawn points: flat, rising only at its far corner.
		GameObject ground = Thing("Spawn terrain", w, new Vector3(-30, 0, -30));
		Terrain terrain = ground.AddComponent<Terrain>();
		terrain.terrainData = new TerrainData();
		terrain.terrainData.size = new Vector3(60, 10, 60);
		float[,] heights = new float[33, 33];
		heights[32, 32] = 1f;
		terrain.terrainData.SetHeights(0, 0, heights);
		spawner.terrain = terrain;

		SpawnGroup street = Group("Street spawns", w, new Vector3(-2, 0, 10), new Vector3(2, 0, 10));
		SpawnGroup square = Group("Square spawns", w, new Vector3(-3, 0, 13), new Vector3(3, 0, 13));
		SpawnGroup yard = Group("Yard spawns", w, new Vector3(0, 0, 19.5f));
		spawner.groups = new List<SpawnGroup> { street, square, yard };
		waveManager.defaultSpawnGroup = street;

		Wave w1 = MakeWave("Street", street, 2, false);
		Wave w2 = MakeWave("Square", square, 1, true);
		Wave w3 = MakeWave("Yard", yard, 1, true);

		w1.startConditions.Add(Condition(WaveConditionType.Always, w1));
		WaveCondition back = Condition(WaveConditionType.Triggers, w1);
		GameObject area = Thing("Back to the start", w, new Vector3(-12, 1, -6));
		area.layer = LayerMask.NameToLayer("Trigger");
		area.AddComponent<BoxCollider>().size = new Vector3(10, 2, 4);
		back.triggers.triggers.Add(area.AddComponent<WaveTrigger>());
		w1.restartConditions.Add(back);

		WaveCondition afterStreet = Condition(WaveConditionType.WavesCompleted, w2);
		afterStreet.wavesCompleted.waves[0] = w1;
		w2.startConditions.Add(afterStreet);

		WaveCondition later = Condition(WaveConditionType.Timer, w3);
		later.timer.time = 2f;
		later.timer.relativeTo = w2;
		later.timer.startCondition = TimerConditionLogic.ConditionType.completes;
		w3.startConditions.Add(later);

		foreach (Wave wave in new[] { w1, w2, w3 })
		{
			WaveCondition allDead = Condition(WaveConditionType.PercentKilled, wave);
			allDead.percentKilled.realProgress = 1f;
			wave.completeConditions.Add(allDead);
			waveManager.waves.Add(wave);
		}

		// Crates block the square while wave 2 fights there.
		GameObject crate1 = Box("Crate 1", new Vector3(-3, 0.5f, 15), Vector3.one, "Obstacle");
		GameObject crate2 = Box("Crate 2", new Vector3(3, 0.5f, 15), Vector3.one, "Obstacle");
		crate1.transform.parent = w;
		crate2.transform.parent = w;
		crate1.active = false;
		crate2.active = false;
		ObjectGroup crates = Objects("Square crates", w, crate1, crate2);
		w2.enableOnStart.Add(crates);
		w2.disableOnCompletion.Add(crates);

		Wall(root, w1);
	}

	/// <summary>
	/// The wall across the street (a force field that is a passable trigger while off), the
	/// blocked area behind it (the walk mesh's north strip), and the wave events: wave 1's start
	/// closes the wall, its end opens the area.
	/// </summary>
	static void Wall(Transform root, Wave first)
	{
		GameObject field = Box("Wave wall", new Vector3(0, 2, 18), new Vector3(48, 4, 0.5f), "Trigger");
		field.transform.parent = root;
		field.GetComponent<Renderer>().sharedMaterial.color = new Color(0.4f, 0.6f, 1f, 0.8f);
		waveWall = field.AddComponent<TriggerForceField>();
		waveWall.triggerColliders.Add(field.GetComponent<Collider>());

		GameObject area = Thing("Yard area", root, new Vector3(0, 0, 21));
		BlockNavigationArea blocked = area.AddComponent<BlockNavigationArea>();
		blocked.blockades = new[] { area.AddComponent<BlockNavMeshPolygon>() };
		blocked.invisibleWalls = new[] { waveWall };
		blocked.notify = true;

		GameObject events = Thing("WaveEvents", root, Vector3.zero);
		events.AddComponent<WaveEvents>();
		WaveEvent close = Thing("Close the wall", events.transform, Vector3.zero).AddComponent<WaveEvent>();
		close.wavesToMonitor = new[] { 1 };
		close.startMode = WaveEvent.StartEvent.waveStarts;
		close.action = TriggerAction.activate;
		close.triggeredEvents = new TriggeredEvent[] { waveWall };
		WaveEvent open = Thing("Open the yard", events.transform, Vector3.zero).AddComponent<WaveEvent>();
		open.wavesToMonitor = new[] { 1 };
		open.startMode = WaveEvent.StartEvent.waveEnds;
		open.action = TriggerAction.deactivate;
		open.delay = 0.5f;
		open.triggeredEvents = new TriggeredEvent[] { blocked };
	}

	// Roadblock ------------------------------------------------------------------------------------

	/// <summary>
	/// A roadblock to the left of the street: a segment in the north-west corner (a walk polygon of
	/// its own, which it blocks while it stands) that the intro raises, and a manager with
	/// two waves of spawn sets at its spawn group (two guards, then one), spawned when Spawn is
	/// called (by the intro's shot event).
	/// </summary>
	static void Roadblock(Transform root)
	{
		if (GameObject.FindWithTag("FlockManager") == null)
			Scenes.Make("FlockManager", "FlockManager").AddComponent<FlockManager>();

		GameObject segment = Box("RoadBlockSegment", new Vector3(-22, 1, 22), new Vector3(4, 2, 1), "Obstacle");
		segment.transform.parent = root;
		segment.tag = "RoadBlockSegment";
		roadBlockSegment = segment.AddComponent<RoadBlockSegment>();
		roadBlockSegment.switchSound_id = "grenade_impact";
		GameObject wreck = Thing("Roadblock wreck", root, Vector3.zero);
		wreck.AddComponent<MeshRenderer>();
		Host.MakePrefab(wreck);
		GameObject smoke = Thing("Roadblock smoke", root, Vector3.zero);
		smoke.AddComponent<ParticleEmitter>();
		Host.MakePrefab(smoke);
		roadBlockSegment.destroyedPrefab = wreck;
		roadBlockSegment.smokePrefab = smoke;

		GameObject go = Thing("RoadblockManager", root, new Vector3(-14, 0, 14), "RoadblockManager");
		roadblock = go.AddComponent<RoadblockManager>();
		RoadblockSpawnGroup group = Thing("Roadblock spawns", go.transform, new Vector3(-14, 0, 14)).AddComponent<RoadblockSpawnGroup>();
		group.hostileOnSpawn = false;
		Thing("Roadblock point 1", group.transform, new Vector3(-15, 0, 14)).AddComponent<SpawnPoint>();
		Thing("Roadblock point 2", group.transform, new Vector3(-13, 0, 14)).AddComponent<SpawnPoint>();

		// Its guards hold their post: asleep until a hero comes within 12 units.
		GameObject enemy = WaveEnemy() != null ? LevelEnemies.MeleePrefab(root) : null;
		if (enemy != null)
			enemy.GetComponent<AIObject>().sleepRange = 12;
		GameObject[] two = enemy != null ? new[] { enemy, enemy } : new GameObject[0];
		GameObject[] one = enemy != null ? new[] { enemy } : new GameObject[0];
		roadblock.waves = new[] {
			new RoadblockWave { spawnSets = new[] { new SpawnSet { prefabsToSpawn = two, target = group } } },
			new RoadblockWave { spawnSets = new[] { new SpawnSet { prefabsToSpawn = one, target = group } }, timeOut = 30f },
		};
	}

	// Unlock area ----------------------------------------------------------------------------------

	/// <summary>
	/// A guard in the yard, asleep at his post until a hero comes within 12 units; the yard's gate
	/// condition is met once he is dead.
	/// </summary>
	static void UnlockArea(Transform root)
	{
		GameObject area = Thing("Yard gate", root, new Vector3(10, 0, 22));
		unlockArea = area.AddComponent<UnlockAreaWhenEnemiesDead>();
		GameObject enemy = WaveEnemy();
		if (enemy == null)
		{
			unlockArea.enemies = new AIObject[0];
			return;
		}
		GameObject guard = (GameObject)Object.Instantiate(enemy, new Vector3(10, 0, 21), Quaternion.identity);
		guard.name = "Yard guard";
		guard.transform.parent = area.transform;
		guard.GetComponent<AIObject>().sleepRange = 12;
		unlockArea.enemies = new[] { guard.GetComponent<AIObject>() };
	}

	// Screens --------------------------------------------------------------------------------------

	/// <summary>The pause screen (Escape or P), the results screen, the help shown with the pause, and the audio and video buttons.</summary>
	static void Screens(Transform root)
	{
		// The buttons come first: their Start must run before the screens switch them off.
		GameObject av = Thing("AudioVideoButtons", root, Vector3.zero, "AudioVideoButtons");
		AudioVideoButtons buttons = av.AddComponent<AudioVideoButtons>();
		buttons.icon_goFullScreen = Scenes.Blank("icon_fullscreen");
		buttons.icon_goWindowed = Scenes.Blank("icon_windowed");
		buttons.icon_audioOn = Scenes.Blank("icon_audio_on");
		buttons.icon_audioOff = Scenes.Blank("icon_audio_off");
		buttons.enableOnStart = false;

		GameObject pause = Thing("PauseScreen", root, Vector3.zero);
		PauseScreen screen = pause.AddComponent<PauseScreen>();
		screen.toggleKeys = new[] { KeyCode.Escape, KeyCode.P };
		screen.ornament = Scenes.Blank("ornament");

		GameObject results = Thing("ResultScreen", root, Vector3.zero, "ResultScreen");
		ResultScreen result = results.AddComponent<ResultScreen>();
		result.ornament = Scenes.Blank("ornament");
		result.facebookIcon = Scenes.Blank("facebook_icon");

		GameObject help = Thing("HelpScreen", root, Vector3.zero, "HelpScreen");
		HelpScreen helpScreen = help.AddComponent<HelpScreen>();
		List<HelpScreen.HelpIcon> icons = new List<HelpScreen.HelpIcon>();
		foreach (string name in new[] { "Move", "Jump", "Attack", "Aim", "Switch", "Use" })
		{
			HelpScreen.HelpIcon icon = new HelpScreen.HelpIcon();
			icon.name = name;
			icon.texture = Scenes.Blank("help_" + name.ToLower());
			icon.useIconText = true;
			icons.Add(icon);
		}
		helpScreen.icons = icons.ToArray();
	}
}
