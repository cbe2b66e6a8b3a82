/// <summary>
/// A log belonging to one object (e.g. "navigation: Enemy 3"), named after its owner.
/// </summary>
public class PersonalLog {

	public string owner;

	public PersonalLog(string owner)
	{
		this.owner = owner;
	}
}
