using System.Collections.Generic;
using UnityEngine;

/// <summary>The level scene: ground, walk mesh, the heroes, cameras and HUD; the other parts add to it.</summary>
public static partial class Level
{
	/// <summary>The two heroes of the level being built (Holmes starts as the player, Watson as the companion).</summary>
	public static GameObject holmes, watson;

	/// <summary>Whether the level lets the player switch to the second hero (PlayerToggling.allowCompanion).</summary>
	public static bool allowCompanion = true;

	public static GameObject Hero(bool holmes)
	{
		return holmes ? Level.holmes : watson;
	}

	public static void Build(GameObject level, bool london)
	{
		Ground(level, london);
		WalkMesh(level);
		holmes = MakeHero(level, "Holmes", new Vector3(0, 0, 0), CharacterStatus.CharacterType.Sherlock, HUD.Character.Sherlock);
		watson = MakeHero(level, "Watson", new Vector3(2, 0, -2), CharacterStatus.CharacterType.Watson, HUD.Character.Watson);
		watson.AddComponent<Medic>().medKits = 1;
		ThirdPersonCamera third = CameraSystem(level);
		Toggling(level, third);
		Hud(level);
		Systems(level);

		Combat(level, london);
		Enemies(level, london);
		Phases(level, london);
		Extras(level, london);
	}

	/// <summary>
	/// A box with a collider (and a renderer) on the named layer; size is its scale. On the Obstacle
	/// layer it is an Obstacle, whose faces the enemies steer round.
	/// </summary>
	public static GameObject Box(string name, Vector3 pos, Vector3 size, string layer)
	{
		GameObject go = new GameObject(name);
		go.layer = LayerMask.NameToLayer(layer);
		go.transform.position = pos;
		go.transform.localScale = size;
		go.AddComponent<BoxCollider>();
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		if (layer == "Obstacle")
			go.AddComponent<Obstacle>();
		return go;
	}

