using UnityEngine;

/// <summary>
/// Parent class for all player-held weapons.
/// </summary>
public class PlayerWeapon : Weapon
{
	public string identifier = "INSERT WEAPON NAME";
	public int selectionKey = 1;
	public HUD.Weapon type;
	public Texture2D crosshair = null;
	public WeaponLookMode weaponLookMode = WeaponLookMode.free;
	public CharacterAnimationSets.AnimationMode raisedAnimationMode 
		= CharacterAnimationSets.AnimationMode.fistsRaised;
	public CharacterAnimationSets.AnimationMode loweredAnimationMode 
		= CharacterAnimationSets.AnimationMode.fistsLowered;
	public float range = 50;
	public bool useAmmunition = true;
	public int _ammunition = 10;
	public int clipSize = 10;
	public Renderer graphic;	// this weapon's graphic
	public FollowBone boneFollower;
	public AlignBoneWithWorldVector[] alignedBones;
	
	// Weapon deviation when ready to be fired:
	public float minDeviation = 2f;
	
	// Weapon can deviate up to this value, when "attacking":
	public float maxDeviation = 4f;
	
	public float deviationRampup = 1f;

	public float deviationShake = 0.2f;	// shake coefficient when firing weapons
	
	// Should this weapon use a scope?
	public bool weaponHasZoom = true;

	public float zoomedFov = 50.0f;	// zoom settings when aiming (based on FOV)
	
	// If false, weapon can't be fired
	private bool _canFire = true;
	
	protected bool firing = false;
	
	// Animation names:
	public string drawAnimation;
	public string holsterAnimation;
	public string loweredAnimation;
	public string raisedAnimation;
	public string[] attackAnimations;

	public Transform muzzle; // where fx for firing this weapon comes from
	public bool useCamShake;
	
	public bool useFixedTimeForWeaponRaise = false;
	
	public bool chainAttack;

	private PlayerControl _owner;
	
	private HUD _hud;
	
	private CameraShaker _shaker;
	
	private Transform _trans;
	
	private Translator translator;
	
	/// <summary>
	/// The owner is found by walking up the parent transforms. It is cached once found, and the
	/// search repeats on every read while none is found.
	/// </summary>
	public PlayerControl owner 
	{
		get 
		{
			if (_owner == null)
			{
				_owner = Hierarchy.GetComponentInParents<PlayerControl>(this.transform);
			}
			
			return _owner;
		}
	}
	
	private HUD hud 
	{
		get 
		{
			if (_hud == null)
			{
				_hud = Hierarchy.GetComponentWithTag<HUD>();
			}
			
			return _hud;
		}
	}
	
	private CameraShaker shaker
	{
		// The ?? caches the tagged CameraShaker after the first successful lookup. While it is
		// still null, every read searches again.
		get { return _shaker = _shaker ??
			Hierarchy.GetComponentWithTag<CameraShaker>("CameraSystem"); }
	}
	
	public Transform trans 
	{
		get 
		{
			if(_trans == null) 
			{
				_trans = transform;
			}
			
			return _trans;
		}
	}
	
	public WeaponReadyState readyState { get; private set; }
	
	public int ammunition
	{
		get { return _ammunition; }
		
		// The HUD is only told about the change when this weapon uses ammunition. The field is
		// written either way.
		set 
		{
			if(useAmmunition) 
			{
				hud.UpdateAmmo(owner.status.character, type, value);
			}
			
			_ammunition = value;
		}
	}
	
	private int _attackAnimIndex = 0;
	
	protected int attackAnimIndex
	{
		get { return _attackAnimIndex; }
		
		// This wraps the index into the animation list. attackAnimations must not be empty, or the
		// modulo throws DivideByZeroException.
		set 
		{
			_attackAnimIndex = value;
			_attackAnimIndex %= attackAnimations.Length;
		}
	}
	
