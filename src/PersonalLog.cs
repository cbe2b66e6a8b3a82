/// <summary>
/// A log belonging to one object (e.g. "navigation: Enemy 3").
/// </summary>
public class PersonalLog {

	public PersonalLog(string owner)
	{
	}
}
