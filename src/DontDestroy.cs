using UnityEngine;

/// <summary>
/// Attached to scene loading scripts, this script will not be destroyed after a new level is loaded, seperate objects is loaded
/// This will help with maintaining the same score and other settings.
/// </summary>
public class DontDestroy : MonoBehaviour
{

    void Start()
    {
        // Because this runs in Start rather than Awake, the object is only kept across loads after
        // its first frame.
        DontDestroyOnLoad(gameObject);
    }
}
