/*
 * Marks a spawn location, drawn as a red sphere in the editor.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(0.8f, 0, 0, 0.6f);
        Gizmos.DrawSphere(transform.position, 1);
    }
}
