using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Fades out objects that block the line of sight of the camera
public class ObjectFading : MonoBehaviour
{
    public Material transparentMaterial;

    private List<Collider> del = new List<Collider>(4);

    //the keys are the occluders
    private Dictionary<Collider, bool> occluders = new Dictionary<Collider, bool>();
    private Dictionary<Renderer, Material> materials = new Dictionary<Renderer, Material>();
    // The number of each renderer's latest fade; an earlier fade still running stops where it is.
    private Dictionary<Renderer, int> fades = new Dictionary<Renderer, int>();

    public void DoOcclusion(Vector3 pos, Vector3 to)
    {
        //get all of the occluders that block line-of-sight between pos and to
        Vector3 dif = to - pos;
        // The ray starts two segment lengths behind pos and runs three lengths, so it reaches
        // exactly to 'to'. With pos at 0 and to at 10 it covers -20 to 10, and occluders behind
        // the camera are caught too.
        RaycastHit[] objectsInView = Physics.RaycastAll(
            pos - dif * 2, dif.normalized, dif.magnitude * 3, Physical.GetLayer("CameraOccluder").value);

        foreach (RaycastHit hit in objectsInView)
        {
            //if the object isn't in the hashmap, add it and fire our enterview event
            if (!occluders.ContainsKey(hit.collider))
            {
                // The bool value is never read, so the dictionary is used as a set of occluders
                // currently in view.
                occluders.Add(hit.collider, false);
                OnEnterView(hit.collider);
            }
        }

        // Removals are collected first and applied afterwards, because the dictionary cannot be
        // changed while its keys are being enumerated.
        del.Clear();
        //cleanup any objects that are still in the hashmap but no longer showing up in the raycast collisions
        foreach (Collider c in occluders.Keys)
        {
            bool found = false;
            foreach (RaycastHit hit in objectsInView)
                if (hit.collider == c)
                    found = true;

            //if we didn't get a raycast collision, exit the view
            if (!found)
            {
                del.Add(c);
                OnExitView(c);
            }
        }

        //Remove objects from the hashmap if they aren't protruding into the camera's view
        foreach (Collider c in del)
        {
            occluders.Remove(c);
        }
    }

    /// <summary>
    /// Every tracked occluder fades back, and tracking is emptied.
    /// </summary>
    public void Clear()
    {
        foreach (Collider c in occluders.Keys)
        {
            OnExitView(c);
        }

        occluders.Clear();
    }

    private void OnEnterView(Collider c)
    {
        foreach (Renderer r in c.GetComponentsInChildren<Renderer>())
        {
            // The first shared material seen for a renderer is kept, so repeated entries still
            // restore the material it started with.
            if (!materials.ContainsKey(r))
                materials.Add(r, r.sharedMaterial);
        
            r.material = transparentMaterial;
            // The transparent material takes over the original's properties but starts fully
            // opaque, then fades to 0.2 alpha over 0.2 seconds.
            r.material.CopyPropertiesFromMaterial(materials[r]);
            r.material.color = new Color(r.material.color.r, r.material.color.g, r.material.color.b, 1);
            StartCoroutine(FadeTo(r, 0.2f, 0.2f));
        }
    }

    private void OnExitView(Collider c)
    {
        // The collider may have been destroyed while it was still in view, so it is checked before
        // its renderers are touched.
        if (c && c.gameObject)
        foreach (Renderer r in c.GetComponentsInChildren<Renderer>())
        {
            StartCoroutine(Exit(r, 1, 0.2f));
        }
    }

    IEnumerator Exit(Renderer r, float to, float duration)
    {
        Coroutine fade = StartCoroutine(FadeTo(r, to, duration));
        int exit = fades[r];
        yield return fade;
        // The original shared material is put back only after the fade to full opacity has
        // finished, unless the occluder came back into view meanwhile. The transparent copy goes.
        if (fades[r] == exit)
        {
            Destroy(r.material);
            r.sharedMaterial = materials[r];
        }
    }

    IEnumerator FadeTo(Renderer r, float to, float duration)
    {
        int fade;
        fades.TryGetValue(r, out fade);
        fades[r] = ++fade;
        Timer timer = new Timer(duration);
        Color c = r.material.color;
        float from = c.a;
        while (timer && fades[r] == fade)
        {
            // Alpha is interpolated from the value at the start of the fade, so a fade that begins
            // mid-way continues from the current alpha.
            c.a = Mathf.Lerp(from, to, timer.progress);
            r.material.color = c;
            yield return null;
        }
        if (fades[r] != fade)
            yield break;
        // The target alpha is set exactly once the timer runs out, whatever the progress was on
        // the last frame.
        c.a = to;
        r.material.color = c;
    }
}
