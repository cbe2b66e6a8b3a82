/// <summary>
/// State of a request to the game's server or to Facebook.
/// </summary>
public enum ServerResponse {
	NONE,
	PENDING,
	SUCCESS,
	ERROR,
	NO_SESSION
}
