/*
 * Keeps an editable mesh of walkable polygons and tracks which polygon each registered navigator
 * stands in. Polygons refer to edges by index into the mesh's edges list, and edges refer to
 * vertices by index. Removed entries are only flagged unused, so the Create methods can reuse
 * their slots without shifting any stored index. All live meshes sit in a static list that Awake
 * and OnEnable fill and OnDisable empties, and the static lookups, registration and the per-frame
 * Update all search that list. Awake must run in play mode before registration, because it creates
 * the navigator lists that RegisterNavigator and RegisterStatic fill.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class NavigationMesh : MonoBehaviour {
    /// <summary>
    /// ClampMoveVector turns any result shorter than this length into a zero vector.
    /// </summary>
    public float numericInstabilityThreshold = .01f;
    /// <summary>
    /// NavigationPolygon.ClampMoveVector pulls a blocked stop point back by this distance along the
    /// move direction.
    /// </summary>
    public float edgeOffset = .1f;

    public float scale = 10f;

    public List<PolygonEdge> edges = new List<PolygonEdge>();
    public List<PolygonVertex> vertices = new List<PolygonVertex>();
    public List<NavigationPolygon> polygons = new List<NavigationPolygon>();
    /// <summary>
    /// Scratch list reused by FindPolygonsByDistance, so a list it returned is overwritten by the
    /// next call on this mesh.
    /// </summary>
    private List<NavigationPolygon> poly = new List<NavigationPolygon>();
    public Transform connectedTransform;
    public float gizmoAlpha = .2f;

    /// <summary>
    /// Registry of live meshes that every static lookup walks.
    /// </summary>
    private static List<NavigationMesh> meshes = new List<NavigationMesh>();

    private List<NavigationMesh> _neighbours;

    /// <summary>
    /// Scratch list that Subscribe uses to collect destroyed meshes before removing them.
    /// </summary>
    private static List<NavigationMesh> del = new List<NavigationMesh>();

    /// <summary>
    /// Adjacent meshes, taken from used edges flagged meshSwitch whose neighbour owner is another
    /// mesh, with each mesh listed once. The list is built on first read and kept, so it does not
    /// reflect edges changed afterwards.
    /// </summary>
    public List<NavigationMesh> neighbours {
        get {
            if (_neighbours == null) {
                _neighbours = new List<NavigationMesh>();

                foreach (PolygonEdge e in edges) {
                    if (e.used) {
                        if (e.meshSwitch) {
                            if (e._neighbourOwner != this) {
                                if (!_neighbours.Contains(e._neighbourOwner)) {
                                    _neighbours.Add(e._neighbourOwner);
                                }
                            }
                        }
                    }
                }
            }
            return _neighbours;
        }
    }

    private Transform _cachedTransform;

    /// <summary>
    /// Resolves to connectedTransform when one is set, otherwise to this object's transform. The
    /// choice is made on first read and kept.
    /// </summary>
    public Transform cachedTransform {
        get {
            if (_cachedTransform == null) {
                _cachedTransform = connectedTransform == null ? transform : connectedTransform;
            }
            return _cachedTransform;
        }
    }

    /// <summary>
    /// Both lists are created only by Awake in play mode.
    /// </summary>
    List<Navigator> navigators;
    List<Navigator> statics;

    public List<Navigator> staticObjects {
        get {
            return statics;
        }
    }

    /// <summary>
    /// Shared by all meshes. Each play-mode Awake assigns a fresh list, so the list holds only
    /// objects registered after the most recent mesh Awake.
    /// </summary>
    static List<GameObject> allGameObjects;

    public static List<GameObject> allNavigators {
        get {
            return allGameObjects;
        }
    }

    /// <summary>
    /// Creates a 10 by 10 square centred on the mesh's position and makes it the selection.
    /// </summary>
    public void AddPolygon() {
        Vector3 position = transform.position;
        selected = CreatePolygon();
        selected.Initialize(this, position);
    }

    /// <summary>
    /// Creates a polygon grown outward from edge e of the neighbour and welded to it, then selects
    /// it.
    /// </summary>
    public void AddPolygon(NavigationPolygon neighbour, PolygonEdge e) {
        selected = CreatePolygon();
        selected.Initialize(this, neighbour, e);
    }

    /// <summary>
    /// Frees each edge of the polygon and unlinks its partner edge. UpdateUsedVertices then frees
    /// every vertex that no used edge still references. The polygon slot is only flagged unused, so
    /// CreatePolygon can hand it out again.
    /// </summary>
    public void RemovePolygon(NavigationPolygon polygon) {
        if (polygon == selected) {
            selected = null;
        }

        foreach (int edge in polygon.privateEdges) {
            RemoveEdge(edge);
        }

        UpdateUsedVertices();

        polygon.used = false;
    }

    /// <summary>
    /// Flags every vertex and edge as freed before the lists are emptied, so partner edges lose
    /// their links to this mesh.
    /// </summary>
    public void Clear() {
        selected = null;
        for (int i = 0; i < vertices.Count; i ++) {
            RemoveVertex(i);
        }
        for (int i = 0; i < edges.Count; i++) {
            RemoveEdge(i);
        }

        polygons.Clear();
        vertices.Clear();
        edges.Clear();
    }

    /// <summary>
    /// Sets y to 0 in whatever space the vertex positions are stored in.
    /// </summary>
    public void Flatten() {
        foreach (PolygonVertex vertex in vertices) {
            vertex.position = new Vector3(vertex.position.x, 0, vertex.position.z);
        }
    }

    private void RemoveVertex(int index) {
        vertices[index].Clean();
        vertices[index].used = false;
    }

    /// <summary>
    /// Clears the back-link on the partner edge so that it no longer points at a freed slot.
    /// </summary>
    private void RemoveEdge(int index) {
        if (edges[index].neighbour != null) {
            edges[index].neighbour.neighbour = null;
        }
        edges[index].used = false;
    }

    /// <summary>
    /// Mark and sweep: first clears every vertex flag, then marks both endpoints of each used edge,
    /// then cleans every vertex left unmarked.
    /// </summary>
    public void UpdateUsedVertices() {
        for (int i = 0; i < vertices.Count; i++) {
            vertices[i].used = false;
        }

        for (int i = 0; i < edges.Count; i++) {
            if (edges[i].used) {
                edges[i].from.used = true;
                edges[i].to.used = true;
            }
        }

        for (int i = 0; i < vertices.Count; i++) {
            if (!vertices[i].used) {
                vertices[i].Clean();
            }
        }
    }

    /// <summary>
    /// Puts the new vertex into the first unused slot, or appends it when there is none, and
    /// returns the slot index. Example: with slots [used, unused, used], slot 1 is overwritten and
    /// 1 is returned.
    /// </summary>
    public int CreateVertex(Vector3 pos) {
        PolygonVertex vtx = new PolygonVertex(this, pos);

        for (int i = 0; i < vertices.Count; i++) {
            if (!vertices[i].used) {
                vertices[i] = vtx;
                return i;
            }
        }

        vertices.Add(vtx);
        return vertices.Count - 1;
    }

    /// <summary>
    /// Uses the same slot reuse as CreateVertex, so edge indices held by polygons stay stable.
    /// </summary>
    public int CreateEdge (NavigationPolygon p, int a, int b) {
        PolygonEdge edge = new PolygonEdge(this, p, a, b);

        for (int i = 0; i < edges.Count; i++) {
            if (!edges[i].used) {
                edges[i] = edge;
                return i;
            }
        }
        edges.Add(edge);

        return edges.Count - 1;
    }

    /// <summary>
    /// A reused polygon keeps its old fields until Initialize rebuilds its outline. A new polygon
    /// starts with used set to true by its field initializer.
    /// </summary>
    public NavigationPolygon CreatePolygon() {

        for (int i = 0; i < polygons.Count; i++) {
            if (!polygons[i].used) {
                polygons[i].used = true;
                return polygons[i];
            }
        }

        NavigationPolygon p = new NavigationPolygon();
        polygons.Add(p);

        return p;
    }

    [HideInInspector]
    public NavigationPolygon selected;

    /// <summary>
    /// Measures the squared distance from the point to the point that Line.ClosestPointOnCurve
    /// returns for each used edge. Returns null when no edge is used.
    /// </summary>
    public PolygonEdge ClosestEdge(Vector3 point) {
        PolygonEdge closestEdge = null;
        Line l;
        float distSqr, t;
        float closestSqr = float.PositiveInfinity;
        foreach (PolygonEdge edge in edges) {
            if (!edge.used) continue;
            l = new Line(edge.from.position, edge.to.position);
            Vector3 closestPt = l.ClosestPointOnCurve(point, 0, out t);
            distSqr = (closestPt - point).sqrMagnitude;
            if (distSqr < closestSqr) {
                closestSqr = distSqr;
                closestEdge = edge;
            }
        }
        return closestEdge;
    }

    /// <summary>
    /// Cache for playerPosition; posInit records whether it has been filled.
    /// </summary>
    Vector3 pos;
    bool posInit = false;

    /// <summary>
    /// Averages the centres of the used polygons on first read and never recomputes them. Example:
    /// centres (0,0,0) and (10,0,0) give (5,0,0). With no used polygon, the value falls back to
    /// transform.position.
    /// </summary>
    public Vector3 playerPosition {
        get {
            if (!posInit) {
                posInit = true;
            int i = 0;
            pos = Vector3.zero;
            foreach (NavigationPolygon q in polygons) {
                if (q.used) {
                    pos += q.playerPosition;
                    i++;
                }
            }
            if (i == 0) {
                pos = transform.position;
            }
            else
            { pos /= i; }
            }
            return pos;
        }
    }

    void Awake() {
        if (Application.isPlaying) {
            allGameObjects = new List<GameObject>();
            navigators = new List<Navigator>();
            statics = new List<Navigator>();
            // Each used polygon must be initialized before Contains and the neighbour lookups
            // work, because Initialize caches its centre, bounding radius and neighbour list.
            foreach (NavigationPolygon p in polygons) {
                if (p.used)
                p.Initialize();

            }
        }
        else {
            // In the editor, polygons are initialized the same way, but the navigator lists are
            // left unset.
            foreach (NavigationPolygon p in polygons) {
                if (p.used)
                p.Initialize();
            }
        }
        Subscribe(this);

    }

    /// <summary>
    /// Returns the first used polygon, in list order, whose Contains accepts the point, or null.
    /// </summary>
    public NavigationPolygon FindQuadForPoint(Vector3 position) {
        foreach (NavigationPolygon p in polygons) {
            if (p.used && p.Contains(position))
                return p;
        }
        return null;
    }

    /// <summary>
    /// Checks meshes in registry order and returns the first match across all of them.
    /// </summary>
    public static NavigationPolygon FindPolygonForPoint(Vector3 position) {
        foreach (NavigationMesh m in meshes) {
            NavigationPolygon p = m.FindQuadForPoint(position);
            if (p != null)
                return p;
        }
        return null;
    }

    public static List<GameObject> GetAllNavigators() {
        return allGameObjects;
    }

    /// <summary>
    /// Compares the navigator against each mesh's averaged playerPosition. Returns null when no
    /// mesh is registered.
    /// </summary>
    public static NavigationMesh FindClosestMesh(Navigator n) {
        NavigationMesh closestMesh = null;
        float closestDistance = float.PositiveInfinity;
        foreach (NavigationMesh m in meshes) {
            float c = Vector3.Distance(m.playerPosition, n.position);
            if (c < closestDistance) {
                closestMesh = m;
                closestDistance = c;
            }
        }
        return closestMesh;
    }

    /// <summary>
    /// Sorts the shared static list in place and returns it, so the order of allMeshes changes as
    /// well.
    /// </summary>
    public static List<NavigationMesh> FindMeshesByDistance(Navigator n) {
        NavMeshSorter sorter = new NavMeshSorter(n.position);
        meshes.Sort(sorter);
        return meshes;
    }

    /// <summary>
    /// Only used polygons go into the reused buffer before it is sorted by distance from the
    /// navigator.
    /// </summary>
    public List<NavigationPolygon> FindPolygonsByDistance(Navigator n) {
        NavPolySorter sorter = new NavPolySorter(n.position);
        poly.Clear();
        foreach(NavigationPolygon p in polygons) {
            if (p.used) {
                poly.Add(p);
            }
        }
        poly.Sort(sorter);
        return poly;
    }

    /// <summary>
    /// Unlike FindPolygonsByDistance, this loop does not filter on the used flag.
    /// </summary>
    public NavigationPolygon FindClosestPolygon(Navigator n) {
        NavigationPolygon closestPoly = null;
        float closestDistance = float.PositiveInfinity;
        foreach (NavigationPolygon p in polygons) {
            float c = Vector3.Distance(p.playerPosition, n.position);
            if (c < closestDistance) {
                closestPoly = p;
                closestDistance = c;
            }
        }
        return closestPoly;
    }

    /// <summary>
    /// On a hit, it sets the navigator's ownerMesh and currentPolygon together.
    /// </summary>
    private static NavigationMesh FindMesh(Navigator n) {
        foreach (NavigationMesh m in meshes) {
            NavigationPolygon p = m.FindQuadForPoint(n.position);
            if (p != null) {
                n.ownerMesh = m;
                n.currentPolygon = p;
                return m;
            }
        }
        // When no mesh contains the point, the navigator is owned by the mesh with the nearest
        // centre and has no polygon.
        n.ownerMesh = FindClosestMesh(n);
        n.currentPolygon = null;
        return n.ownerMesh;
    }

    public static List<NavigationMesh> allMeshes {
        get {
            return meshes;
        }
    }

    /// <summary>
    /// Unity's bool conversion is false for destroyed objects, so the double negation skips live
    /// entries and collects destroyed ones. They are removed after the loop.
    /// </summary>
    private static void Subscribe(NavigationMesh m) {
        del.Clear();
        for (int i = 0; i < meshes.Count; i++) {
            if (!!meshes[i])
            continue;
            del.Add(meshes[i]);
        }
        foreach(NavigationMesh x in del) {
            meshes.Remove(x);
        }
        // Appends without a duplicate check. OnEnable checks membership before calling here.
        meshes.Add(m);
    }

    void OnEnable() {
        if (!meshes.Contains(this))
            Subscribe(this);
    }

    void OnDisable() {
        meshes.Remove(this);
    }

    /// <summary>
    /// Registers the navigator with the mesh FindMesh picks, marks it active and records its
    /// connected GameObject once in the shared list.
    /// </summary>
    public static NavigationMesh RegisterNavigator(Navigator n) {
        NavigationMesh m = FindMesh(n);
        if (m != null) {
            m.navigators.Add(n);
            n.currentMesh = m;
            n.isActive = true;
            if (n.connectedGameObject != null) {
                GameObject obj = n.connectedGameObject;
                if (!allGameObjects.Contains(obj))
                    allGameObjects.Add(obj);
            }
        }
        return m;
    }

    /// <summary>
    /// Statics are stored separately from navigators and are not marked active, so Update never
    /// re-locates them.
    /// </summary>
    public static NavigationMesh RegisterStatic(Navigator n) {
        NavigationMesh m = FindMesh(n);
        if (m != null) {
            m.statics.Add(n);
            n.currentMesh = m;
        }
        return m;
    }

    /// <summary>
    /// Drops the connected GameObject from the shared list, then clears every mesh and polygon
    /// reference on the navigator.
    /// </summary>
    public void UnregisterNavigator(Navigator n) {
        if (n.connectedGameObject != null) {
            GameObject obj = n.connectedGameObject;
            if (allGameObjects.Contains(obj))
                allGameObjects.Remove(obj);
        }
        navigators.Remove(n);
        n.ownerMesh = null;
        n.currentPolygon = null;
        n.currentMesh = null;
    }

    public void UnregisterStatic(Navigator n) {
        statics.Remove(n);
        n.ownerMesh = null;
        n.currentPolygon = null;
        n.currentMesh = null;
    }

    /// <summary>
    /// Returns the part of moveVector the navigator may travel without leaving walkable polygons.
    /// </summary>
    public Vector3 ClampMoveVector(Navigator n, Vector3 moveVector, bool slide) {
        Vector3 clampedVector;
        if (n.currentPolygon == null) {
            // With no current polygon, the move is allowed only if its destination lies in a
            // polygon of this mesh, and that polygon becomes current.
            n.currentPolygon = FindQuadForPoint(n.position + moveVector);
            if (n.currentPolygon == null)
                clampedVector = Vector3.zero;
            else
                clampedVector = moveVector;
        }
        else {
            clampedVector = n.currentPolygon.ClampMoveVector(n.position, moveVector, n, slide);
        }
        // Example: with the default threshold of .01, a clamped move of length .005 returns zero.
        if (clampedVector.magnitude < numericInstabilityThreshold) {
            clampedVector = Vector3.zero;
        }
        return clampedVector;
    }


    /// <summary>
    /// Swaps in the given layer mask so the polygons' CanMoveTo checks use it. The navigator's own
    /// mask is restored afterwards.
    /// </summary>
    public Vector3 ClampMoveVector(Navigator n, Vector3 moveVector, bool slide, int travelLayer) {
        Vector3 clampedVector;
        int originalLayers = n.travelLayers;
        n.travelLayers = travelLayer;
        clampedVector = ClampMoveVector(n, moveVector, slide);
        n.travelLayers = originalLayers;
        return clampedVector;
    }

    /// <summary>
    /// Runs in play mode only and re-locates each active navigator registered here.
    /// </summary>
    void Update() {
        if (Application.isPlaying) {
            foreach (Navigator n in navigators) {
                if (!n.isActive) continue;
                Vector3 pos = n.position;
                NavigationPolygon oldCurrentPolygon = n.currentPolygon;
                // Searches in order of cost: the current polygon, then its direct neighbours, then
                // every polygon of this mesh.
                if (n.currentPolygon == null || !n.currentPolygon.Contains(pos)) {
                    bool foundInNeighbour = false;
                    if (n.currentPolygon != null) {
                        foreach (NavigationPolygon neighbour in n.currentPolygon.neighbours) {
                            if (neighbour.Contains(pos)) {
                                foundInNeighbour = true;
                                n.currentPolygon = neighbour;
                                break;
                            }
                        }
                    }
                    if (!foundInNeighbour) {
                        n.currentPolygon = FindQuadForPoint(pos);
                    }

                    // A navigator that must stay on the mesh is snapped back. Up to 3 nearest
                    // meshes and up to 3 nearest polygons in each are tried, so at most 9
                    // candidates.
                    if (n.currentPolygon == null && n.forceOnMesh) {
                        List<NavigationMesh> meshesByDistance = FindMeshesByDistance(n);
                        Vector3 newPosition = Vector3.zero;
                        int bestMeshCount = Mathf.Min(3, meshesByDistance.Count);
                        float shortestDistance = float.PositiveInfinity;
                        NavigationPolygon shortestPolygon = null;
                        NavigationMesh shortestMsh = null;
                        for (int i = 0; i < bestMeshCount; i++) {
                            List<NavigationPolygon> polygonsByDistance = meshesByDistance[i].FindPolygonsByDistance(n);
                            int bestPolyCount = Mathf.Min(3, polygonsByDistance.Count);
                            for (int j = 0; j < bestPolyCount; j++) {
                                NavigationPolygon closestQuad = polygonsByDistance[j];
                                // Casts from the polygon's centre to the navigator.
                                // GetIntersectPoint yields the first boundary crossing, and the
                                // crossing nearest the navigator wins.
                                Line l = new Line(closestQuad.playerPosition, n.position);
                                Vector3 pt;
                                if (closestQuad.GetIntersectPoint(l, out pt)) {
                                    float dist = Vector3.Distance(pt, n.position);
                                    if (dist < shortestDistance) {
                                        shortestDistance = dist;
                                        newPosition = pt;
                                        shortestPolygon = closestQuad;
                                        shortestMsh = meshesByDistance[i];
                                    }
                                }
                            }
                        }
                        // If no candidate produced a crossing, the navigator stays where it is
                        // with no polygon.
                        if (shortestDistance < float.PositiveInfinity) {
                            n.position = newPosition;
                            n.currentMesh = shortestMsh;
                            n.currentPolygon = shortestPolygon;
                        }
                    }
                    else if (n.currentPolygon == null) {
                        FindMesh(n);
                    }
                }

                // currentMesh follows the owner of the new polygon, which can be a neighbouring
                // mesh.
                if (n.currentPolygon != oldCurrentPolygon && n.currentPolygon != null) {
                    n.currentMesh = n.currentPolygon.owner;
                }
            }
        }
    }


    /// <summary>
    /// Depth-first search over mesh adjacency. visited is shared across the recursion so that
    /// cycles end.
    /// </summary>
    bool Search(NavigationMesh b, List<NavigationMesh> visited) {
        visited.Add(this);
        foreach(NavigationMesh m in neighbours) {
            if (m == b) {
                return true;
            }
            if (!visited.Contains(m)) {
                if (m.Search(b, visited)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A mesh is connected to itself. A mesh with no neighbours ends the check before any search.
    /// </summary>
    public static bool AreConnected(NavigationMesh a, NavigationMesh b) {
        if (a == b)
        return true;
        if (a.neighbours.Count == 0 || b.neighbours.Count == 0)
        return false;
        return a.Search(b, new List<NavigationMesh>());
    }

    /// <summary>
    /// Draws every used edge in yellow and, while playing, the mesh centre as a translucent red
    /// sphere.
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.color = new Color(1f, 0, 0, gizmoAlpha);
        if (Application.isPlaying)
        Gizmos.DrawSphere(playerPosition, 1f);
        Gizmos.color = new Color(1f, 1f, 0f, gizmoAlpha);


        foreach (PolygonEdge edge in edges) {
            if (!edge.used) continue;
            Gizmos.DrawLine(edge.from.position, edge.to.position);
        }
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = new Color(1f, 0, 0, 1f);
        if (Application.isPlaying)
        Gizmos.DrawSphere(playerPosition, 1f);
    }
    
    /// <summary>
    /// The count includes unused polygon slots.
    /// </summary>
    public override string ToString() {
        string s = "quads: " + polygons.Count + ":\n";
        foreach(NavigationPolygon p in polygons) {
            if (p != null)
                s += p.ToString() + "\n";
            else
                s += "<bugged quad>\n";
        }
        return s;
    }
}
