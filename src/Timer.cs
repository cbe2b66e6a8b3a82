using UnityEngine;
using System.Collections;

/// <summary>
/// Counts time from its creation. As a bool it is true while running and false once the duration
/// has passed (or when the timer is null), so <c>while (timer) yield return null;</c> waits it out.
/// </summary>
public class Timer {

	float duration;
	float startTime;
	bool unscaled;

	/// <summary>
	/// A timer over game time, which Time.timeScale slows or stops.
	/// </summary>
	public Timer(float duration) : this(duration, false)
	{
	}

	/// <summary>
	/// With unscaled true the timer runs on real time, unaffected by Time.timeScale.
	/// </summary>
	public Timer(float duration, bool unscaled)
	{
		this.duration = duration;
		this.unscaled = unscaled;
		startTime = now;
	}

	float now
	{
		get { return unscaled ? Time.realtimeSinceStartup : Time.time; }
	}

	/// <summary>
	/// Seconds since the timer was made; it keeps growing after the timer has expired.
	/// </summary>
	public float time
	{
		get { return now - startTime; }
	}

	/// <summary>
	/// Seconds left, 0 once expired.
	/// </summary>
	public float remaining
	{
		get { return Mathf.Max(0f, duration - time); }
	}

	/// <summary>
	/// From 0 at the start to 1 at the end; a timer of no duration is at 1 at once.
	/// </summary>
	public float progress
	{
		get { return duration > 0f ? Mathf.Clamp01(time / duration) : 1f; }
	}

	public bool expired
	{
		get { return time >= duration; }
	}

	/// <summary>
	/// Yield on the result to wait until the timer expires.
	/// </summary>
	public Coroutine Wait()
	{
		return Coroutines.Run(WaitImpl());
	}

	IEnumerator WaitImpl()
	{
		while (!expired)
		{
			yield return null;
		}
	}

	public static implicit operator bool(Timer timer)
	{
		return (object)timer != null && !timer.expired;
	}
}
