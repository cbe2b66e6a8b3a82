/// <summary>
/// How a camera shot takes over: a hard cut jumps at once, a crossfade blends over the shot's
/// cutDuration.
/// </summary>
public enum CameraCutType
{
	hardcut,
	crossfade
}
