/// <summary>
/// The kinds of condition that start, restart or complete a wave; each has its logic class in
/// Conditions.cs.
/// </summary>
public enum WaveConditionType
{
	Always,
	Timer,
	Triggers,
	WavesCompleted,
	PercentKilled
}
