/// <summary>
/// The social platform a score is saved from, sent to the server as a number.
/// </summary>
public enum Platform
{
	Facebook
}
