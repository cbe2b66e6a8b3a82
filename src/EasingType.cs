/// <summary>
/// How a move eases over its time: none is linear; the others are the curves that
/// EasingFunction.Create hands out.
/// </summary>
public enum EasingType
{
	none,
	easeIn,
	easeOut,
	easeInOut,
	easeInOutMild
}
