using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's extras: a ladder and a jump point, the Holmes-vision enemy, the cannon barrage,
/// a level-of-detail object, a vegetation area, a billboard and the sounds (footsteps by surface,
/// voices, battle chatter).
/// </summary>
public static partial class Level
{
	/// <summary>The enemy open to Holmes vision.</summary>
	public static GameObject suspect;

	static void Extras(GameObject level, bool london)
	{
		GameObject extras = new GameObject("Extras");
		extras.transform.parent = level.transform;
		Transform root = extras.transform;

		ExtrasClips();
		ExtrasFootsteps();
		ExtrasLadder(root);
		ExtrasJump(root);
		ExtrasHolmesVision(root);
		ExtrasCannon(root);
		ExtrasLOD(root);
		ExtrasVegetation(root);
		ExtrasBillboard(root);
		ExtrasVoices(root, london);
	}

	static string[] Ids(string prefix, int count)
	{
		string[] ids = new string[count];
		for (int i = 0; i < count; i++)
			ids[i] = prefix + (i + 1);
		return ids;
	}

	/// <summary>Footstep sounds by the surface underfoot (stone, grass, the wooden platform) and the heroes' jump voices.</summary>
	static void ExtrasFootsteps()
	{
		foreach (GameObject hero in new[] { holmes, watson })
		{
			PlayerGetSurfaceTag surface = hero.AddComponent<PlayerGetSurfaceTag>();
			surface.surfaceTags = new[] { "Stone", "Grass", "Wood" };
			surface.defaultSurfaceTag = "Stone";
			FootSteps steps = hero.AddComponent<FootSteps>();
			foreach (string tag in surface.surfaceTags)
			{
				SoundSet set = new SoundSet();
				set.surfaceTag = tag;
				set.soundIDs = new List<string>(Ids("footstep_" + tag.ToLower(), 2));
				steps.soundSets.Add(set);
			}
			// A step at each footfall of the walk and run loops.
			Animation anim = hero.GetComponent<Animation>();
			foreach (string clip in new[] { "walk", "walk_gun", "walk_back", "run", "run_gun", "run_back" })
			{
				AnimationState state = anim[clip];
				if (state == null)
					continue;
				foreach (float at in new[] { 0.25f, 0.75f })
					state.clip.AddEvent(new AnimationEvent { time = at * state.length, functionName = "PlayFootstep" });
			}

			NewCharacterSounds voice = hero.AddComponent<NewCharacterSounds>();
			voice.leftFoot = hero;
			voice.rightFoot = hero;
			voice.footstepSoundClips = Ids("footstep_stone", 2);
			voice.jumpSounds = Ids(hero == holmes ? "holmes_jump" : "watson_jump", 2);
			voice.hurtSounds = new string[0];
			voice.fallOverSounds = new string[0];
			voice.attackSounds = new string[0];
			voice.smirkSounds = new string[0];
			voice.voicePitch = hero == holmes ? 1f : 0.9f;
			AnimationState prepare = anim["jump_prepare"];
			if (prepare != null)
				prepare.clip.AddEvent(new AnimationEvent { time = 0.1f * prepare.length, functionName = "PlayJumpSound", messageOptions = SendMessageOptions.DontRequireReceiver });
		}
	}

	/// <summary>
	/// The enemies' voices: battle chatter (tag EnemyBattleChatter) that an enemy with a voice calls
	/// out on seeing a hero, the suspect's voice pitch, and the level's ambience.
	/// </summary>
	static void ExtrasVoices(Transform root, bool london)
	{
		GameObject go = Scenes.Make("EnemyBattleChatter", "EnemyBattleChatter");
		go.transform.parent = root;
		EnemyBattleChatter chatter = go.AddComponent<EnemyBattleChatter>();
		chatter.alertSounds.soundClips.AddRange(Ids("enemy_alert", 2));
		chatter.attackSounds.soundClips.AddRange(Ids("enemy_attack", 1));
		chatter.alertSounds.coolDown = 2f;

		suspect.GetComponent<CharacterVoice>().randomPitch = true;

		GameObject ambience = Part(london ? "Church bells" : "Birds", root, new Vector3(0f, 10f, 24f));
		ambience.AddComponent<PlayOnAwake>().soundClip = london ? "ambience_bells" : "ambience_birds";
	}

	/// <summary>A HUD icon on a layout element, unseen until shown.</summary>
	static HUDIcon ExtrasIcon(string name, Transform parent, string element)
	{
		HUDIcon icon = Part(name, parent, Vector3.zero).AddComponent<HUDIcon>();
		icon.rectangleSettings.useElement2D = true;
		icon.rectangleSettings.element2DName = element;
		icon.alpha = 0f;
		return icon;
	}

