using UnityEngine;
using System.Collections;

/// <summary>
/// Checks for if the _Init.scene has been loaded, only works if the _Init scene has exactly one initialization object (InitScript)
/// </summary>
public class CheckForInit : Initializer {

    private bool _finished;

    public override bool finished
    {
        get { return _finished; }
    }

	public override IEnumerator Initialize()
	{
        // With no object tagged _Init in the scene, the _Init scene is loaded additively so that
        // this scene can also be run on its own.
        GameObject init = GameObject.FindWithTag("_Init");
        if (init == null)
        {
            Application.LoadLevelAdditive("_Init");
        }
        // Waiting one frame gives the additive load time to take effect before finished reports
        // true.
        yield return null;
        _finished = true;
	}
}
