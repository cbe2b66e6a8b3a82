/*
 * Spawns prefab instances through one PrefabCycle per prefab and remembers which cycle made each
 * instance, so Destroy can hand it back to that cycle. The static instance is found in the scene
 * or created on a new GameObject on first use, and is forgotten when disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class CyclicPrefabSpawner : MonoBehaviour {

    static CyclicPrefabSpawner _instance;

    /// <summary>
    /// Looked up (or made) again whenever there is none, so a new scene gets its own spawner.
    /// </summary>
    public static CyclicPrefabSpawner instance
    {
        get
        {
            if ( _instance == null )
            {
                _instance = FindObjectOfType( typeof(CyclicPrefabSpawner) ) as CyclicPrefabSpawner;
                if ( _instance == null ) {
                    GameObject creator = new GameObject("PrefabSpawner");
                    _instance = creator.AddComponent<CyclicPrefabSpawner>();
                }
            }
            return _instance;
        }
    }

    Dictionary<GameObject, PrefabCycle> prefabCycles = new Dictionary<GameObject, PrefabCycle>();
    Dictionary<GameObject, PrefabCycle> objectToCycles = new Dictionary<GameObject, PrefabCycle>();

    void OnDisable()
    {
        _instance = null;
    }

    PrefabCycle GetCycle( GameObject prefab ) {
        // A cycle is made the first time a prefab is mentioned, so SetMaximum or SetRespawnMessage
        // may be called before any spawn.
        if( !prefabCycles.ContainsKey( prefab ) ) {
            prefabCycles.Add( prefab, new PrefabCycle( prefab ) );
        }

        return prefabCycles[ prefab ];
    }

    public void SetRespawnMessage( GameObject prefab, bool to ) {
        PrefabCycle cycle = GetCycle( prefab );
        cycle.sendRespawnMessage = to;
    }

    public void SetMaximum( GameObject prefab, int max ) {
        PrefabCycle cycle = GetCycle( prefab );
        cycle.maximum = max;
    }

    public void Destroy( GameObject spawn ) {
        // An object not made through SpawnPrefab throws KeyNotFoundException here.
        objectToCycles[ spawn ].Destroy( spawn );
    }

    public GameObject SpawnPrefab( GameObject prefab, Vector3 position, Quaternion rotation ) {
        PrefabCycle cycle = GetCycle( prefab );
        GameObject spawn = cycle.SpawnPrefab( position, rotation );
        // Respawn is sent on every spawn, whether or not the instance has been seen before.
        spawn.SendMessage( "Respawn", null, SendMessageOptions.DontRequireReceiver );
        // An instance already recorded is not added again, since Dictionary.Add would throw on the
        // duplicate key.
        if (!objectToCycles.ContainsKey(spawn))
        {
            objectToCycles.Add(spawn, cycle);
        }
        return spawn;
    }
}
