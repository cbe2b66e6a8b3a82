using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-animation settings of a character's Animation: how long each clip takes to fade in. Speeds
/// can be scaled for a while (slow motion, aiming) and set back by multiplying by 1, since every
/// multiplier applies to the clip's normal speed.
/// </summary>
public class AnimationProperties : MonoBehaviour {

	[System.Serializable]
	public class AnimationProperty {
		public string name;
		public float fadeInTime = 0.3f;
	}

	/// <summary>
	/// Fade-in time of a clip not listed in animations.
	/// </summary>
	public float defaultFadeInTime = 0.3f;

	public AnimationProperty[] animations = new AnimationProperty[0];

	private Dictionary<string, AnimationProperty> lookup;
	/// <summary>
	/// Every clip whose speed was multiplied, so that MultiplyAllSpeed reaches clips not listed.
	/// </summary>
	private List<string> scaled = new List<string>();

	private Animation _anim;
	/// <summary>
	/// The Animation on this object or below it.
	/// </summary>
	public Animation anim {
		get {
			if (_anim == null) {
				_anim = GetComponentInChildren<Animation>();
			}
			return _anim;
		}
	}

	private AnimationProperty Find(string name) {
		if (lookup == null) {
			lookup = new Dictionary<string, AnimationProperty>();
			foreach (AnimationProperty p in animations) {
				// The first entry of a name wins.
				if (p != null && p.name != null && !lookup.ContainsKey(p.name)) {
					lookup.Add(p.name, p);
				}
			}
		}
		AnimationProperty found;
		return name != null && lookup.TryGetValue(name, out found) ? found : null;
	}

	void Start() {
		// Clips start at their normal speed.
		MultiplyAllSpeed(1f);
	}

	public float GetFadeInTime(string name) {
		AnimationProperty p = Find(name);
		return p != null ? p.fadeInTime : defaultFadeInTime;
	}

	public bool HasAnimation(string name) {
		return anim != null && !string.IsNullOrEmpty(name) && anim[name] != null;
	}

	/// <summary>
	/// Plays the clip at factor times its normal speed; a factor of 1 restores it.
	/// </summary>
	public void MultiplyAnimSpeed(float factor, string name) {
		if (!HasAnimation(name)) {
			return;
		}
		anim[name].speed = factor;
		if (!scaled.Contains(name)) {
			scaled.Add(name);
		}
	}

	/// <summary>
	/// Sets every listed or previously scaled clip to factor times its normal speed.
	/// </summary>
	public void MultiplyAllSpeed(float factor) {
		foreach (AnimationProperty p in animations) {
			if (p != null) {
				MultiplyAnimSpeed(factor, p.name);
			}
		}
		foreach (string name in scaled.ToArray()) {
			MultiplyAnimSpeed(factor, name);
		}
	}
}