	/// <summary>The ground (Surface), walls round it (Obstacle) and a pillar the camera sees through (CameraOccluder).</summary>
	static void Ground(GameObject level, bool london)
	{
		GameObject ground = Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60), "Surface");
		ground.tag = london ? "Stone" : "Grass";
		ground.transform.parent = level.transform;
		// Higher than a hero can climb or jump from anything inside (the ladder's platform is 4 high).
		Box("Wall North", new Vector3(0, 3, 25), new Vector3(50, 6, 1), "Obstacle").transform.parent = level.transform;
		Box("Wall South", new Vector3(0, 3, -25), new Vector3(50, 6, 1), "Obstacle").transform.parent = level.transform;
		Box("Wall East", new Vector3(25, 3, 0), new Vector3(1, 6, 50), "Obstacle").transform.parent = level.transform;
		Box("Wall West", new Vector3(-25, 3, 0), new Vector3(1, 6, 50), "Obstacle").transform.parent = level.transform;
		Box("Pillar", new Vector3(-8, 2, -8), new Vector3(1, 4, 1), "CameraOccluder").transform.parent = level.transform;
	}

	/// <summary>
	/// The walk mesh: a 40 by 40 centre polygon with a 10 unit polygon grown off each side, and one
	/// in the north-west corner.
	/// </summary>
	static void WalkMesh(GameObject level)
	{
		GameObject go = new GameObject("NavigationMesh");
		go.transform.parent = level.transform;
		NavigationMesh mesh = go.AddComponent<NavigationMesh>();
		mesh.AddPolygon();
		NavigationPolygon centre = mesh.selected;
		centre.name = "centre";
		foreach (PolygonVertex v in mesh.vertices)
			v.position *= 4f;
		for (int i = 0; i < 4; i++)
		{
			mesh.AddPolygon(centre, centre.GetEdge(i));
			mesh.selected.name = "side " + i;
		}
		// The north-west corner, grown off the west end of the north strip (side 3): the roadblock's.
		mesh.AddPolygon(mesh.selected, mesh.selected.GetEdge(1));
		mesh.selected.name = "corner";
		mesh.selected = null;
	}

	/// <summary>The clips a hero's Animation holds: name, length, wrap mode.</summary>
	static readonly (string name, float length, WrapMode wrap)[] heroClips = {
		("idle", 2f, WrapMode.Loop), ("idle_fists", 2f, WrapMode.Loop), ("idle_gun", 2f, WrapMode.Loop),
		("walk", 1f, WrapMode.Loop), ("walk_gun", 1f, WrapMode.Loop), ("walk_back", 1f, WrapMode.Loop),
		("run", 0.7f, WrapMode.Loop), ("run_gun", 0.7f, WrapMode.Loop), ("run_back", 0.7f, WrapMode.Loop),
		("strafe_left", 0.8f, WrapMode.Loop), ("strafe_right", 0.8f, WrapMode.Loop),
		("jump_prepare", 0.5f, WrapMode.ClampForever), ("jump_up", 0.5f, WrapMode.ClampForever), ("jump_down", 0.5f, WrapMode.ClampForever),
		("hit1", 0.6f, WrapMode.ClampForever), ("hit2", 0.6f, WrapMode.ClampForever), ("block_hit", 0.5f, WrapMode.ClampForever), ("get_shot", 0.5f, WrapMode.ClampForever),
		("block", 1f, WrapMode.Loop),
		("drawWeapon", 0.5f, WrapMode.ClampForever), ("holsterWeapon", 0.5f, WrapMode.ClampForever),
	};

	/// <summary>
	/// Clips played over the movement clips: on layer 1, so that the movement crossfades of layer 0
	/// leave them be (PlayerControl and WeaponControl wait for them to reach their end, and blend
	/// them out themselves).
	/// </summary>
	public static readonly string[] upperBodyClips = { "drawWeapon", "holsterWeapon", "hit1", "hit2", "block_hit", "get_shot" };

	/// <summary>Logical animation name and the clip for each mode (AnimationMode.none and unlisted modes fall back to the logical name's own entry).</summary>
	static CharacterAnimationSets.AnimationEntry Entry(string logical, params (CharacterAnimationSets.AnimationMode mode, string clip)[] modes)
	{
		CharacterAnimationSets.AnimationEntry e = new CharacterAnimationSets.AnimationEntry();
		e.animationName = logical;
		List<CharacterAnimationSets.AnimationForMode> list = new List<CharacterAnimationSets.AnimationForMode>();
		foreach (var m in modes)
			list.Add(new CharacterAnimationSets.AnimationForMode { mode = m.mode, name = m.clip });
		e.animationsPerMode = list.ToArray();
		return e;
	}

	static CharacterAnimationSets.AnimationEntry[] AnimationEntries()
	{
		var unarmed = CharacterAnimationSets.AnimationMode.unarmed;
		var fistsUp = CharacterAnimationSets.AnimationMode.fistsRaised;
		var fistsDown = CharacterAnimationSets.AnimationMode.fistsLowered;
		var gunUp = CharacterAnimationSets.AnimationMode.weaponRaised;
		var gunDown = CharacterAnimationSets.AnimationMode.weaponLowered;
		var any = CharacterAnimationSets.AnimationMode.any;
		return new[] {
			Entry("idle", (unarmed, "idle"), (fistsDown, "idle"), (gunDown, "idle"), (fistsUp, "idle_fists"), (gunUp, "idle_gun")),
			Entry("walk", (unarmed, "walk"), (fistsDown, "walk"), (gunDown, "walk"), (fistsUp, "walk"), (gunUp, "walk_gun")),
			Entry("run", (unarmed, "run"), (fistsDown, "run"), (gunDown, "run"), (fistsUp, "run"), (gunUp, "run_gun")),
			Entry("walk back", (any, "walk_back")),
			Entry("run back", (any, "run_back")),
			Entry("strafe left", (any, "strafe_left")),
			Entry("strafe right", (any, "strafe_right")),
			Entry("jump_prepare", (any, "jump_prepare")),
			Entry("jump up", (any, "jump_up")),
			Entry("jump down", (any, "jump_down")),
			Entry("block", (any, "block")),
		};
	}

	static AllowToggle Allow(string name)
	{
		return new AllowToggle { debugName = name };
	}

	/// <summary>A hero with the components the game's code looks up on it (tag Player).</summary>
	static GameObject MakeHero(GameObject level, string name, Vector3 pos, CharacterStatus.CharacterType type, HUD.Character hudChar)
	{
		bool main = type == CharacterStatus.CharacterType.Sherlock;
		GameObject hero = new GameObject(name);
		hero.tag = "Player";
		hero.layer = LayerMask.NameToLayer("Player");
		hero.transform.parent = level.transform;
		hero.transform.position = pos;

		CharacterController cc = hero.AddComponent<CharacterController>();
		cc.center = new Vector3(0, 1, 0);
		cc.radius = 0.4f;
		cc.height = 2f;

		// Bones: hips, spine, head, hands and the weapon bone, looked up by name through LimbLookup.
		LimbLookup limbs = hero.AddComponent<LimbLookup>();
		limbs.limbs = new List<LimbLookup.Limb>();
		Transform hips = Bone(limbs, "Hips", hero.transform, new Vector3(0, 1, 0));
		Transform spine = Bone(limbs, "Spine", hips, new Vector3(0, 0.3f, 0));
		Bone(limbs, "Head", spine, new Vector3(0, 0.5f, 0));
		Transform handL = Bone(limbs, "HandL", spine, new Vector3(-0.4f, 0, 0.2f));
		Bone(limbs, "HandR", spine, new Vector3(0.4f, 0, 0.2f));
		Bone(limbs, "WeaponBone", handL.parent, new Vector3(0.4f, 0, 0.4f));

		Animation anim = hero.AddComponent<Animation>();
		foreach (var c in heroClips)
		{
			AnimationClip clip = new AnimationClip(c.name, c.length);
			clip.wrapMode = c.wrap;
			anim.AddClip(clip, c.name);
			if (System.Array.IndexOf(upperBodyClips, c.name) >= 0)
				anim[c.name].layer = 1;
		}
		AnimationProperties props = hero.AddComponent<AnimationProperties>();
		props.defaultFadeInTime = 0.2f;
		CharacterAnimationSets sets = hero.AddComponent<CharacterAnimationSets>();
		sets.animations = AnimationEntries();
		// Raw clip names (those of WeaponControl and the weapons) pass through unchanged.
		sets.generateExceptions = false;

		Character character = hero.AddComponent<Character>();
		character.movementAnimations = sets;
		character.torsoAnimations = sets;
		// Off the ground longer than this is a fall: well within a jump's rise, so that a jump
		// plays its up and down clips and lands in idle.
		character.fallingLeniency = 0.2f;

		CharacterMovementAnimation moveAnim = hero.AddComponent<CharacterMovementAnimation>();
		moveAnim.idleAnimation = "idle";
		moveAnim.walkAnimation = "walk";
		moveAnim.walkBackAnimation = "walk back";
		moveAnim.runAnimation = "run";
		moveAnim.runBackAnimation = "run back";
		moveAnim.strafeLeftAnimation = "strafe left";
		moveAnim.strafeRightAnimation = "strafe right";
		moveAnim.jumpUpAnimation = "jump up";
		moveAnim.fallDownAnimation = "jump down";

		CharacterStatus status = hero.AddComponent<CharacterStatus>();
		status.characterType = type;
		status.character = hudChar;
		status.maxHealth = 100f;
		status._health = 100f;
		status.interactorType = main ? InteractorType.player : InteractorType.companion;

		// Player first: it is the Navigator PlayerToggling hands to the companion to follow.
		hero.AddComponent<Player>();
		AINavigation nav = hero.AddComponent<AINavigation>();
		// PlayerControl moves the companion by the AI's travel direction, and the controller keeps it on the ground.
		nav.directlySetTransform = false;
		nav.ground = false;
		nav.surfaceLayers = Physical.GetLayer("Surface");
		hero.AddComponent<PlayerEyesAndRange>();

		hero.AddComponent<WeaponControl>();
		hero.AddComponent<TorsoControl>();

		PlayerControl control = hero.AddComponent<PlayerControl>();
		control.playerInput = hero.AddComponent<CharacterInputPlayer>();
		control.companionInput = hero.AddComponent<CharacterInputAI>();
		// Both inputs start enabled (so both run Start); PlayerToggling then turns on the one each mode uses.
		control.playerControlMode = main ? PlayerControlMode.player : PlayerControlMode.ai;
		control.moveSpeed = 6f;
		control.jumpSpeed = 4f;
		control.gravityFraction = 1f;
		control.landAnimation = "jump_prepare";
		control.preJumpAnimation = "jump_prepare";
		control.jumpUpAnimation = "jump up";
		control.jumpDownAnimation = "jump down";
		control.hitAnims = new[] { "hit1", "hit2" };
		control.getShotAnims = new[] { "get_shot" };
		control.blockingHitAnims = new[] { "block_hit" };
		control.dustMask = Physical.GetLayer("Surface");
		control.allowMovement = Allow("movement");
		control.allowJump = Allow("jump");
		control.allowCharacterSwitch = Allow("characterSwitch");
		control.allowPushback = Allow("pushback");
		control.allowRotate = Allow("rotate");
		control.allowAttack = Allow("attack");
		control.allowWeaponSelect = Allow("weaponSelect");
		control.allowBlock = Allow("block");
		control.allowInput = Allow("input");
		control.allowRotation = Allow("rotation");
		control.allowZoom = Allow("zoom");
		control.allowControl = Allow("control");
		return hero;
	}

	static Transform Bone(LimbLookup limbs, string name, Transform parent, Vector3 localPos)
	{
		GameObject b = new GameObject(name);
		b.transform.parent = parent;
		b.transform.localPosition = localPos;
		limbs.limbs.Add(new LimbLookup.Limb { name = name, bone = b.transform });
		return b.transform;
	}

	/// <summary>The object tagged CameraSystem with its camera scripts, and the MainCamera they move.</summary>
	static ThirdPersonCamera CameraSystem(GameObject level)
	{
		GameObject camGo = Scenes.Make("MainCamera", "MainCamera");
		camGo.transform.position = new Vector3(0, 2.4f, -5);
		Camera cam = camGo.AddComponent<Camera>();
		cam.fieldOfView = 60;
		camGo.AddComponent<AudioListener>();

		GameObject sys = Scenes.Make("CameraSystem", "CameraSystem");
		sys.transform.parent = level.transform;
		// The camera rays pass through the characters, triggers and the occluders (these fade instead).
		LayerMask ignore = Physical.GetLayer("Default") | Physical.GetLayer("Player") | Physical.GetLayer("Enemy") | Physical.GetLayer("Ignore Raycast") | Physical.GetLayer("Trigger") | Physical.GetLayer("CameraOccluder");

		ThirdPersonCamera third = sys.AddComponent<ThirdPersonCamera>();
		third.ignoreLayers = ignore;
		third.groundLayers = Physical.GetLayer("Surface");
		ShoulderCamera shoulder = sys.AddComponent<ShoulderCamera>();
		shoulder.ignoreLayers = ignore;
		sys.AddComponent<FocusOnCharacters>();
		CameraShaker shaker = sys.AddComponent<CameraShaker>();
		ObjectFading fading = sys.AddComponent<ObjectFading>();
		fading.transparentMaterial = new Material(Shader.Find("Transparent/Diffuse"));

		CameraControl control = sys.AddComponent<CameraControl>();
		control.mainCamera = cam;
		control.mainScript = third;
		control.defaultAdditiveScript = shaker;
		return third;
	}

	static void Toggling(GameObject level, ThirdPersonCamera third)
	{
		GameObject go = Scenes.Make("PlayerToggling", "PlayerToggling");
		go.transform.parent = level.transform;
		PlayerToggling toggling = go.AddComponent<PlayerToggling>();
		toggling.mainCharacter = holmes.GetComponent<PlayerControl>();
		toggling.companion = watson.GetComponent<PlayerControl>();
		toggling.cameraScript = third;
		toggling.allowCompanion = allowCompanion;

		GameObject axis = Scenes.Make("ActionAxis", "ActionAxis");
		axis.transform.parent = level.transform;
		axis.AddComponent<ActionAxis>();
	}

	static HUDIcon Icon(Transform parent, string element, Texture2D texture, float alpha)
	{
		GameObject go = new GameObject("HUDICON: " + element);
		go.transform.parent = parent;
		HUDIcon icon = go.AddComponent<HUDIcon>();
		icon.rectangleSettings.useElement2D = true;
		icon.rectangleSettings.element2DName = element;
		icon.texture = texture;
		icon.alpha = alpha;
		return icon;
	}

	static HUDNumber Number(Transform parent, string element)
	{
		GameObject go = new GameObject("HUDNUMBER: " + element);
		go.transform.parent = parent;
		HUDNumber n = go.AddComponent<HUDNumber>();
		n.element = element;
		n.fontSheet = Scenes.Blank("hud_digits");
		n.align = HUDIcon.Align.right;
		return n;
	}

	/// <summary>The HUD (tag HUD) with its camera, portraits, health bars, weapon panel, scoring, medkits and crosshair.</summary>
	static void Hud(GameObject level)
	{
		GameObject go = Scenes.Make("HUD", "HUD");
		go.transform.parent = level.transform;
		Transform t = go.transform;
		HUD hud = go.AddComponent<HUD>();

		GameObject hudCam = Scenes.Make("HUDCam", "HUDCam");
		hudCam.transform.parent = t;
		Camera cam = hudCam.AddComponent<Camera>();
		cam.isOrthoGraphic = true;
		cam.clearFlags = CameraClearFlags.Depth;
		hud.hudCam = cam;
		hud.hitDirTexture = Scenes.Blank("hud_hit_direction");

		hud.weapon_crosshair = Icon(t, "CROSSHAIR", Scenes.Blank("crosshair"), 0);
		hud.weapon_name = Icon(t, "WEAPON_NAME", null, 0);
		hud.hitFlash = Icon(t, "HIT_FLASH", Scenes.Blank("hit_flash"), 0);

		HUDPortraits portraits = new GameObject("Portraits").AddComponent<HUDPortraits>();
		portraits.transform.parent = t;
		portraits.elem_portrait_active = "PORTRAIT_ACTIVE";
		portraits.elem_portrait_inactive = "PORTRAIT_INACTIVE";
		portraits.characters = new[] {
			new HUDPortraits.Portraits { character = HUD.Character.Sherlock, activeTexture = Scenes.Blank("portrait_holmes"), inactiveTexture = Scenes.Blank("portrait_holmes_small") },
			new HUDPortraits.Portraits { character = HUD.Character.Watson, activeTexture = Scenes.Blank("portrait_watson"), inactiveTexture = Scenes.Blank("portrait_watson_small") },
		};
		hud.portraits = portraits;

		HUDHealthBars bars = new GameObject("HealthBars").AddComponent<HUDHealthBars>();
		bars.transform.parent = t;
		bars.portraits = portraits;
		bars.activeBar = Bar(bars.transform, "HEALTH_ACTIVE_BG", "HEALTH_ACTIVE_BAR");
		bars.inactiveBar = Bar(bars.transform, "HEALTH_INACTIVE_BG", "HEALTH_INACTIVE_BAR");
		hud.healthBars = bars;

		HUDWeapons weapons = new GameObject("Weapons").AddComponent<HUDWeapons>();
		weapons.transform.parent = t;
		weapons.elem_background = "WEAPON_BG";
		weapons.elem_icon = "WEAPON_ICON";
		weapons.elem_bullet = "WEAPON_BULLET";
		weapons.elem_infinite = "WEAPON_INFINITE";
		weapons.background = Scenes.Blank("hud_weapon_bg");
		weapons.bullet = Scenes.Blank("hud_bullet");
		weapons.infinite = Scenes.Blank("hud_infinite");
		weapons.ammo = Number(weapons.transform, "AMMO_NUMBER");
		weapons.weaponInfo = new[] {
			new HUDWeapons.CharWeaponInfo { character = HUD.Character.Sherlock, icon_firearm = Scenes.Blank("hud_pistol_holmes"), icon_fists = Scenes.Blank("hud_fists_holmes") },
			new HUDWeapons.CharWeaponInfo { character = HUD.Character.Watson, icon_firearm = Scenes.Blank("hud_revolver_watson"), icon_fists = Scenes.Blank("hud_fists_watson") },
		};
		hud.weapons = weapons;

		HUDScoring scoring = new GameObject("Scoring HUD").AddComponent<HUDScoring>();
		scoring.transform.parent = t;
		scoring.scoreNumbers = Number(scoring.transform, "SCORE_NUMBER");
		scoring.accuracyNumbers = Number(scoring.transform, "ACCURACY_NUMBER");
		hud.scoring = scoring;

		HUDMediKit medikit = new GameObject("MediKit HUD").AddComponent<HUDMediKit>();
		medikit.transform.parent = t;
		medikit.elem_background = "MEDIKIT_BG";
		medikit.elem_icon = "MEDIKIT_ICON";
		medikit.elem_text = "MEDIKIT_TEXT";
		medikit.elem_number = "MEDIKIT_NUMBER";
		medikit.background = Scenes.Blank("hud_medikit_bg");
		medikit.medicbag = Scenes.Blank("hud_medicbag");
		medikit.icon_number = Number(medikit.transform, "MEDIKIT_NUMBER");

		HUDCrosshair crosshair = go.AddComponent<HUDCrosshair>();
		crosshair.crossHair = hud.weapon_crosshair;
	}

	static HUDBar Bar(Transform parent, string background, string bar)
	{
		HUDBar b = new GameObject("Bar " + bar).AddComponent<HUDBar>();
		b.transform.parent = parent;
		b.type = HUDBar.ScaleType.Width;
		b.elem_background = background;
		b.elem_bar = bar;
		b.background = Scenes.Blank("hud_bar_bg");
		b.bar = Scenes.Blank("hud_bar");
		return b;
	}

	/// <summary>Scoring, the enemy target picker, the sight and range systems, notifications and the text generator.</summary>
	static void Systems(GameObject level)
	{
		GameObject scoring = Scenes.Make("Scoring", "Scoring");
		scoring.transform.parent = level.transform;
		Scoring s = scoring.AddComponent<Scoring>();
		foreach (var e in new[] {
			(CharacterStatus.CharacterType.EnemyMelee, 150), (CharacterStatus.CharacterType.EnemyRifle, 200),
			(CharacterStatus.CharacterType.EnemySniper, 250), (CharacterStatus.CharacterType.EnemyGatling, 300) })
			s.scorePerEnemy.Add(new Scoring.EnemyToScore { characterType = e.Item1, score = e.Item2 });

		Scenes.Make("AITargetPicker", "EnemyTargetPicker").AddComponent<AITargetPicker>().transform.parent = level.transform;
		Scenes.Make("VisibilitySystem", "VisibilitySystem").AddComponent<VisibilitySystem>().transform.parent = level.transform;
		Scenes.Make("RangeSystem", "RangeSystem").AddComponent<RangeSystem>().transform.parent = level.transform;

		GameObject notes = Scenes.Make("Notifications", "Notifications");
		notes.transform.parent = level.transform;
		Notifications n = notes.AddComponent<Notifications>();
		n.backgroundMiddle = Scenes.Blank("notification_middle");
		n.backgroundLeft = Scenes.Blank("notification_left");
		n.backgroundRight = Scenes.Blank("notification_right");

		GameObject text = Scenes.Make("TextGenerator", "TextGenerator");
		TextGenerator generator = text.AddComponent<TextGenerator>();
		generator.textRenderLayer = Physical.GetLayer("TransparentFX");
		generator.font = new Font("hud_font");
		generator.offsets = new[] { new Vector2(1, -1), new Vector2(-1, 1) };
	}
}
