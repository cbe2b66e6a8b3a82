using UnityEngine;
using System.Collections;

/// <summary>
/// Something that may take some time to be set up before a scene can start. InitScript runs the
/// initializers of the _Init scene in order; LevelInitialization waits for those of any scene.
/// </summary>
public abstract class Initializer : MonoBehaviour {

	/// <summary>
	/// True once Initialize has done its work.
	/// </summary>
	public abstract bool finished { get; }

	/// <summary>
	/// Coroutine doing the setup; it may be started more than once.
	/// </summary>
	public abstract IEnumerator Initialize();
}
