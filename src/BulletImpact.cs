using UnityEngine;
using System.Collections.Generic;

public class BulletImpact : MonoBehaviour {
    public List<SoundSet> impactSets = new List<SoundSet>();

    /// <summary>
    /// Plays the sound and spawns the effect matching the tag of the surface that was hit
    /// </summary>
    /// <param name="impactTag"></param>
    /// <param name="impactPoint"></param>
    public void Impact (string impactTag, Vector3 impactPoint) {
        // Get the SoundSet with impactTag
        SoundSet impactSet = impactSets.Find ( s => s.surfaceTag == impactTag );
        
        // Only the first set whose surfaceTag matches is used; an unmatched tag plays nothing and
        // spawns nothing.
        if (impactSet != null)
        {
            // A set with no sound IDs still spawns its prefab.
            if (impactSet.soundIDs.Count > 0 )
            {
                string soundID = Arrays.PickRandom (impactSet.soundIDs);
                ManagedClip clip = ManagedAudio.GetClip( soundID );
                // A sound ID that resolves to no clip is skipped silently.
                if (clip != null)
                {
                    clip.PlayOnce (impactPoint);
                }
            }
            
            if (impactSet.impactPrefab != null)
                Instantiate (impactSet.impactPrefab, impactPoint, Quaternion.identity);
        }
    }
}
