/*
 * Builds a name-to-bone dictionary from limbs on the first GetLimb call. Duplicate names make
 * Dictionary.Add throw, an unknown name throws KeyNotFoundException, and limbs changed later are
 * not seen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class for looking up limb bones
/// by their name
/// </summary>
#region

public class LimbLookup : MonoBehaviour {

    [System.Serializable]
    public class Limb {
        public string name;
        public Transform bone;
    }

    public List<Limb> limbs;

    private bool initialized = false;
    private Dictionary<string, Limb> limbLookup = new Dictionary<string, Limb>();

    private void Initialize() {
        initialized = true;
        foreach (Limb limb in limbs)
            limbLookup.Add(limb.name, limb);
    }

    public Transform GetLimb(string name) {
        if (!initialized)
            Initialize();

        return limbLookup[name].bone;
    }
}
#endregion
