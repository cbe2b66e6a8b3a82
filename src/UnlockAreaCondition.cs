/*
 * Polls CheckCondition every 0.1 seconds until it returns true, then sets completed and stops. The
 * base check always returns false, so subclasses supply the real test.
 */
using UnityEngine;
using System.Collections;

public class UnlockAreaCondition : MonoBehaviour 
{
	public bool completed = false;

	void Start() 
    {
		StartCoroutine("MonitorState");
	}
	
	public virtual bool CheckCondition() 
    {
		return false;
	}
	
	public virtual IEnumerator MonitorState()
	{
		while (!completed)
        {
			completed = CheckCondition();
			yield return new WaitForSeconds(0.1f);
		}
	}
}
