using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fighting part of the level: fists and a revolver on each hero (with the clips whose events
/// make the fists lethal), aiming and targeting, healing, an enemy body in front of Holmes,
/// ammunition and medkit pickups, a deathbox, a respawn point, and the notifications.
/// </summary>
public static partial class Level
{
	/// <summary>The enemy body that stands in front of Holmes at the start.</summary>
	public static GameObject enemy;

	static void Combat(GameObject level, bool london)
	{
		if (holmes == null || watson == null)
			return;
		CombatHero(holmes);
		CombatHero(watson);

		enemy = EnemyBody("Enemy", new Vector3(0.5f, 0, 6));
		enemy.transform.parent = level.transform;

		Pickup<AmmoPickup>("AmmoPickup", new Vector3(-4, 0, 0), level).extraClips = 1;
		Pickup<HealthPickup>("HealthPickup", new Vector3(4, 0, 0), level);

		// Behind the heroes: the water (a deathbox) across the way, ending short of the hedge to the
		// west so that walkers' ways round the hedge stay dry, and before it on the left a
		// checkpoint that moves the heroes' respawn to the two spots beside it.
		CombatTrigger("Deathbox", new Vector3(-1.5f, 0, -10), new Vector3(6, 2, 2), level).AddComponent<Deathbox>();
		GameObject respawn = CombatTrigger("RespawnPoint", new Vector3(-4, 0, -5), new Vector3(2, 2, 2), level);
		RespawnPointTrigger point = respawn.AddComponent<RespawnPointTrigger>();
		point.playerPos = new List<Transform> {
			CombatChild(level, "Respawn Spot 1", new Vector3(-4, 0, -3)), CombatChild(level, "Respawn Spot 2", new Vector3(-2, 0, -3))
		};
		TriggerEventOnTrigger onRespawn = respawn.AddComponent<TriggerEventOnTrigger>();
		onRespawn.triggerEvent = point;
		onRespawn.action = TriggerAction.activate;

		GameObject notes = new GameObject("CombatNotifications");
		notes.transform.parent = level.transform;
		RespawnNotification respawned = notes.AddComponent<RespawnNotification>();
		respawned.startAfterEvent = EventHandler.EventType.PLAYER_RESPAWN;
		respawned.message = "respawn_penalty";
		respawned.activeTime = 3;
		NotificationTimer died = notes.AddComponent<NotificationTimer>();
		died.startAfterEvent = EventHandler.EventType.PLAYER_DEATH;
		died.messages = new[] { "death_hint" };
		GameObject hint = CombatTrigger("PickupHint", new Vector3(4, 0, 4), new Vector3(2, 2, 2), level);
		NotifiationTrigger trigger = hint.AddComponent<NotifiationTrigger>();
		trigger.messages = new[] { "pickup_hint" };
	}

	/// <summary>Fists (Weapon1) and a revolver (Weapon2), their clips, targeting, zoom, damage modifier and healing.</summary>
	static void CombatHero(GameObject hero)
	{
		LimbLookup limbs = hero.GetComponent<LimbLookup>();
		Animation anim = hero.GetComponent<Animation>();
		WeaponControl control = hero.GetComponent<WeaponControl>() ?? hero.AddComponent<WeaponControl>();
		if (control.weapons.Count > 0)
			return;

		// Punches: each clip makes one fist lethal for its middle part, through PlayerAnimationEvents.
		CombatClip(anim, "punch_right", 0.5f, WrapMode.Once, ("ForwardToWeapon", "SetLethalRight", 0.1f), ("ForwardToWeapon", "SetUnlethalRight", 0.3f));
		CombatClip(anim, "punch_left", 0.5f, WrapMode.Once, ("ForwardToWeapon", "SetLethalLeft", 0.1f), ("ForwardToWeapon", "SetUnlethalLeft", 0.3f));
		CombatClip(anim, "uppercut", 0.6f, WrapMode.Once, ("ForwardToWeapon", "SmallStepForward", 0.05f), ("ForwardToWeapon", "SetLethalRight", 0.15f), ("ForwardToWeapon", "SetUnlethalRight", 0.35f));
		CombatClip(anim, "fists_up", 0.3f, WrapMode.Once);
		CombatClip(anim, "fists_down", 0.3f, WrapMode.Once);
		CombatClip(anim, "gun_up", 0.3f, WrapMode.Once);
		CombatClip(anim, "gun_down", 0.3f, WrapMode.Once);
		CombatClip(anim, "fire_gun", 0.2f, WrapMode.Once);
		// Layers above the walk cycle, so that its crossfades do not stop the clips that WeaponControl
		// and the hit reactions wait out: attacks, then weapon moves, then hits.
		foreach (var layer in new[] {
			("punch_right", 1), ("punch_left", 1), ("uppercut", 1), ("fire_gun", 1),
			("drawWeapon", 2), ("holsterWeapon", 2), ("fists_up", 2), ("fists_down", 2), ("gun_up", 2), ("gun_down", 2),
			("hit1", 3), ("hit2", 3), ("block_hit", 3), ("get_shot", 3) })
			if (anim[layer.Item1] != null)
				anim[layer.Item1].layer = layer.Item2;
		PlayerAnimationEvents events = hero.AddComponent<PlayerAnimationEvents>();
		events.forwardTo = hero;
		events.hitPrefab = CombatPrefab("Punch Hit");

		GameObject fistsGo = new GameObject("Fists");
		fistsGo.transform.parent = hero.transform;
		fistsGo.transform.localPosition = new Vector3(0, 1.3f, 0);
		fistsGo.transform.localRotation = Quaternion.identity;
		Weapon_Fists fists = fistsGo.AddComponent<Weapon_Fists>();
		fists.identifier = "weapon_fists";
		fists.selectionKey = 1;
		fists.type = HUD.Weapon.Fists;
		fists.weaponType = WeaponType.melee;
		fists.damage = 10;
		fists.useAmmunition = false;
		fists.weaponHasZoom = false;
		fists.range = 2;
		fists.raisedAnimationMode = CharacterAnimationSets.AnimationMode.fistsRaised;
		fists.loweredAnimationMode = CharacterAnimationSets.AnimationMode.fistsLowered;
		fists.drawAnimation = "drawWeapon";
		fists.holsterAnimation = "holsterWeapon";
		fists.raisedAnimation = "fists_up";
		fists.loweredAnimation = "fists_down";
		fists.attackAnimations = new[] { "punch_right", "punch_left", "uppercut" };
		fists.alignedBones = new AlignBoneWithWorldVector[0];
		fists.boneFollower = fistsGo.AddComponent<FollowBone>();
		fists.boneFollower.boneName = "Spine";
		fists.meleeTargeting = fistsGo.AddComponent<PlayerMeleeTargeting>();
		fistsGo.AddComponent<NoiseSource>().noiseRange = 10;
		fists.fistRight = CombatFist(limbs.GetLimb("HandR"), fists);
		fists.fistLeft = CombatFist(limbs.GetLimb("HandL"), fists);

		GameObject gunGo = new GameObject("Revolver");
		gunGo.transform.parent = limbs.GetLimb("WeaponBone") ?? hero.transform;
		gunGo.transform.localPosition = Vector3.zero;
		gunGo.transform.localRotation = Quaternion.identity;
		Weapon_Firearm gun = gunGo.AddComponent<Weapon_Firearm>();
		gun.identifier = "weapon_revolver";
		gun.selectionKey = 2;
		gun.type = HUD.Weapon.Firearm;
		gun.weaponType = WeaponType.firearm;
		gun.damage = 10;
		gun.range = 50;
		gun._ammunition = 12;
		gun.clipSize = 6;
		gun.rateOfFire = 3;
		gun.crosshair = Scenes.Blank("crosshair");
		gun.weaponLookMode = WeaponLookMode.strafe;
		gun.raisedAnimationMode = CharacterAnimationSets.AnimationMode.weaponRaised;
		gun.loweredAnimationMode = CharacterAnimationSets.AnimationMode.weaponLowered;
		gun.drawAnimation = "drawWeapon";
		gun.holsterAnimation = "holsterWeapon";
		gun.raisedAnimation = "gun_up";
		gun.loweredAnimation = "gun_down";
		gun.attackAnimations = new[] { "fire_gun" };
		// Raised, the revolver turns its bone (whose forward is the barrel's) to the aim; the torso
		// reads from it where the arm points.
		AlignBoneWithWorldVector aim = gunGo.AddComponent<AlignBoneWithWorldVector>();
		aim.affectedBone = "WeaponBone";
		aim.boneFacing = Vector3.forward;
		gun.alignedBones = new[] { aim };
		hero.GetComponent<TorsoControl>().weaponBone = aim;
		gun.boneFollower = gunGo.AddComponent<FollowBone>();
		gun.boneFollower.boneName = "WeaponBone";
		gun.fireSounds = new[] { "player_weapon_pistol_fire_1" };
		MeshRenderer graphic = gunGo.AddComponent<MeshRenderer>();
		graphic.enabled = false;
		gun.graphic = graphic;
		gun.muzzle = CombatChild(gunGo, "Muzzle", new Vector3(0, 0, 0.3f));
		GameObject flash = gun.muzzle.gameObject;
		gun.muzzleFlash = flash.AddComponent<MeshRenderer>();
		gun.muzzleFlash.enabled = false;
		CombatChild(flash, "Flash Light", Vector3.zero).gameObject.AddComponent<Light>().enabled = false;
		gun.shotQuad = CombatPrefab("Shot Trail");
		gun.shotQuad.AddComponent<LineRenderer>();
		gun.shotQuad.AddComponent<MachineGunTrail>();
		gun.fireParticles = CombatPrefab("Fire Particles");
		gun.bulletImpact = CombatPrefab("Bullet Impact");
		gun.hitEnemyImpact = CombatPrefab("Blood Impact");
		gunGo.AddComponent<NoiseSource>();

		control.weapons.Add(fists);
		control.weapons.Add(gun);

		// The player aims through the camera, the companion through its own targeting.
		hero.AddComponent<PlayerTargeting>();
		if (hero.GetComponent<AITargeting>() == null)
			hero.AddComponent<AITargeting>();
		hero.AddComponent<ZoomMode>();
		CharacterDamageModifier modifier = hero.AddComponent<CharacterDamageModifier>();
		modifier.modifier_firearm = 0.5f;
		Heal heal = hero.AddComponent<Heal>();
		heal.healingEffect = CombatChild(hero, "Healing Effect", new Vector3(0, 1, 0)).gameObject.AddComponent<ParticleEmitter>();
		heal.healingEffect.emit = false;
	}

	/// <summary>
	/// An enemy body made of the game's parts: status and voice, collider, AIObject with its eyes, ears,
	/// communicator, navigation and movement, the asleep, idle, dead and disabled states and melee
	/// combat (which takes the hit reactions) with fists. It has no hostile movement of its own, so it stands.
	/// </summary>
	public static GameObject EnemyBody(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.layer = LayerMask.NameToLayer("Enemy");
		go.transform.position = position;
		go.transform.rotation = Quaternion.LookRotation(Vector3.back);

		CapsuleCollider body = go.AddComponent<CapsuleCollider>();
		body.center = new Vector3(0, 1, 0);
		body.radius = 0.4f;
		body.height = 2f;
		go.AddComponent<MeshRenderer>();
		HitFlashOn(go);

		Animation anim = go.AddComponent<Animation>();
		CombatClip(anim, "stand", 2f, WrapMode.Loop);
		CombatClip(anim, "run", 0.7f, WrapMode.Loop);
		CombatClip(anim, "walk", 1f, WrapMode.Loop);
		CombatClip(anim, "gethit1", 0.4f, WrapMode.Once);
		CombatClip(anim, "gethit2", 0.4f, WrapMode.Once);
		CombatClip(anim, "gethit1_moving", 0.4f, WrapMode.Once);
		CombatClip(anim, "attack 1", 0.8f, WrapMode.Once, ("SetLethalRightFist", null, 0.3f), ("SetUnlethalRightFist", null, 0.5f));
		CombatClip(anim, "attack 2", 0.8f, WrapMode.Once, ("SetLethalLeftFist", null, 0.3f), ("SetUnlethalLeftFist", null, 0.5f));
		CombatClip(anim, "fall", 1f, WrapMode.ClampForever);
		CombatClip(anim, "death", 1f, WrapMode.ClampForever);
		go.AddComponent<AnimationProperties>();

		CharacterStatus status = go.AddComponent<CharacterStatus>();
		status.characterType = CharacterStatus.CharacterType.EnemyMelee;
		status.character = HUD.Character.Unknown;
		status.interactorType = InteractorType.enemy;
		status.maxHealth = 30;
		status._health = 30;
		go.AddComponent<CharacterDamageModifier>();
		EnemyVoice(go);

		AIObject ai = go.AddComponent<AIObject>();
		ai.state = AIState.asleep;
		ai.sleepRange = 40;
		go.AddComponent<AIAsleep>();
		go.AddComponent<AIIdle>();
		go.AddComponent<AIDead>().timeBeforeFade = 2;
		go.AddComponent<AIDisabled>();
		AICommunicator comm = go.AddComponent<AICommunicator>();
		comm.eyes = go.AddComponent<AIEyes>();
		comm.ears = go.AddComponent<AIEars>();
		AINavigation nav = go.AddComponent<AINavigation>();
		nav.surfaceLayers = Physical.GetLayer("Surface");
		go.AddComponent<AIMovement>();
		go.AddComponent<AIMeleeCombat>();
		// Its fists (harmless until an attack clip's events make them lethal) also take the
		// SetUnlethal that melee combat broadcasts when the body is hit.
		AIMeleeWeapon weapon = go.AddComponent<AIMeleeWeapon>();
		weapon.weaponType = WeaponType.melee;
		weapon.rightFist = CombatFist(CombatChild(go, "HandR", new Vector3(0.4f, 1.3f, 0.2f)), weapon);
		weapon.leftFist = CombatFist(CombatChild(go, "HandL", new Vector3(-0.4f, 1.3f, 0.2f)), weapon);

		EnemyStatusBar bar = go.AddComponent<EnemyStatusBar>();
		bar.backImage = Scenes.Blank("enemy_bar_back");
		bar.frontImageHealth = Scenes.Blank("enemy_bar_health");
		return go;
	}

	/// <summary>
	/// An enemy's voice, which calls out the battle chatter's alerts, and the death cries that it
	/// plays when AIDead broadcasts PlayDeathSound.
	/// </summary>
	public static void EnemyVoice(GameObject go)
	{
		go.AddComponent<CharacterVoice>();
		CharacterSounds sounds = go.AddComponent<CharacterSounds>();
		sounds.deathSounds = new CharacterSoundCollection();
		sounds.deathSounds.soundClips.AddRange(Ids("enemy_death", 2));
	}

	/// <summary>A trigger box on the Trigger layer, standing on the ground at pos.</summary>
	static GameObject CombatTrigger(string name, Vector3 pos, Vector3 size, GameObject level)
	{
		GameObject go = new GameObject(name);
		go.layer = LayerMask.NameToLayer("Trigger");
		go.transform.parent = level.transform;
		go.transform.position = pos + Vector3.up * size.y / 2;
		go.transform.localScale = size;
		go.AddComponent<BoxCollider>().isTrigger = true;
		return go;
	}

	/// <summary>A pickup the player-controlled hero takes by walking in (its trigger deactivates it).</summary>
	static T Pickup<T>(string name, Vector3 pos, GameObject level) where T : TriggeredEvent
	{
		GameObject go = CombatTrigger(name, pos, new Vector3(1, 1, 1), level);
		go.AddComponent<MeshRenderer>();
		T pickup = go.AddComponent<T>();
		GameObject outline = CombatChild(go, "Outline", Vector3.zero).gameObject;
		outline.AddComponent<MeshRenderer>();
		Material fade = new Material(Shader.Find("Transparent/Diffuse"));
		if (pickup is AmmoPickup ammo) { ammo.outline = outline; ammo.fadeMaterial = fade; }
		if (pickup is HealthPickup health) { health.outline = outline; health.fadeMaterial = fade; }
		TriggerEventOnTrigger trigger = go.AddComponent<TriggerEventOnTrigger>();
		trigger.triggerEvent = pickup;
		trigger.action = TriggerAction.deactivate;
		trigger.canBeTriggeredBy = PlayerControlMode.player;
		return pickup;
	}

	/// <summary>A fist: a small lethal-when-punching trigger sphere a little in front of the hand.</summary>
	static CombatCollider CombatFist(Transform hand, Weapon weapon)
	{
		GameObject go = CombatChild(hand.gameObject, "Fist", new Vector3(0, 0, 0.5f)).gameObject;
		go.layer = LayerMask.NameToLayer(weapon is AIMeleeWeapon ? "EnemyWeapon" : "PlayerWeapon");
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = 0.35f;
		sphere.isTrigger = true;
		go.AddComponent<Rigidbody>().isKinematic = true;
		CombatCollider fist = go.AddComponent<CombatCollider>();
		fist.weapon = weapon;
		return fist;
	}

	/// <summary>The white flash a body shows over its own look when it is hit.</summary>
	public static void HitFlashOn(GameObject body)
	{
		Material flash = new Material(Shader.Find("Unlit/Transparent"));
		flash.name = "hit flash";
		flash.color = Color.white;
		body.AddComponent<HitFlash>().flashMaterial = flash;
	}

	static Transform CombatChild(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		go.transform.localRotation = Quaternion.identity;
		return go.transform;
	}

	/// <summary>An effect prefab (inactive until instantiated).</summary>
	static GameObject CombatPrefab(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<ParticleEmitter>();
		Host.MakePrefab(go);
		return go;
	}

	/// <summary>Adds a clip with its wrap mode and animation events: function, string parameter, time.</summary>
	static AnimationClip CombatClip(Animation anim, string name, float length, WrapMode wrap, params (string function, string parameter, float time)[] events)
	{
		AnimationClip clip = new AnimationClip(name, length);
		clip.wrapMode = wrap;
		foreach (var e in events)
			clip.AddEvent(new AnimationEvent { functionName = e.function, stringParameter = e.parameter ?? "", time = e.time, messageOptions = SendMessageOptions.DontRequireReceiver });
		anim.AddClip(clip, name);
		return clip;
	}
}
