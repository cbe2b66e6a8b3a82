using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The enemies of the level: one prefab of each kind (melee, gunner, sniper, turret) made of the
/// game's AI components, placed ahead of the heroes with patrol spots, an obstacle with cover spots,
/// a blocked area that a trigger opens, and a flock; plus the systems they report to (hearing,
/// radio, flocks).
/// </summary>
public static partial class Level
{
	/// <summary>The enemy prefabs, one a kind (inactive; Instantiate gives a live enemy).</summary>
	public static GameObject meleeEnemy, gunnerEnemy, sniperEnemy, turretEnemy;

	/// <summary>The enemies placed in the level, by the names given in the scene (the game renames them on waking).</summary>
	public static readonly Dictionary<string, GameObject> enemyByName = new Dictionary<string, GameObject>();

	/// <summary>The obstacle between the heroes and the first enemies, and the blocked area's parts.</summary>
	public static GameObject obstacle;
	public static BlockNavigationArea blockedArea;

	static void Enemies(GameObject level, bool london)
	{
		enemyByName.Clear();
		GameObject root = Scenes.Make("Enemies");
		root.transform.parent = level.transform;

		// The systems the enemies report to (sight and range are the heroes' part).
		if (Object.FindObjectOfType(typeof(AuditorySystem)) == null)
			Scenes.Make("AuditorySystem").AddComponent<AuditorySystem>();
		if (Object.FindObjectOfType(typeof(CommunicationSystem)) == null)
			Scenes.Make("CommunicationSystem").AddComponent<CommunicationSystem>();
		if (GameObject.FindWithTag("FlockManager") == null)
			Scenes.Make("FlockManager", "FlockManager").AddComponent<FlockManager>();

		GameObject prefabs = Scenes.Make("EnemyPrefabs");
		prefabs.transform.parent = root.transform;
		meleeEnemy = LevelEnemies.MeleePrefab(prefabs.transform);
		gunnerEnemy = LevelEnemies.GunnerPrefab(prefabs.transform);
		sniperEnemy = LevelEnemies.SniperPrefab(prefabs.transform);
		turretEnemy = LevelEnemies.TurretPrefab(prefabs.transform);

		// The enemies stand on the walk mesh; without one there is nowhere to put them.
		if (Object.FindObjectOfType(typeof(NavigationMesh)) == null)
			return;
		LevelEnemies.Place(root.transform);
	}
}

/// <summary>The enemies' parts: the prefab of each kind and where they stand.</summary>
public static class LevelEnemies
{
	static GameObject Make(string name, string tag = null)
	{
		return Scenes.Make(name, tag);
	}

