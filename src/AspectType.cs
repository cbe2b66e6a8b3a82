/// <summary>
/// How an on-screen rect scales when the screen changes size (see Aspect in Fader.cs).
/// </summary>
public enum AspectType
{
	scaleWithResolution,
	keepPixelSize,
	scaleWidth,
	scaleHeight,
	scaleHeightOnly,
	scaleWidthOnly,
	scaleSmart
}
