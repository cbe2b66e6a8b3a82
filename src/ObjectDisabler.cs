using UnityEngine;

//Press P to disable/enable the child objects
public class ObjectDisabler : MonoBehaviour
{
    private bool on = true;

	void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            // Each press flips the state, and every direct child is set to it along with its whole
            // subtree.
            on = !on;
            foreach(Transform t in this.gameObject.transform)
            t.gameObject.SetActiveRecursively(on);
        }
	}
}