	/// <summary>
	/// North-east of the start, facing it: an enemy open to Holmes vision (its AI renames it).
	/// Holmes walking up to it with his fists up starts the finisher; the QTE prompt (tag QTE)
	/// shows one of Q, E, R over it.
	/// </summary>
	static void ExtrasHolmesVision(Transform root)
	{
		Animation anim = holmes.GetComponent<Animation>();
		AnimationClip finisher = new AnimationClip("HolmesVision", 3f);
		finisher.wrapMode = WrapMode.ClampForever;
		anim.AddClip(finisher, finisher.name);
		// Above the movement clips, whose crossfades on layer 0 would fade it out mid-finisher.
		anim[finisher.name].layer = 1;
		HolmesVision vision = holmes.AddComponent<HolmesVision>();
		vision.qteTimes = new List<float> { 0.2f, 0.45f, 0.7f };

		// The finisher darkens the picture with these effects on the main camera.
		GameObject cam = GameObject.FindWithTag("MainCamera");
		if (cam.GetComponent<MappedVignetting>() == null)
			cam.AddComponent<MappedVignetting>().enabled = false;
		if (cam.GetComponent<ColorCorrectionEffect>() == null)
			cam.AddComponent<ColorCorrectionEffect>().enabled = false;

		GameObject prompt = Scenes.Make("QTE", "QTE");
		prompt.transform.parent = root;
		QTE qte = prompt.AddComponent<QTE>();
		qte.qteKeys = new List<KeyCode> { KeyCode.Q, KeyCode.E, KeyCode.R };
		qte.letter = ExtrasIcon("QTE letter", prompt.transform, "QTE");
		qte.progress = ExtrasIcon("QTE progress", prompt.transform, "QTE");
		qte.progress.texture = Scenes.Blank("qte_progress");
		qte.progress.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("QTE/Progress"));

