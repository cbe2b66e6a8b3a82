/*
 * Central controller for one AI: it caches its sibling components, runs a state machine over
 * AIStateScript components, and reacts to range, death, hit and target events. States change only
 * through AttemptStateSwitch, which exits the current state's scripts and enters the new one's
 * unless a suspension counter or the global leash flag blocks it. The range system puts the AI to
 * sleep and wakes it. Acquiring a target asks the shared target picker and switches to hostile
 * when the target can be reached; otherwise a coroutine polls until it can.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("AI/AIObject")]
public class AIObject : RangeBase , Targeter
{
		public AIState state;
		
		AINavigation _nav;
		
		/// <summary>
		/// Each component accessor below looks its component up on first use and caches it; the
		/// lookup repeats while the result is null.
		/// </summary>
		[HideInInspector]
		public AINavigation navigation
		{
			get
			{
				if (_nav == null)
				{
					_nav = GetComponent<AINavigation>();
				}
				
				return _nav;
			}
		}
		
		AIMovement _movement;
		
		[HideInInspector]
		public AIMovement movement
		{
			get
			{
				if (_movement == null)
				{
					_movement = GetComponent<AIMovement>();
				}
				
				return _movement;
			}
		}
		
		AICombat _combat;
		
		[HideInInspector]
		public AICombat combat
		{
			get
			{
				if (_combat == null)
				{
					_combat = GetComponent<AICombat>();
				}
				
				return _combat;
			}
		}
		
		public AIIdle _idle;
		
		[HideInInspector]
		public AIIdle idle
		{
			get
			{
				if (_idle == null)
				{
					_idle = GetComponent<AIIdle>();
				}
				
				return _idle;
			}
		}
		
		AIEyes _eyes;
		
		[HideInInspector]
		public AIEyes eyes
		{
			get
			{
				if (_eyes == null)
				{
					_eyes = GetComponent<AIEyes>();
				}
				
				return _eyes;
			}
		} 
		
		AIEars _ears;
	
		[HideInInspector]
		public AIEars ears
		{
			get
			{
				if (_ears == null)
				{
					_ears = GetComponent<AIEars>();
				}
				
				return _ears;
			}
		}
		
		CharacterVoice _voice;
		
		[HideInInspector]
		public CharacterVoice voice
		{
			get
			{
				if (_voice == null)
				{
					_voice = GetComponent<CharacterVoice>();
				}
				
				return _voice;
			}
		}
		
		Renderer[] _rens;
		
		[HideInInspector]
		public Renderer[] renderers
		{
			get
			{
				if (_rens == null)
				{
					_rens = GetComponentsInChildren<Renderer>();
				}
				
				return _rens;
			}
		}
		[HideInInspector]
		public Eyes currentTargetEyes;
		
		public GameObject currentTarget
		{
			get
			{
				if (currentTargetEyes == null) return null;
				
				return currentTargetEyes.objectRoot;
			}
		}
		
		public Navigator targetNavigator;
		
		Navigator lastTarget;
		
		Animation _anim;
		
		[HideInInspector]
		public Animation anim
		{
			get
			{
				if (_anim == null)
				{
					_anim = GetComponentInChildren<Animation>();
				}
				
				return _anim;
			}
		}
		
		AnimationProperties _props;
		
		[HideInInspector]
		public AnimationProperties props
		{
			get
			{
				if (_props == null)
				{
					_props = GetComponentInChildren<AnimationProperties>();
				}
				
				return _props;
			}
		}
		
		public GameObject currentInterest;
		
		public bool debugMe;		
		
		bool switched;
		
		Dictionary<AIState, List<AIStateScript>> _stateScripts;
		
		public Dictionary<AIState, List<AIStateScript>> stateScripts
		{
			get
			{
				// Built once, grouping every AIStateScript component on this object by the state
				// it implements; one state may have several scripts, entered and exited together.
				// Scripts added later are not picked up.
				if (_stateScripts == null)
				{
					_stateScripts = new Dictionary<AIState, List<AIStateScript>>();
					
					foreach (AIStateScript script in GetComponents(typeof(AIStateScript)))
					{
						if (!_stateScripts.ContainsKey(script.implementsState))
						{
							_stateScripts.Add(script.implementsState, new List<AIStateScript>(1)); //most will only be using one
						}
						_stateScripts[script.implementsState].Add(script);
					}
				}
				
				return _stateScripts;
			}
		}
		
		private RangeSystem rangeSystem;
		
		/// <summary>
		/// Shared by all AIObjects; while true, only switches to leash are accepted.
		/// </summary>
		protected static bool forceLeashed = false;
		
		private bool checkingHostile = false;
		
		private void Awake()
		{
			name = EnemyNames.GiveName(gameObject);
		}
		
		/// <summary>
		/// Goes through OnTargetAcquired, so the target picker still decides the final target.
		/// </summary>
		void SetImmediatelyHostile(Eyes other)
		{
			OnTargetAcquired(other);
		}
		
		private bool dead = false;
		
		AITargetPicker _targetPicker;
		AITargetPicker targetPicker
		{
			get
			{
				if (_targetPicker == null)
				{
					_targetPicker = Hierarchy.GetComponentWithTag<AITargetPicker>("EnemyTargetPicker");
				}
				
				return _targetPicker;
			}
		}
		
		void Start()
		{	
			eyes.RegisterTargeter(this);
			
			rangeSystem = RangeSystem.instance;
			
			rangeSystem.SubscribeSleeper(this);
			
			// If AttemptStateSwitch already ran before Start, the new state's scripts were entered
			// there, so the initial state is not entered again. The starting state needs at least
			// one registered script, or the dictionary lookup throws.
			if (!switched)
			{
				foreach (AIStateScript script in stateScripts[state])
				{
					script.Enter();
				}
			}
			
		}
		
		void OnSafeDestroy()
		{
			rangeSystem.UnsubscribeSleeper(this);
		}
		
		/// <summary>
		/// Suspension counter: setting allowStateSwitch to false adds one and setting it true
		/// removes one, never going below zero. Switching is allowed only at zero. Two sequences
		/// setting false give 2; one releasing gives 1, still blocked.
		/// </summary>
		private int _allowStateSwitch;
		
		//some AI sequences need the AI to stay in this state - use to suspend state switching
		public bool allowStateSwitch
		{
			get
			{
				return _allowStateSwitch == 0;
			}
			set
			{
				_allowStateSwitch = Mathf.Max(0, _allowStateSwitch + (value ? -1 : 1));
			}
		}
		
		
		public void AttemptStateSwitch(AIState s)
		{
			if (debugMe)
			{
				Debug.Log(name + " attempts to switch to state '" + s.ToString().ToUpper() + "'");
			}
			
			if (!allowStateSwitch)
			{
				return;
			}
			
			//if they're leashed don't bother - FORCED
			if (forceLeashed && s != AIState.leash) return;
			
			// A switch happens only to a different state that has scripts. Old scripts are exited
			// before state changes and new ones entered after it. The if (mb) tests use Unity's
			// object truth check, skipping scripts whose components have been destroyed.
			if ((state != s) && (stateScripts.ContainsKey(s)))
			{
				switched = true;
				
				foreach (AIStateScript script in stateScripts[state])
				{
					MonoBehaviour mb = script as MonoBehaviour;
					
					if (mb)
					{
						script.Exit();
					}
				}
				
				state = s;
				
				foreach (AIStateScript script in stateScripts[state])
				{
					MonoBehaviour mb = script as MonoBehaviour;
					
					if (mb)
					{
						script.Enter();
					}
				}
				
			}
			else
			if (state == s)
			{
				if (debugMe) Debug.Log(name + " is trying to switch to state " + s.ToString().ToUpper() + " whilst already being in this state!");
			}
			
		}
		
		public static void ForceAllLeashed(bool leash)
		{
			//ignore if the variable is the set one
			if (leash == forceLeashed) return;
			
			// forceLeashed is set before the loop, so the leash switches here pass the leash guard
			// and a release to idle is not blocked by it.
			forceLeashed = leash;
			// Every active AIObject in the scene is switched, whether in range or not.
			AIObject[] all = (AIObject[]) FindObjectsOfType(typeof(AIObject));
			
			foreach (AIObject obj in all)
			{	
				//clear the coroutines (some would interfere.. currently - in the future this might not be necessary as
				//AIState will probably be checked before every function call.
				obj.StopAllCoroutines();
				
				if (leash)
				{
					obj.AttemptStateSwitch(AIState.leash);
				}
				else
				{
					obj.AttemptStateSwitch(AIState.idle);
				}
			}
		}
		
		void OnDeath()
		{
			dead = true;
			
			if (targetNavigator != null)
			{
				targetNavigator.connectedGameObject.SendMessage("UnregisterAttacker", this, SendMessageOptions.DontRequireReceiver);
			}
			
			// An asleep enemy keeps its state here; dead is already set, so OnEnterRange switches
			// it to dead when it next wakes.
			if (state != AIState.asleep)
			{
				AttemptStateSwitch(AIState.dead);
			}
			
			targetPicker.UnregisterHostile(this, currentTargetEyes);
		}
		
		void OnHit()
		{
			//interrupt fighting.
			combat.InterruptFighting();
		}
		
		public override void OnEnterRange(RangeEntity other)
		{	
			// Range callback: waking goes to idle, or straight to dead if OnDeath ran meanwhile.
			if (dead)
			{
				AttemptStateSwitch(AIState.dead);
			}
			else
			if (state == AIState.asleep)
			{
				AttemptStateSwitch(AIState.idle);
			}		
		}
		
		public override void OnExitRange(RangeEntity other)
		{
			// A dead enemy stays dead until it is removed.
			if (!dead)
			{
				AttemptStateSwitch(AIState.asleep);
			}
		}
		
		public void OnTargetAcquired(Eyes target)
		{
			// The target picker may hand back a different target than the one seen; the returned
			// one is used.
			target = targetPicker.RequestAttackFor(this, target);
			
			AcquireTarget(target, true);
			
			if (debugMe)
			{
				Debug.Log(this.name + " received '" + target.objectRoot.gameObject.name + "' as target!");
			}
		}
		
		public bool TargetReachable(Navigator target)
		{
			return target.isReachable;
		}
		
		public void AcquireTarget(Eyes target, bool self) //self - indicates that THIS AI has decided on the target
		{
			currentTargetEyes = target;
			currentInterest = target.objectRoot;
			
			if (target != null)
			{
				targetNavigator = currentTarget.GetComponent(typeof(Navigator)) as Navigator;
			}
			else
			{
				targetNavigator = null;
			}
			
			// A target without a Navigator counts as reachable. An unreachable one starts at most
			// one BackToHostile poll at a time, guarded by checkingHostile.
			if (targetNavigator == null || targetNavigator.isReachable)
			{
				if (debugMe)
				{
					Debug.Log(this.name + " attempts to switch to HOSTILE and attack " + currentInterest.name);
				}
				
				AttemptStateSwitch(AIState.hostile);
			}
			else
			if (!targetNavigator.isReachable && !checkingHostile)
			{
				if (debugMe)
				{
					Debug.Log(this.name + " cannot reach " + currentInterest.name + " --- " + checkingHostile);
				}
				
				StartCoroutine(BackToHostile(targetNavigator));
			}
			
			// Plays an alert line only when a chatter component is found, it returns a non-empty
			// hook and this object has a CharacterVoice.
			EnemyBattleChatter chatter = Hierarchy.GetComponentWithTag<EnemyBattleChatter>("EnemyBattleChatter");
			
			if (chatter != null)
			{
				string voiceHook = chatter.GetAlert();

				if (voiceHook != string.Empty)
				{
					if (voice)
					{
						voice.PlayVoice(voiceHook);
					}
				}
			}
			
			// Tells the target it has a new attacker; OnDeath sends the matching
			// UnregisterAttacker.
			if (targetNavigator != null)
			{
				targetNavigator.connectedGameObject.SendMessage("RegisterAttacker", this, SendMessageOptions.DontRequireReceiver);
			}
			
			targetPicker.RegisterHostile(this);
		}
		
		#region Coroutines
			
		public IEnumerator BackToHostile(Navigator n)
		{
			checkingHostile = true;
			
			// Polls once a frame while idle or leashed; leaving those states ends the wait without
			// switching. While forceLeashed blocks the hostile switch, the state stays leash and
			// polling continues.
			while ((state == AIState.idle || state == AIState.leash))
			{
				if (n.isReachable)
				{
					checkingHostile = false;
					AttemptStateSwitch(AIState.hostile);
					yield break;
				}
				
				yield return null;
			}
			
			checkingHostile = false;
		}
		
		#endregion
		
}