	/// <summary>
	/// The south-east of the square, where the heroes (who start at the centre, facing north) go to
	/// meet them: a squad (two melee fighters and a gunner, in one flock) behind a crate with two
	/// cover spots and a firing position, a sniper and a gatling turret further off, and a melee
	/// fighter asleep in the far corner; each sleeps until a hero comes within its sleepRange. The
	/// south strip of the walk mesh is blocked until a hero walks through the gate beside it.
	/// </summary>
	public static void Place(Transform root)
	{
		Level.obstacle = Crate(root, "Crate", new Vector3(10, 0.6f, -8), new Vector3(5, 1.2f, 1.2f));
		CoverSpotAt(Level.obstacle, "Cover West", new Vector3(8.5f, 0, -9.5f));
		CoverSpotAt(Level.obstacle, "Cover East", new Vector3(11.5f, 0, -9.5f));
		// Beside the west cover, at the crate's end: where a sniper steps out of cover to fire.
		GameObject firing = new GameObject("Firing West");
		firing.transform.parent = Level.obstacle.transform;
		firing.transform.position = new Vector3(6.8f, 0, -8.5f);
		firing.AddComponent<CoveredFiringPosition>();

		GameObject squad = new GameObject("Squad");
		squad.transform.parent = root;
		squad.transform.position = new Vector3(11, 0, -15);
		Spawn(Level.meleeEnemy, squad.transform, "Brute", new Vector3(9, 0, -15), 0, 12, true);
		Spawn(Level.meleeEnemy, squad.transform, "Thug", new Vector3(12, 0, -16), 0, 12, false);
		Spawn(Level.gunnerEnemy, squad.transform, "Gunner", new Vector3(15, 0, -17), 0, 12, false);
		squad.AddComponent<FlockCreator>();

		Spawn(Level.sniperEnemy, root, "Sniper", new Vector3(3, 0, -17), 0, 12, false);
		Spawn(Level.turretEnemy, root, "Turret", new Vector3(20, 0, -4), -90, 14, false);
		Spawn(Level.meleeEnemy, root, "Sleeper", new Vector3(-18, 0, -18), 90, 10, false);

		// A hedge west of the sniper, from the middle down to the south strip: cover along which a
		// hero gets into the strip unseen.
		Level.Box("Hedge", new Vector3(-5, 1, -13), new Vector3(0.5f, 2, 14), "Obstacle").transform.parent = root;

		// The brute's beat: from its own spot east along the squad's line, clear of the blocked strip.
		PatrolSpotAt(root, "Patrol Spot", new Vector3(16, 0, -15));

		// The south strip: blocked for every walker until a hero walks into the gate.
		GameObject area = new GameObject("South Strip");
		area.transform.parent = root;
		area.transform.position = new Vector3(0, 0, -22);
		BlockNavMeshPolygon block = area.AddComponent<BlockNavMeshPolygon>();
		Level.blockedArea = area.AddComponent<BlockNavigationArea>();
		Level.blockedArea.blockades = new[] { block };
		Level.blockedArea.invisibleWalls = new TriggerForceField[0];
		GameObject gate = new GameObject("Gate");
		gate.layer = LayerMask.NameToLayer("Trigger");
		gate.transform.parent = root;
		gate.transform.position = new Vector3(16, 1, -12);
		gate.transform.localScale = new Vector3(3, 2, 3);
		gate.AddComponent<BoxCollider>().isTrigger = true;
		TriggerEventOnTrigger opens = gate.AddComponent<TriggerEventOnTrigger>();
		opens.triggerEvent = Level.blockedArea;
		opens.action = TriggerAction.deactivate;
		opens.triggerOnce = true;
	}

