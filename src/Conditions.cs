/*
 * Evaluates the conditions attached to a wave: each WaveCondition owns one logic object, chosen by
 * its type, and forwards level start, wave start, wave complete and per-frame Update calls to it.
 * Setting type builds a new logic object of the matching kind, and conditionLogic returns the
 * field that matches type. Each logic subclass keeps its own state, clears it on level start or
 * when its owning wave starts, and reports through conditionMet. A disabled condition forwards
 * nothing and reports false.
 */
using System.Collections.Generic;
using UnityEngine;

	[System.Serializable]
	public class WaveCondition{
		public WaveConditionType _type;
		
		public Wave wave;
		
		/// <summary>
		/// Only the field that matches type is read, through conditionLogic.
		/// </summary>
		public AlwaysConditionLogic always;
		public TimerConditionLogic timer;
		public TriggersConditionLogic triggers;
		public WavesCompletedConditionLogic wavesCompleted;
		public PercentKilledConditionLogic percentKilled;
		
		public bool enabled = true;
		
		public WaveCondition (WaveConditionType conditionType, Wave wave)
		{
			this.type = conditionType;
			
			// If the requested type yielded no logic object, the condition falls back to Always,
			// so it is met as soon as it is enabled.
			if (conditionLogic == null){
				type = WaveConditionType.Always;
			}

			this.wave = wave;
		}
		
		
	
		public WaveConditionType type{
			
			get{
				return _type;
			}
			
			set{
				
				// Setting the same type again keeps the current logic and its settings, once it has one.
				if (_type == value && conditionLogic != null){
					return;
				}
				
				always = null;
				timer = null;
				triggers = null;
				wavesCompleted = null;
				
				// Builds a new logic object with default settings for the requested type; an enum
				// value with no case here leaves conditionLogic null.
				switch(value){
					case WaveConditionType.Always:
						always = new AlwaysConditionLogic(this);
						break;
					case WaveConditionType.Timer:
						timer = new TimerConditionLogic(this);
						break;
					case WaveConditionType.Triggers:
						triggers = new TriggersConditionLogic(this);
						break;
					case WaveConditionType.WavesCompleted:
						wavesCompleted = new WavesCompletedConditionLogic(this);
						break;
					case WaveConditionType.PercentKilled:
						percentKilled = new PercentKilledConditionLogic(this);
						break;
				}
				
				_type = value;
			}
		}
	
		public ConditionLogic conditionLogic{
			
			get{
				switch(type){
					case WaveConditionType.Always:
						return always;
					case WaveConditionType.Timer:
						return timer;
					case WaveConditionType.Triggers:
						return triggers;
					case WaveConditionType.WavesCompleted:
						return wavesCompleted;
					case WaveConditionType.PercentKilled:
						return percentKilled;
					default:
						return null;
				}
			}
		}
		
		public bool conditionMet{
			get{
				// A disabled condition is never met, whatever its logic would report.
				return enabled ? conditionLogic.conditionMet : false;
			}
		}
		
		/////////////////
		// DELEGATIONS //
		/////////////////
		
		public void Update(){
			// Disabled conditions ignore updates and events, so a timer does not advance and no
			// completion is recorded while disabled.
			if (enabled)
				conditionLogic.Update ();
		}
		
		public void OnWaveStart(Wave w){
			if (enabled)
				conditionLogic.OnWaveStart(w);
		}
		
		public void OnWaveComplete(Wave w){
			if (enabled)
				conditionLogic.OnWaveComplete( w);
		}
		
		public void OnLevelStart(){
			if (enabled)
				conditionLogic.OnLevelStart();
		}
		
		
		
	}
	
	[System.Serializable]
	public abstract class ConditionLogic{
		/// <summary>
		/// Back-reference through which the wave property finds the wave this logic belongs to.
		/// </summary>
		public WaveCondition waveCondition;
		
		public ConditionLogic (WaveCondition condition)
		{
			waveCondition = condition;
		}

        public virtual bool conditionMet
        {
            get
            {
                return false;
            }
        }
		
		protected Wave wave{
			get{
				// Null when the logic has no owning condition.
				return waveCondition != null ? waveCondition.wave : null;
			}
		}
		
		public virtual void Update(){}
		
		public virtual void OnWaveStart(Wave w){}
		
		public virtual void OnWaveComplete(Wave w){}
		
		public virtual void OnLevelStart(){}
	}
	
	[System.Serializable]
	public class AlwaysConditionLogic : ConditionLogic{
		public AlwaysConditionLogic (WaveCondition condition) : base(condition)
        {
		}
		
		public override bool conditionMet {
			get {
				return true;
			}
		}
	}
	
	[System.Serializable]
	public class TimerConditionLogic : ConditionLogic{
		/// <summary>
		/// Seconds that must pass after the timer starts. With 0 the condition is met even before
		/// the timer starts, because currentTime also begins at 0.
		/// </summary>
		public float time = 0;
		/// <summary>
		/// Wave whose start or completion, as chosen by startCondition, starts the timer; when
		/// null, the timer starts at level start instead.
		/// </summary>
		public Wave relativeTo;
		public ConditionType startCondition = ConditionType.starts;
		
		protected float currentTime = 0;
		
		protected bool started = false;
		
		public TimerConditionLogic (WaveCondition condition) : base(condition)
        {
		}
		
		public override bool conditionMet
        {
			get {
				return (currentTime >= time);
			}
		}
		
		public override void OnWaveStart (Wave w)
        {
			// The owning wave's start clears the countdown. If that wave is also relativeTo with
			// starts, the next check starts the timer again in the same call.
			if (w == wave)
            {
				currentTime = 0;
				started = false;
			}
			
			// Only the first matching event starts the timer; later events do not reset it until
			// the owning wave starts again.
			if (!started && startCondition == ConditionType.starts && w == relativeTo)
            {
				started = true;
				currentTime = 0;
			}
		}

		public override void  OnWaveComplete (Wave w)
        {
			if (!started && startCondition == ConditionType.completes && w == relativeTo)
            {
				started = true;
				currentTime = 0;
			}
		}
		
		public override void  OnLevelStart ()
        {
			if (!started && relativeTo == null)
            {
				started = true;
				currentTime = 0;
			}
		}

		
		public override void  Update ()
        {
			if (started){
				// Accumulates frame time only after start. For example, with time 5 and frames of
				// about 0.02 s, conditionMet turns true after roughly 250 updates.
				currentTime += Time.deltaTime;
			}
		}
		
		public enum ConditionType{
			starts = 0,
			completes = 1
		}
	}
	
	[System.Serializable]
	public class PercentKilledConditionLogic : ConditionLogic
    {
		
		/// <summary>
		/// Fraction compared against the owning wave's progress; the default of 1 requires progress
		/// to reach 1.
		/// </summary>
		public float realProgress = 1;
		public float progress = 1;
	
		public PercentKilledConditionLogic (WaveCondition condition) : base(condition)
        {
		}
		
		public override bool conditionMet {
			get {
				return wave.progress >= realProgress;
			}
		}
	}
	
	[System.Serializable]
	public class TriggersConditionLogic : ConditionLogic{
		public List<WaveTrigger> _triggers;
		
		public TriggersConditionLogic (WaveCondition condition) : base(condition)
        {
		}
		
		public List<WaveTrigger> triggers{
			get{
				if (_triggers == null){
					_triggers = new List<WaveTrigger>();
				}
				return _triggers;
			}
		}
		
		public override void  OnLevelStart ()
        {
			// Turns every trigger on at level start.
			foreach (WaveTrigger t in triggers){
				t.On ();
			}
		}
		
		public override void  OnWaveStart (Wave w)
        {
			// Clears every trigger's flag when the owning wave starts, so earlier firings no
			// longer count.
			if (w == wave){
				foreach (WaveTrigger t in triggers){
					t.triggered = false;
				}
			}
		}

		public override void  OnWaveComplete (Wave w)
        {
		}
		
		public override bool conditionMet
        {
			get
            {
				// Met as soon as any one trigger has fired; an empty list is never met.
				foreach (WaveTrigger t in triggers){
					if (t.triggered == true){
						return true;
					}
				}
				
				return false;
			}
		}
	}
	
	
	[System.Serializable]
	public class WavesCompletedConditionLogic : ConditionLogic{
		public List<Wave> _waves;
		/// <summary>
		/// Indexed in parallel with waves. Reset creates it, so OnLevelStart or the owning wave's
		/// start must run before conditionMet or OnWaveComplete index it.
		/// </summary>
		protected bool[] wavesComplete;
		
		public WavesCompletedConditionLogic (WaveCondition condition) : base(condition)
        {
			// Starts with one empty slot. A null slot is never counted as done, so the condition
			// stays unmet while any slot is empty.
			waves.Add (null);
		}
		
		public List<Wave> waves{
			get{
				if (_waves == null){
					_waves = new List<Wave>();
				}
				return _waves;
			}
		}
		
		public override bool conditionMet
        {
			get
            {
				int waveCount = waves.Count;
				
				// Counts down from the number of slots, once for each listed wave marked complete.
				// With waves A and B and only A done, the count is 1, so the condition is not met;
				// with both done it is 0. An empty list is met at once.
				for (int i = waves.Count -1; i >= 0; i--)
                {
					if (waves[i] != null && wavesComplete[i] == true)
                    {
						waveCount--;
					}
				}
				
				return (waveCount == 0);
			}
		}
		
		public override void  OnWaveComplete (Wave w)
        {
			// IndexOf marks only the first slot holding that wave; waves not in the list are
			// ignored.
			int index = waves.IndexOf(w);
			if (index >= 0){
				wavesComplete[index] = true;
			}
		}
		
		public override void  OnWaveStart (Wave w)
        {
			if (w == wave){
				Reset ();
			}
		}
		
		public override void  OnLevelStart ()
        {
			Reset();
		}
		
		protected void Reset ()
        {
			// The array is sized from waves.Count only on the first Reset; later Resets just clear
			// the existing flags.
			if (wavesComplete == null){
				wavesComplete = new bool[waves.Count];
			}
			
			for (int i = wavesComplete.Length - 1; i >= 0; i--)
            {
				wavesComplete[i] = false;
			}
		}
		
	}
