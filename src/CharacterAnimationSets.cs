using UnityEngine;
using System.Collections.Generic;

public class CharacterAnimationSets : MonoBehaviour
{
	// Serializable wrapper class
	[System.Serializable]
	public class AnimationForMode
	{
		// The mode where this is applicable
		public CharacterAnimationSets.AnimationMode mode;

		// The name of the animation
		public string name;
	}

	[System.Serializable]
	public class AnimationEntry
	{
		// Name of the animation
		public string animationName;

		// Possible choices for animations based on current mode
		public AnimationForMode[] animationsPerMode;

		public string Get(AnimationMode am, string def)
		{
			string lastResort = def;
			
			// Look through our modes until we find one that applies
			foreach(AnimationForMode mode in animationsPerMode)
			{
				// The current mode's own animation comes before a wildcard
				if(mode.mode == am)
				{
					return mode.name;
				}
				else if(mode.mode == AnimationMode.any)
				{
					lastResort = mode.name;
				}
			}

			// Couldn't find one that applies
			return lastResort;
		}
	}

	// Dictionary to easily grab whole animation entries
	private Dictionary<string, AnimationEntry> anims = new Dictionary<string, AnimationEntry>();

	// Set up and populate dictionary with data
	private void Awake()
	{
		// Set up the dictionary
		foreach(AnimationEntry entry in animations)
		{
			// Duplicate names keep the first entry; later ones are ignored.
			if (!anims.ContainsKey(entry.animationName))
			{
				anims.Add(entry.animationName, entry);
			}
		}

		// While we're at it, grab the animation
		anim = GetComponentInChildren<Animation>();
		props = GetComponent<AnimationProperties>();
	}

	// Access the animation state by its logical name
	public virtual AnimationState this[string name] {
		get { return anim[GetName(name)]; }
	}

	// Get the real name of an animation
	public string GetName(string name)
	{
		// These animations are taken raw from animationsPerMode
		if(!anims.ContainsKey(name))
		{
			// Unknown names either throw or pass through unchanged as raw animation names.
			if (generateExceptions)
			{
				throw new System.Exception("CharacterAnimationSets does not contain an animation called '" + name + "'");
			}
			else
			{
				return name;
			}
		}
		// Otherwise, look for the animation based on mode
		else
		{
			// With exceptions on, a missing mode yields null and the logical name is used anyway.
			string animation = anims[name].Get(currentMode,generateExceptions ? null : name);

			// If we don't have one for this set, return the name suggested
			if(animation == null)
			{
				return name;
			}

			// Otherwise hoped we found one
			return animation;
		}
	}

	// The reference to the actual animation
	private Animation anim;
	private AnimationProperties props;
	

	public enum AnimationMode
	{
		none = 0,
		unarmed = 1,
		fistsRaised = 2,
		fistsLowered = 3,
		weaponRaised = 4,
		weaponLowered = 5,
		any = 99
	}

	// Set of animations
	public AnimationEntry[] animations;

	/// <summary>
	/// Last mode each caller saw, so each caller gets its own change notice.
	/// </summary>
	private Dictionary<object, AnimationMode> objects
		= new Dictionary<object, AnimationMode>();

	// Do we want to generate exceptions?
	public bool generateExceptions = true;

	// The mode we want to be in with this gun
	public AnimationMode mode = AnimationMode.unarmed;
	
	// Whether the animation set has changed since the last query from the given object
	public bool Changed (object o)
	{
		if (!objects.ContainsKey(o)) {
			// A new caller starts at none, so its first query reports a change.
			objects.Add(o, AnimationMode.none);
		}

		bool changed = currentMode != objects[o];

		// Remember this mode
		objects[o] = currentMode;

		return changed;
	}

	// The mode we're currently using
	private AnimationMode _currentMode = AnimationMode.unarmed;
	public AnimationMode currentMode
	{
		get {
			return _currentMode;
		}
		set {
			_currentMode = value;
			// Keeps the inspector field in step with the real mode.
			mode = value;
		}
	}
	

	// Wrapping of animation system
	public bool IsPlaying(string name) {
		return anim.IsPlaying(GetName(name));
	}

	public void Stop(string name) {
		anim.Stop(GetName(name));
	}

	public void Blend(string name, float value) {
		name = GetName(name);
		anim.Blend(name, value, props.GetFadeInTime(name));
	}

	public void CrossFade(string name) {
		name = GetName(name);
		anim.CrossFade(name, props.GetFadeInTime(name));
	}
}
