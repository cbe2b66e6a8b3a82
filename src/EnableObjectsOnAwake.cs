using UnityEngine;

// for cutscenes that explicitly spawn enemies behind the scenes
public class EnableObjectsOnAwake : MonoBehaviour
{
    public GameObject[] objectsToEnable;
    
    void Awake()
    {
        foreach (GameObject go in objectsToEnable)
        {
            // Turns on children too, so spawned enemies come up fully active.
            go.SetActiveRecursively(true);
        }
    }
}