	/// <summary>A live enemy from a prefab, facing yaw degrees (0 is north), waking within sleepRange.</summary>
	static GameObject Spawn(GameObject prefab, Transform parent, string name, Vector3 at, float yaw, float sleepRange, bool patrol)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab, at, Quaternion.Euler(0, yaw, 0));
		go.name = name;
		go.transform.parent = parent;
		AIObject ai = go.GetComponent<AIObject>();
		ai.sleepRange = sleepRange;
		// The game renames each enemy as it comes to life (AIObject.Awake); its state switches are
		// logged under that name.
		ai.debugMe = true;
		go.GetComponent<AIIdle>().patrol = patrol;
		Level.enemyByName[name] = go;
		return go;
	}

	static GameObject Crate(Transform parent, string name, Vector3 at, Vector3 size)
	{
		GameObject go = new GameObject(name);
		go.layer = LayerMask.NameToLayer("Obstacle");
		go.transform.parent = parent;
		go.transform.position = at;
		go.transform.localScale = size;
		go.AddComponent<BoxCollider>();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<Obstacle>();
		return go;
	}

	static void CoverSpotAt(GameObject obstacle, string name, Vector3 at)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = obstacle.transform;
		go.transform.position = at;
		go.AddComponent<CoverSpot>();
	}

	static void PatrolSpotAt(Transform parent, string name, Vector3 at)
	{
		GameObject go = Make(name, "PatrolSpot");
		go.transform.parent = parent;
		go.transform.position = at;
		go.AddComponent<PatrolSpot>();
	}

	// The prefabs ----------------------------------------------------------------------------------

	static AnimationClip Clip(string name, float length, WrapMode mode, params AnimationEvent[] events)
	{
		AnimationClip clip = new AnimationClip(name, length);
		clip.wrapMode = mode;
		clip.events = events;
		return clip;
	}

	static AnimationEvent Event(float time, string function)
	{
		AnimationEvent e = new AnimationEvent();
		e.time = time;
		e.functionName = function;
		return e;
	}

	static void AddClips(Animation anim, params AnimationClip[] clips)
	{
		foreach (AnimationClip c in clips)
			anim.AddClip(c, c.name);
	}

	static Transform Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		return go.transform;
	}

	/// <summary>A line-renderer trail the gunners, the sniper and the turret draw their shots with.</summary>
	static GameObject ShotTrail(Transform parent)
	{
		GameObject trail = new GameObject("ShotTrail");
		trail.transform.parent = parent;
		trail.AddComponent<LineRenderer>();
		trail.AddComponent<MachineGunTrail>();
		Host.MakePrefab(trail);
		return trail;
	}

	/// <summary>
	/// What every kind shares: body collider and renderer, animations, health, and the scripts of
	/// the states asleep, idle, dead and disabled, with eyes, ears, radio and navigation.
	/// </summary>
	static GameObject EnemyBase(Transform parent, string name, CharacterStatus.CharacterType type, float health, params AnimationClip[] extraClips)
	{
		GameObject go = new GameObject(name);
		go.layer = LayerMask.NameToLayer("Enemy");
		go.transform.parent = parent;

		CapsuleCollider body = go.AddComponent<CapsuleCollider>();
		body.center = new Vector3(0, 1, 0);
		body.height = 2;
		body.radius = 0.4f;
		go.AddComponent<MeshRenderer>();
		Level.HitFlashOn(go);

		Animation anim = go.AddComponent<Animation>();
		AddClips(anim,
			Clip("stand", 2f, WrapMode.Loop), Clip("walk", 1f, WrapMode.Loop), Clip("run", 0.8f, WrapMode.Loop),
			Clip("gethit1", 0.5f, WrapMode.Once), Clip("gethit2", 0.5f, WrapMode.Once), Clip("gethit1_moving", 0.5f, WrapMode.Once),
			Clip("fall", 1.5f, WrapMode.ClampForever), Clip("death", 1.5f, WrapMode.ClampForever));
		AddClips(anim, extraClips);
		// Strikes, shots and hit reactions play over the walk cycle, and the death over everything.
		foreach (AnimationState state in anim)
			if (state.name != "stand" && state.name != "walk" && state.name != "run")
				state.layer = state.name == "fall" || state.name == "death" ? 2 : 1;
		go.AddComponent<AnimationProperties>();

		CharacterStatus status = go.AddComponent<CharacterStatus>();
		status.interactorType = InteractorType.enemy;
		status.characterType = type;
		status.character = HUD.Character.Unknown;
		status.maxHealth = health;
		status._health = health;
		Level.EnemyVoice(go);

		AIObject ai = go.AddComponent<AIObject>();
		ai.state = AIState.asleep;
		ai.sleepRange = 40;
		go.AddComponent<AIAsleep>();
		go.AddComponent<AIIdle>();
		AIEyes eyes = go.AddComponent<AIEyes>();
		eyes.viewRange = 25;
		AIEars ears = go.AddComponent<AIEars>();
		AICommunicator comm = go.AddComponent<AICommunicator>();
		comm.eyes = eyes;
		comm.ears = ears;
		go.AddComponent<AIDead>().timeBeforeFade = 2;
		go.AddComponent<AIDisabled>();

		AINavigation nav = go.AddComponent<AINavigation>();
		nav.surfaceLayers = Physical.GetLayer("Surface");
		go.AddComponent<AIMovement>();
		go.AddComponent<AIMovementAnimation>().moveSound = "";
		go.AddComponent<BulletImpact>();
		return go;
	}

	/// <summary>Runs in, and strikes with its fists: the attack clips make a fist lethal for a moment.</summary>
	public static GameObject MeleePrefab(Transform parent)
	{
		GameObject go = EnemyBase(parent, "MeleeEnemy", CharacterStatus.CharacterType.EnemyMelee, 30,
			Clip("attack 1", 1.2f, WrapMode.Once, Event(0.4f, "SetLethalRightFist"), Event(0.7f, "SetUnlethalRightFist")),
			Clip("attack 2", 1.2f, WrapMode.Once, Event(0.4f, "SetLethalLeftFist"), Event(0.7f, "SetUnlethalLeftFist")));
		go.AddComponent<AIHostileMeleeMovement>().meleeRange = 1.2f;
		go.AddComponent<AIMeleeCombat>();
		AIMeleeWeapon weapon = go.AddComponent<AIMeleeWeapon>();
		weapon.weaponType = WeaponType.melee;
		weapon.damage = 3;
		weapon.rightFist = Fist(go, weapon, "RightFist", new Vector3(0.25f, 1.3f, 0.6f));
		weapon.leftFist = Fist(go, weapon, "LeftFist", new Vector3(-0.25f, 1.3f, 0.6f));
		Host.MakePrefab(go);
		return go;
	}

	static CombatCollider Fist(GameObject enemy, Weapon weapon, string name, Vector3 at)
	{
		Transform t = Child(enemy, name, at);
		t.gameObject.layer = LayerMask.NameToLayer("EnemyWeapon");
		SphereCollider sphere = t.gameObject.AddComponent<SphereCollider>();
		sphere.radius = 0.5f;
		sphere.isTrigger = true;
		CombatCollider fist = t.gameObject.AddComponent<CombatCollider>();
		fist.weapon = weapon;
		return fist;
	}

	/// <summary>Keeps its distance and fires salvos.</summary>
	public static GameObject GunnerPrefab(Transform parent)
	{
		GameObject go = EnemyBase(parent, "GunnerEnemy", CharacterStatus.CharacterType.EnemyRifle, 30,
			Clip("attack", 0.3f, WrapMode.Once));
		go.AddComponent<AIHostileRangedMovement>().shootRange = 10;
		AIAim aim = go.AddComponent<AIAim>();
		aim.gunPosition = Child(go, "Gun", new Vector3(0.2f, 1.4f, 0.6f));
		aim.deviation = 4;
		AIMachineGunCombat gun = go.AddComponent<AIMachineGunCombat>();
		gun.shotQuad = ShotTrail(parent);
		gun.fireSounds = new[] { "enemy_riflefire" };
		gun.shootFromRange = 30;
		gun.reloadTime = 1.5f;
		gun.shotsPerSalvo = 3;
		gun.damage = 2;
		Host.MakePrefab(go);
		return go;
	}

	/// <summary>Takes cover at the cover spots of obstacles and shoots from there.</summary>
	public static GameObject SniperPrefab(Transform parent)
	{
		GameObject go = EnemyBase(parent, "SniperEnemy", CharacterStatus.CharacterType.EnemySniper, 20,
			Clip("attack", 1f, WrapMode.Once), Clip("crouch", 1f, WrapMode.Loop));
		go.AddComponent<AIHostileSniperMovement>();
		AIAim aim = go.AddComponent<AIAim>();
		aim.gunPosition = Child(go, "Gun", new Vector3(0.2f, 1.4f, 0.6f));
		aim.deviation = 2;
		AIHostileSniperCombat rifle = go.AddComponent<AIHostileSniperCombat>();
		CapsuleCollider body = go.GetComponent<CapsuleCollider>();
		rifle.capsule = body;
		rifle.bodyCollider = body;
		rifle.duckedHeight = 1;
		rifle.timeBetweenShots = 2;
		rifle.damage = 3;
		rifle.shotQuad = ShotTrail(parent);
		Host.MakePrefab(go);
		return go;
	}

	/// <summary>A gunner at a gatling: turns toward the active hero and fires bursts.</summary>
	public static GameObject TurretPrefab(Transform parent)
	{
		GameObject go = EnemyBase(parent, "TurretEnemy", CharacterStatus.CharacterType.EnemyGatling, 40,
			Clip("gatling shoot", 1f, WrapMode.Loop), Clip("gatling idle", 1f, WrapMode.Loop));
		go.AddComponent<AITurretMovement>();
		AITurret turret = go.AddComponent<AITurret>();
		turret.root = Child(go, "Gatling", new Vector3(0, 1.2f, 0.8f));
		turret.rotator = Child(turret.root.gameObject, "Rotator", Vector3.zero);
		turret.barrel = Child(turret.rotator.gameObject, "Barrel", new Vector3(0, 0, 0.5f));
		turret.sling = Child(turret.rotator.gameObject, "Sling", Vector3.zero);
		turret.nozzle = Child(turret.barrel.gameObject, "Nozzle", new Vector3(0, 0, 0.6f));
		turret.soldierAnimation = go.GetComponent<Animation>();
		turret.smoke = turret.nozzle.gameObject.AddComponent<ParticleEmitter>();
		turret.shotQuad = ShotTrail(parent);
		turret.targetLayers = Physics.DefaultRaycastLayers;
		turret.range = 30;
		turret.rotSpeed = 2;
		turret.fireAngle = 0.02f;
		turret.damage = 1;
		turret.sound_speedUp = "enemy_gatling_spinup";
		turret.sound_loop = "enemy_gatling_fire";
		turret.sound_speedDown = "enemy_gatling_spindown";
		Host.MakePrefab(go);
		return go;
	}
}
