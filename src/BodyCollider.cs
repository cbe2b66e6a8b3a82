/*
 * Fetches the object's Collider on first use and keeps it; DoHarm only writes a log message.
 */
using UnityEngine;

public class BodyCollider : MonoBehaviour
{
    private Collider _col;
    private Collider col
    {
        get
        {
            if (_col == null)
            {
                _col = GetComponent<Collider>();
            }
            return _col;
        }
    }

    public void DoHarm()
    {
        Debug.Log("Harmed!");
    }
}
