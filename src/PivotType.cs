/// <summary>
/// How a rect is anchored and rotated; fixedAlign keeps it aligned about its anchor point.
/// </summary>
public enum PivotType
{
	fixedAlign
}
