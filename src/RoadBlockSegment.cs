/*
 * A road block piece that starts hidden and passable, can be switched on as a solid block, and can
 * later be torn down. Start finds the navigation polygon under it. Activate and Deactivate set and
 * clear that polygon's blockLayers. Deactivate spawns smoke, then after switchTime it swaps the
 * piece for a destroyed prefab and removes itself.
 */
using UnityEngine;
using System.Collections;

public class RoadBlockSegment : MonoBehaviour
{
	public GameObject destroyedPrefab;
	public GameObject smokePrefab;
	public float switchTime = 0.4f;
	public Vector3 smokeOffset = Vector3.up * 1.3f;
	public string switchSound_id = "dummydie";

	private bool initialized;

	private ManagedClip switchSound;

	private NavigationPolygon poly;

    void Awake() {
        // Skipped when Activate has already set initialized, so an early activation is not undone
        // by the hidden setup.
        if (!initialized) {
			renderer.enabled = false;
			collider.isTrigger = true;
            gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
			initialized = true;
		}
		switchSound = ManagedAudio.GetClip(switchSound_id);
    }

	void Start() {
		poly = NavigationMesh.FindPolygonForPoint(transform.position);
	}

	public void Activate()
	{
		initialized = true;
		renderer.enabled = true;
		collider.isTrigger = false;
		gameObject.layer = LayerMask.NameToLayer("BuildingLighting");

		if (poly != null) {
			// Blocks the polygon under the segment while the segment stands; stays untouched if
			// Start found no polygon.
			poly.blockLayers = 1;
		}
	}

	public void Deactivate()
	{
		Instantiate(smokePrefab, transform.position, transform.rotation);
		StartCoroutine("Switch");

		if (poly != null) {
			poly.blockLayers = 0;
		}
	}

	IEnumerator Switch()
	{
		yield return new WaitForSeconds(switchTime);
		
		// Random.Range with int arguments gives a yaw from 0 to 359 degrees, and the scale is
		// varied by 0.9 to 1.15, so repeated wrecks look different.
		GameObject go = Instantiate(destroyedPrefab, transform.position, transform.rotation 
			* Quaternion.Euler(0, Random.Range(0,360), 0)) as GameObject;
		go.transform.localScale *= Random.Range(0.9f, 1.15f);

		switchSound.PlayOnce(gameObject);
		Hierarchy.SafeDestroy(gameObject);
	}

}
