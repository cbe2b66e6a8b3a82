/*
 * Keeps one live loader and records the loaded scene's name and its position in the scenes list.
 * ToggleLevel steps to the next listed scene, wrapping around.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour 
{
	public string[] scenes;
	
	public static string currentScene;

    private static int index;
    public static SceneLoader instance = null;

	void Start() 
    {
        // A newer loader replaces the older one and destroys the older one's object.
        if (instance != null)
        {
            Hierarchy.SafeDestroy(instance.gameObject);
        }
        instance = this;
		currentScene = Application.loadedLevelName;
		for (int i = 0; i < instance.scenes.Length; i++)
        {
            if (instance.scenes[i] == currentScene)
            {
                // If the current scene is not listed, index keeps its earlier static value, which
                // starts at 0.
                index = i;
                break;
            }
        }
	}
	
	static void ToggleLevel()
    {
        index += 1;
        // Wraps around; with three scenes, index 2 becomes 3 % 3 = 0.
        index %= instance.scenes.Length;
        Debug.Log("Scene: " + instance.scenes[index]);
        Application.LoadLevel(instance.scenes[index]); 
	}
}
