using UnityEngine;
using System.Collections;
/// <summary>
/// Initialization script, for the _Init scene, when loaded it will initialize stuff and then load the first additional scene.
/// </summary>
public class InitScript : MonoBehaviour {
	/// <summary>
    /// Initializers - things that (may take some time to) be initialized
    /// </summary>
    public Initializer[] initBeforeLoad = new Initializer[0];
    /// <summary>
    /// When a new scene is loaded (like a gameplay/ GUI scene) and this script is loaded to
    /// handle initialization, all objects in the destroyOnAdditiveLoad will be destroyed.
    /// </summary>
    public GameObject[] destroyOnAdditiveLoad = new GameObject[0];

	void Awake()
	{
        StartCoroutine(Init());
	}
	IEnumerator Init()
	{
		// The full setup runs only when _Init is the active scene; when this script arrives
		// through an additive load, it just removes its duplicate objects.
		if(Application.loadedLevelName == "_Init")
        {
            // Initialize all the components that have to be initialized in a strict order.
            foreach (Initializer i in initBeforeLoad)
            {
                // Each initializer finishes, with an extra frame, before the next one starts, so
                // the array order is the dependency order.
                yield return(StartCoroutine(i.Initialize()));
                yield return null;
            }
            yield return (Support.WaitForParameters());
            // The scene that follows _Init in the build order is loaded next.
            Loading.LoadScene(Application.loadedLevel + 1);
        }
        else
        {
            foreach (GameObject go in destroyOnAdditiveLoad)
            {
                Destroy(go);
            }
        }
	}
    
}
