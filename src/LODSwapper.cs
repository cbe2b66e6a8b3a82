using System.Collections;
using UnityEngine;

/// <summary>
/// Makes an object swap its lod when near the camera
/// </summary>
#region
public class LODSwapper : MonoBehaviour {

    public float distance = 40f;

    public GameObject hiRoot;
    public GameObject loRoot;

    private Renderer[] rensHi;
    private Renderer[] rensLo;

    private bool isHighPoly = true;

	/// <summary>
	/// Compares squared distances to skip a square root each frame; high detail is used inside
	/// "distance". The renderers are set once at the start, then switched only when the state changes.
	/// </summary>
	private IEnumerator Start() {
        Transform cam = Camera.main.transform;
        Transform me = transform;

        rensHi = hiRoot.GetComponentsInChildren<Renderer>();
        rensLo = loRoot.GetComponentsInChildren<Renderer>();
        Set(isHighPoly);

        while( true ) {
            bool hp = (me.position - cam.position).sqrMagnitude < distance * distance;
            if(hp != isHighPoly)
                Set(hp);

            yield return null;
        }
	}

    private void Set(bool to) {
        isHighPoly = to;
        foreach (Renderer r in rensHi)
            r.enabled = to;
        foreach (Renderer r in rensLo)
            r.enabled = !to;
    }
}
#endregion