		Vector3 at = new Vector3(16f, 0f, 8f);
		GameObject enemy = EnemyBody("Suspect", at);
		suspect = enemy;
		enemy.transform.parent = root;
		enemy.transform.rotation = Quaternion.LookRotation(new Vector3(-1f, 0f, -1f));
		AnimationClip take = new AnimationClip("Take 001", 3f);
		take.wrapMode = WrapMode.ClampForever;
		enemy.GetComponent<Animation>().AddClip(take, take.name);
		// Hostile (as a failed finisher leaves it) it fights where it stands.
		AIHostileMeleeMovement hostile = enemy.AddComponent<AIHostileMeleeMovement>();
		hostile.meleeRange = 1.5f;
		hostile.movementEnabled = false;
		HolmesVisionEnemy hve = enemy.AddComponent<HolmesVisionEnemy>();
		hve.useHolmesVision = true;
		hve.bones = new List<Transform> {
			Part("Head", enemy.transform, at + new Vector3(0f, 1.7f, 0f)).transform,
			Part("Chest", enemy.transform, at + new Vector3(0f, 1.3f, 0f)).transform,
		};
	}

	/// <summary>The ladder's climb loop on both heroes.</summary>
	static void ExtrasClips()
	{
		foreach (GameObject hero in new[] { holmes, watson })
		{
			Animation anim = hero.GetComponent<Animation>();
			AnimationClip climb = new AnimationClip("Climbing", 1f);
			climb.wrapMode = WrapMode.Loop;
			anim.AddClip(climb, climb.name);
			// Above the movement clips, whose crossfades on layer 0 would fade it out mid-climb.
			anim[climb.name].layer = 1;
		}
	}

	/// <summary>A box collider on a layer, its size given as the collider's size.</summary>
	static BoxCollider Block(string name, Transform parent, Vector3 position, Vector3 size, string layer, bool trigger)
	{
		GameObject go = Part(name, parent, position);
		go.layer = LayerMask.NameToLayer(layer);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// West of the start: a wooden platform 4 high against the west wall with a ladder on its east
	/// face (the climber faces west). A trigger at the foot and one at the top hand the hero to it.
	/// </summary>
	static void ExtrasLadder(Transform root)
	{
		BoxCollider platform = Block("LadderPlatform", root, new Vector3(-20f, 2f, 0f), new Vector3(8f, 4f, 6f), "Surface", false);
		platform.gameObject.tag = "Wood";
		platform.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));

		GameObject go = Part("Ladder", root, new Vector3(-15.6f, 0f, 0f));
		go.transform.rotation = Quaternion.LookRotation(Vector3.left);
		Transform t = go.transform;
		Ladder ladder = go.AddComponent<Ladder>();
		ladder.bottomClimbPoint = Part("BottomClimbPoint", t, new Vector3(-15.6f, 0f, 0f)).transform;
		ladder.topClimbPoint = Part("TopClimbPoint", t, new Vector3(-15.6f, 4f, 0f)).transform;
		// The exit points lie clear of the triggers, so that a hero who steps off is not handed the ladder again.
		ladder.bottomExitPoint = Part("BottomExitPoint", t, new Vector3(-13.5f, 0f, 0f)).transform;
		ladder.topExitPoint = Part("TopExitPoint", t, new Vector3(-18.5f, 4f, 0f)).transform;
		// Rails either side that keep others off the ladder while it is in use.
		ladder.bottomCollider = Block("BottomRail", t, new Vector3(-15.6f, 1f, 1f), new Vector3(0.2f, 2f, 0.2f), "Default", false);
		ladder.topCollider = Block("TopRail", t, new Vector3(-15.6f, 3f, -1f), new Vector3(0.2f, 2f, 0.2f), "Default", false);
		Block("BottomTrigger", t, new Vector3(-15.2f, 1f, 0f), new Vector3(1.6f, 2f, 1.6f), "Trigger", true).gameObject.AddComponent<LadderTrigger>();
		Block("TopTrigger", t, new Vector3(-16.5f, 5f, 0f), new Vector3(1f, 2f, 1.6f), "Trigger", true).gameObject.AddComponent<LadderTrigger>();
	}

	/// <summary>A jump point on the way west: an AI-controlled hero crossing it leaps 4 units on.</summary>
	static void ExtrasJump(Transform root)
	{
		BoxCollider box = Block("JumpPoint", root, new Vector3(-8f, 1f, 0f), new Vector3(1f, 2f, 6f), "Trigger", true);
		JumpTrigger jump = box.gameObject.AddComponent<JumpTrigger>();
		jump.surfaceLayers = Physical.GetLayer("Surface");
		jump.destinationPoint = Part("JumpDestination", box.transform, new Vector3(-12f, 0f, 0f)).transform;
		jump.jumpHeight = 1.5f;
	}

	/// <summary>A new object under parent at a world position.</summary>
	static GameObject Part(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	/// <summary>A part with a renderer whose material has a _Color, as a mesh in the scene would.</summary>
	static Renderer Shown(string name, Transform parent, Vector3 position)
	{
		GameObject go = Part(name, parent, position);
		Renderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material(Shader.Find("Diffuse"));
		return r;
	}

	/// <summary>A prefab (kept inactive) with a renderer.</summary>
	static GameObject ExtrasPrefab(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		Host.MakePrefab(go);
		return go;
	}

	/// <summary>
	/// The cannon barrage: a cannon in the north-east corner, started by a trigger east of the
	/// start. Its balls fall at the heroes, explode, hurt whoever is within 3 units, shake the
	/// camera and leave scorch marks (at most 7).
	/// </summary>
	static void ExtrasCannon(Transform root)
	{
		GameObject cam = GameObject.FindWithTag("MainCamera");
		if (cam.GetComponent<MotionBlur>() == null)
			cam.AddComponent<MotionBlur>().enabled = false;

		// The ball: a root that the shell destroys when it is done, with the shell and its shadow.
		GameObject ball = new GameObject("CannonBall");
		Host.MakePrefab(ball);
		GameObject shell = Part("Shell", ball.transform, Vector3.zero);
		shell.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		GameObject shadow = Part("Shadow", ball.transform, Vector3.zero);
		shadow.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Multiply"));
		CannonBall cb = shell.AddComponent<CannonBall>();
		cb.effect = ExtrasPrefab("CannonExplosion");
		cb.effect.AddComponent<ParticleEmitter>();
		cb.decal = ExtrasPrefab("CannonScorch");
		cb.shadow = shadow.transform;
		cb.useLayers = Physical.GetLayer("Surface");
		cb.targetLayers = Physical.GetLayer("Player") | Physical.GetLayer("Enemy");
		cb.dropTime = 1f;
		cb.shadowDropTime = 1f;
		CannonWeapon weapon = shell.AddComponent<CannonWeapon>();
		weapon.weaponType = WeaponType.explosion;
		weapon.damage = 20f;

		GameObject go = Part("Cannon", root, new Vector3(22f, 2f, 22f));
		ShootCannon cannon = go.AddComponent<ShootCannon>();
		cannon.useLayers = Physical.GetLayer("Surface");
		cannon.cannonBalls = ball;
		cannon.smoke = Part("Smoke", go.transform, go.transform.position).AddComponent<ParticleEmitter>();
		cannon.smoke.emit = false;
		cannon.flare = Shown("Flare", go.transform, go.transform.position);
		cannon.flare.enabled = false;
		cannon.barrelLight = Part("BarrelLight", go.transform, go.transform.position).AddComponent<Light>();
		cannon.barrelLight.enabled = false;
		// Aimed at the heroes themselves (after the start-up, which aims 10 units short), give or take a unit.
		cannon.aimShortValue = 0f;
		cannon.randomOffsetX = 2f;
		cannon.randomOffsetZ = 2f;
		cannon.fireTime = 1f;

		BoxCollider area = Block("CannonTrigger", root, new Vector3(12f, 1f, 0f), new Vector3(4f, 2f, 4f), "Trigger", true);
		CannonTrigger trigger = area.gameObject.AddComponent<CannonTrigger>();
		trigger.linkedCannon = go;
		TriggerEventOnTrigger on = area.gameObject.AddComponent<TriggerEventOnTrigger>();
		on.triggerEvent = trigger;
		on.action = TriggerAction.activate;
		on.triggerOnce = true;

		// The Forest's cannon intro fires a cannon of its own far beyond the north wall, for show:
		// its balls fall the default aimShortValue (55) short of the heroes, on the field out there.
		if (cannonIntroPhase != null)
		{
			Box("Far field", new Vector3(0f, -0.5f, 56f), new Vector3(40f, 1f, 54f), "Surface").transform.parent = root;
			GameObject intro = Part("Intro cannon", root, new Vector3(0f, 2f, 120f));
			ShootCannon far = intro.AddComponent<ShootCannon>();
			far.useLayers = cannon.useLayers;
			far.cannonBalls = ball;
			far.smoke = Part("Smoke", intro.transform, intro.transform.position).AddComponent<ParticleEmitter>();
			far.smoke.emit = false;
			far.fireTime = 1f;
			cannonIntroPhase.linkedCannons.Add(intro);
		}
	}

	/// <summary>A statue with a high and a low detail mesh, swapped at 12 units from the camera.</summary>
	static void ExtrasLOD(Transform root)
	{
		GameObject statue = Part("LODStatue", root, new Vector3(4f, 0f, -4f));
		GameObject hi = Part("HighDetail", statue.transform, statue.transform.position);
		Shown("HighMesh", hi.transform, statue.transform.position);
		GameObject lo = Part("LowDetail", statue.transform, statue.transform.position);
		Shown("LowMesh", lo.transform, statue.transform.position);
		LODSwapper swapper = statue.AddComponent<LODSwapper>();
		swapper.distance = 12f;
		swapper.hiRoot = hi;
		swapper.loRoot = lo;
	}

	/// <summary>
	/// A park on the way west from the start: a trigger area with plants tagged Vegetation. While a
	/// hero is inside, the plants near the camera show and the far ones fade out; leaving the park
	/// fades them all out.
	/// </summary>
	static void ExtrasVegetation(Transform root)
	{
		Vector3 centre = new Vector3(-4f, 0f, 0f);
		BoxCollider area = Block("VegetationArea", root, centre + Vector3.up * 1.5f, new Vector3(6f, 4f, 6f), "Trigger", true);
		VegetationCuller culler = area.gameObject.AddComponent<VegetationCuller>();
		culler.cullDistance = 5f;
		culler.cullInterval = 0.5f;
		Vector3[] spots = { new Vector3(-2f, 0f, -2f), new Vector3(2f, 0f, -2f), new Vector3(-2f, 0f, 2f), new Vector3(2f, 0f, 2f) };
		for (int i = 0; i < spots.Length; i++)
		{
			Renderer plant = Shown("Plant" + (i + 1), area.transform, centre + spots[i]);
			plant.gameObject.tag = "Vegetation";
			plant.gameObject.AddComponent<Vegetation>().cullDistance = 5f;
		}
	}

	/// <summary>
	/// A lantern's glow ahead of the start: a flat sprite (its face is its up side) standing on its
	/// forward axis, which keeps turning its face to the camera.
	/// </summary>
	static void ExtrasBillboard(Transform root)
	{
		Renderer glow = Shown("Lantern glow", root, new Vector3(-3f, 2.5f, 5f));
		glow.transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.back);
		glow.gameObject.AddComponent<KeepCameraAligned>();
	}
}