	/// <summary>
	/// Spread grows with time spent attacking and is clamped to the min/max range. For example,
	/// with min 2, max 4 and rampup 1: 1.5 s gives 3.5, 3 s gives 5 clamped to 4. When not
	/// attacking it returns min.
	/// </summary>
	public float weaponDeviation
	{
		get
		{
			float rampup = 0.0f;
			
			if (attacking) // while attacking, spread goes up
			{
				rampup = deviationRampup * attackTime.time;
			}
			
			return Mathf.Clamp(minDeviation + rampup, minDeviation, maxDeviation);
		}
	}
	
	// Returns the next attack animation in its list
	// NOTE: Because of this we shouldn't call it more than once
	public string currentAttackAnim 
	{
		// This returns the current entry and then advances. With three animations, successive
		// reads give 0, 1, 2, 0.
		get
		{
			string anim = attackAnimations[attackAnimIndex];
			attackAnimIndex++;
			attackAnimIndex %= attackAnimations.Length;
			return anim;
		}
	}
	
	// True if the weapon is able to fire (or swing), 
	// Should be set to false during melee attacks or reload
	public bool canFire
	{
    	get 
		{
			// Running out of ammunition overrides _canFire, but only when ammunition is used.
			if(useAmmunition && ammunition <= 0)
			{
				return false;
			}

			return _canFire;
			
		}
		
		protected set { _canFire = value; }
	}
	
	// Time spent attacking:
	public Timer attackTime { get; private set; }
	
	public bool attacking { get; private set; }
	
	/// <summary>
	/// This runs in Awake, so the owner's status and the tagged HUD must already be reachable at
	/// that point.
	/// </summary>
	private void Awake()
	{
		if (useAmmunition) 
		{
			hud.UpdateAmmo(owner.status.character, type, this.ammunition);	
		}
	}
	
	///<summary>
	///Player who owns this weapon.
	///</summary>
	protected PlayerControl playerControl
	{
		get 
		{
			if (_playerControl == null)
			{
				_playerControl = owner.GetComponent<PlayerControl>();
			}
			
			return _playerControl;
		}
	}
	
	private PlayerControl _playerControl;
	
	public Coroutine Fire()
	{
		// The timer only restarts on the first shot of a burst, so spread keeps ramping across
		// chained shots.
		if(!attacking)
		{
			attackTime = new Timer(0);
		}
	
		attacking = true;
		
		// Camera shake and ammunition use only apply to player-controlled owners, so AI owners
		// never spend ammunition here.
		if(owner.playerControlMode == PlayerControlMode.player)
		{
			if(useCamShake)
			{
				shaker.PivotShake(weaponDeviation * deviationShake);
			}
			
			ammunition --;
			
		}
		
		// The coroutine is returned so callers can yield until the subclass's DoFire completes.
		return StartCoroutine(DoFire());
	}
	
	protected virtual System.Collections.IEnumerator DoFire()
	{
		yield return null;
	}
	
	public virtual void CeaseFire()
	{
		// Resetting here means the next burst starts at minimum spread.
		if(attacking)
		{
			attackTime = new Timer(0);
		}
	
		attacking = false;
	}
	
	public virtual void RaiseWeapon()
	{
		this.readyState = WeaponReadyState.raised;
		
		// Aligned bones only aim the body while the weapon is raised.
		foreach(var bone in this.alignedBones)
		{
			bone.enabled = true;
		}
	}
	
	public virtual void LowerWeapon()
	{
		this.readyState = WeaponReadyState.lowered;
		
		foreach(var bone in this.alignedBones)
		{
			bone.enabled = false;
		}
	}
	
	public virtual void OnAttackFinished()
	{
	
	}
	
	public virtual void OnAttackStarted()
	{
		// This broadcasts the attack using the owner's interactor type and this weapon's type.
		EventHandler.CharacterDoAttack(ownerStatus.interactorType, weaponType);
	}
}
