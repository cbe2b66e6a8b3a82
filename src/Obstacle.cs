/*
 * At Start, moves the object to the Obstacle layer and turns the box collider's local bounds into
 * four flat faces in world space at height zero. GetFace picks the face whose normal matches a hit
 * normal, and the selection gizmo shows each face's two waypoints offset by distanceFromFace.
 */
using UnityEngine;
using System.Collections.Generic;

public class Obstacle : MonoBehaviour {
    List<Face> faces;
    public float distanceFromFace = 2.5f;
    public float minimumAngle = 0.8f;
    void Start() {
        gameObject.layer = LayerMask.NameToLayer("Obstacle");

        faces = new List<Face>(4);
        BoxCollider box = (BoxCollider)collider;
        Bounds b = new Bounds(box.center, box.size);
        // The corners go round the rectangle in order (max x side, min z side, min x side, max z
        // side), each face starting where the previous one ends, so all four share one winding.
        Face f = new Face(GetProjection(b.max.x, b.max.z),
            GetProjection(b.max.x, b.min.z));
        faces.Add(f);
        f = new Face(GetProjection(b.max.x, b.min.z),
            GetProjection(b.min.x, b.min.z));
        faces.Add(f);
        f = new Face(GetProjection(b.min.x, b.min.z),
            GetProjection(b.min.x, b.max.z));
        faces.Add(f);
        f = new Face(GetProjection(b.min.x, b.max.z),
            GetProjection(b.max.x, b.max.z));
        faces.Add(f);
    }

    Vector3 GetProjection(float x, float z) {
        // TransformPoint applies the object's position, rotation and scale; y is then zeroed so
        // every face lies on the ground plane.
        Vector3 v = new Vector3(x, 0, z);
        v = transform.TransformPoint(v);
        v.y = 0;
        return v;
    }

    public Face GetFace(Vector3 hitNormal) {
        hitNormal.y = 0;
        foreach (Face a in faces) {
            // Returns the first face with a dot above minimumAngle; hitNormal is flattened but not
            // renormalized, so a tilted normal gives a smaller dot and may match none, giving
            // null.
            if (Vector3.Dot(hitNormal, a.normal) > minimumAngle) return a;
        }
        return null;
    }

    void OnDrawGizmosSelected() {
        if (faces == null) return;
        foreach (Face f in faces) {
            Vector3 wpA, wpB;
            f.GetWaypoints(out wpA, out wpB, distanceFromFace);
            Gizmos.DrawSphere(wpA, 0.3f);
            Gizmos.DrawSphere(wpB, 0.3f);
        }
    }
}
