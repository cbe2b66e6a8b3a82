/*
 * SpawnGroup keeps a list of point transforms, hands them out at random, refills its working list
 * from all points once it runs empty, and draws each point as a small figure gizmo in the editor.
 * SpawnManager.Spawn takes a point from a group, or its own transform when the group has no
 * points. It drops that point onto the active terrain surface and instantiates the prefab there.
 * It then optionally parents the object, marks it hostile and registers it with the flock.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Waves and Spawning/Spawn Group")]
public class SpawnGroup : MonoBehaviour
{
	[HideInInspector]
	public List<Transform> _points;
	private List<Transform> _freePoints;
	[HideInInspector]
	public bool foldout;
	[HideInInspector]
	public Color color;

	public struct SpawnPoint
	{
		public Vector3 position;
		public Quaternion rotation;
		public SpawnPoint (Transform t)
		{
			position = t.position;
			rotation = t.rotation;
		}
	}

	public List<Transform> points
	{
		get
		{
			if (_points == null)
			{
				_points = new List<Transform>();
			}
			return _points;
		}
	}

	/// <summary>
	/// Expects _points to hold at least one transform; Spawn checks this through points before
	/// calling here.
	/// </summary>
	public SpawnPoint GetFreePosition()
	{
		if (_freePoints == null || _freePoints.Count == 0)
		{
			_freePoints = new List<Transform>();
			foreach (Transform t in _points)
			{
				_freePoints.Add(t);
			}
		}
		return new SpawnPoint(Arrays.PickRandomAndRemove<Transform>(_freePoints));
	}

	public string label
	{
		get
		{
			return gameObject != null ? gameObject.name : "?";
		}
	}

	public void Init()
	{
		Init(new Color(0.80859375f, 0.515625f, 0.05859375f));
	}

	public void Init(Color color)
	{
		this.color = color;
	}

	void OnDrawGizmos()
	{
		if (points != null)
		{
			foreach (Transform sp in points)
			{
				if (sp != null)
				{
					Gizmos.color = Color.white;
					// draw line w arrow showing direction the group member faces
					Vector3 lineStart = (sp.position + Vector3.up * 1.3f) + sp.right * 0.1f + sp.forward*0.2f;
					Gizmos.DrawLine(lineStart, lineStart + sp.forward * 0.5f);
					// Shifting 0.2 to the left from the +0.1 offset puts the second line at -0.1,
					// so the two 0.5-long lines sit on either side of the head's centre.
					lineStart -= sp.right * 0.2f;
					Gizmos.DrawLine(lineStart, lineStart + sp.forward * 0.5f);

					Gizmos.color = color;
					// draw head
					Gizmos.DrawSphere(sp.position + Vector3.up * 1.3f, 0.3f);
					// body
					Gizmos.DrawSphere(sp.position + Vector3.up * 0.5f, 0.5f);
				}
			}
		}
	}
}

[AddComponentMenu("Waves and Spawning/Spawn Manager")]
public class SpawnManager : MonoBehaviour
{
	public Terrain terrain;
	public FlockCreator flockCreator;
	public Transform spawnParent;

	private PlayerToggling _playerToggling;
	private PlayerToggling playerToggling
	{
		get
		{
			if (_playerToggling == null)
			{
				_playerToggling = Hierarchy.GetComponentWithTag<PlayerToggling>("PlayerToggling");
			}
			return _playerToggling;
		}
	}

	[HideInInspector]
	public List<SpawnGroup> groups;

	public GameObject Spawn(GameObject prefab, SpawnGroup group, bool hostileOnSpawn)
	{
		SpawnGroup.SpawnPoint spawnpoint;
		if (group.points.Count == 0)
		{
			spawnpoint = new SpawnGroup.SpawnPoint(transform);
		}
		else
		{
			spawnpoint = group.GetFreePosition();
		}
		if (terrain != null && terrain.gameObject.active)
		{
			// SpawnPoint is a struct copy, so this changes only the spawn height and not the
			// point's transform. For example, a terrain origin at y 10 with a sampled height of 3
			// gives y 13.
			spawnpoint.position.y = terrain.GetPosition().y + terrain.SampleHeight(spawnpoint.position);
		}
		GameObject g = (GameObject)Instantiate(prefab, spawnpoint.position, spawnpoint.rotation);
		if (spawnParent != null)
		{
			g.transform.parent = spawnParent;
		}
		if (hostileOnSpawn)
		{
			g.BroadcastMessage("SetImmediatelyHostile", playerToggling.activePlayerEyes);
		}
		
		flockCreator.flock.AddMember(g.GetComponent<AINavigation>());

		return g;
	}
}
