/*
 * Represents one walkable polygon as an A* node whose outline is an ordered loop of edge indices
 * into its owning NavigationMesh. Editor helpers build a square outline, or one grown off a
 * neighbour's edge, and weld, unweld or split edges by creating vertices and edges through the
 * owner. At runtime, Initialize must run first to cache the local centre, bounding radius and
 * neighbour list that Contains, the A* callbacks and ClampMoveVector rely on. Movement and line
 * queries map points through Math.ToYPlane and test them against each edge with LineIntersect2D
 * and InverseLineIntersect2D, passing control to adjacent polygons through connected edges.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NavigationPolygon : AStarNode {
    public string name = "unnamed";

    /// <summary>
    /// Bit mask checked by CanMoveTo. Example: blockLayers 0b0100 against travelLayers 0b0110 gives
    /// 0b0100, which is not zero, so the polygon is blocked.
    /// </summary>
    public int blockLayers = 0;

    public NavigationMesh owner;

    /// <summary>
    /// Indices into owner.edges, kept in loop order around the outline.
    /// </summary>
    public List<int> privateEdges = new List<int>();

    /// <summary>
    /// Centre in the local space of the owner's cachedTransform, set by Initialize.
    /// </summary>
    private Vector3 _position;

    public bool used = true;

    /// <summary>
    /// Scratch buffer returned by GetUniqueVertices and overwritten on each call.
    /// </summary>
    List<PolygonVertex> tempVtx = new List<PolygonVertex>();

    /// <summary>
    /// Collects the endpoints of all edges in first-seen order, with each vertex listed once.
    /// </summary>
    public List<PolygonVertex> GetUniqueVertices() {
        tempVtx.Clear();
        for (int i = 0; i < privateEdges.Count; i++) {
            if (!tempVtx.Contains(GetEdge(i).from)) {
                tempVtx.Add(GetEdge(i).from);
            }
            if (!tempVtx.Contains(GetEdge(i).to)) {
                tempVtx.Add(GetEdge(i).to);
            }
        }
        return tempVtx;
        }

    /// <summary>
    /// Converts the cached local centre back to world space, so it follows the owner's transform as
    /// it moves.
    /// </summary>
    public Vector3 playerPosition {
        get {
            return owner.cachedTransform.TransformPoint(_position);
        }
    }

    //Two times the vertex count, cause each vertex has two edges linked on it.
    public Vector3 editorPosition {
        // Example: a square with corners at x 5 and 15 and z ±5 sums to (80,0,0) over 8 endpoints,
        // giving (10,0,0).
        get {
            if (GetEdge(0) == null)
                return Vector3.zero;
            Vector3 pos = Vector3.zero;
            for (int i = 0; i < privateEdges.Count; i ++) {
                pos += GetEdge(i).from.position;
                pos += GetEdge(i).to.position;
            }
            return pos / (privateEdges.Count * 2);
        }
    }

    /// <summary>
    /// True as soon as any one edge of the outline is connected.
    /// </summary>
    public bool connected {
        get {
            for (int i = 0; i < privateEdges.Count; i ++) {
                if (GetEdge(i).connected)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Maps a loop position to the owner's edge and logs the polygon and parent name when the
    /// stored index lies past the end of the list.
    /// </summary>
    public PolygonEdge GetEdge(int index) {
        if (privateEdges[index] >= owner.edges.Count) {
            Debug.Log("Incorrect index in: " + name + " " + owner.transform.parent.name, owner.gameObject);
        }
        return owner.edges[privateEdges[index]];
    }

    List<AStarNode> _neighbours;

    public List<AStarNode> neighbours {
        get {
            return _neighbours;
        }
    }

    /// <summary>
    /// Movement is refused when the target polygon's blockLayers share any bit with the traveller's
    /// travelLayers.
    /// </summary>
    public bool CanMoveTo(AStarNode neighbour, AStarTraveller traveller) {
        return (((NavigationPolygon)neighbour).blockLayers & traveller.travelLayers) == 0;
    }
    
    /// <summary>
    /// The A* cost runs from the midpoint of the edge shared with from to the midpoint of the edge
    /// shared with to. The centre is used when there is no from. The result is infinite when to is
    /// not adjacent. Example: shared edge midpoints (0,0,0) and (3,0,4) give 5.
    /// </summary>
    public float DistanceTo(AStarNode to, AStarNode from, AStarTraveller traveller) {
        //"to" is not neccisarily a neighbour
        //"from" is guaranteed a neighbour
        PolygonEdge neighbourToFrom = null;
        PolygonEdge neighbourToTo = null;
        for(int i = 0; i < privateEdges.Count; i ++) {
            PolygonEdge e = GetEdge(i);
            if (e.connected) {
                if (neighbourToFrom == null && from != null) {
                    if (object.ReferenceEquals(e.neighbour.polygon, from)) {
                        neighbourToFrom = e.neighbour;
                    }
                }
                if (neighbourToTo == null)
                if (object.ReferenceEquals(e.neighbour.polygon, to))
                    neighbourToTo = e.neighbour;
            }
        }
        Vector3 fromCenter;
        if (neighbourToFrom == null) {
            fromCenter = playerPosition;
        }
        else {
            fromCenter = (neighbourToFrom.from.position + neighbourToFrom.to.position) / 2f;
        }
        if (neighbourToTo == null)
            return float.PositiveInfinity;
        Vector3 toCenter = (neighbourToTo.from.position + neighbourToTo.to.position) / 2f;
        return Vector3.Distance(fromCenter, toCenter);
    }

    /// <summary>
    /// Heuristic: straight-line distance between the two centres.
    /// </summary>
    public float EstimatedDistanceTo(AStarNode goal) {
        return Vector3.Distance(((NavigationPolygon)goal).playerPosition, playerPosition);
    }

    /// <summary>
    /// Corners are (5,5), (5,-5), (-5,-5) and (-5,5) in x and z around pos, which makes a 10 by 10
    /// square.
    /// </summary>
    void InitializeEdges (Vector3 pos) {
        InitializeEdges(pos + (Vector3.right + Vector3.forward) * 5, pos + (Vector3.right - Vector3.forward) * 5, pos + (-Vector3.right - Vector3.forward) * 5, pos + (-Vector3.right + Vector3.forward) * 5);
    }

    /// <summary>
    /// Builds four new vertices and the loop A→B→C→D→A. privateEdges is cleared first so that a
    /// reused polygon starts from an empty outline.
    /// </summary>
    void InitializeEdges(Vector3 a, Vector3 b, Vector3 c, Vector3 d) {
        privateEdges.Clear();

        int vertexA, vertexB, vertexC, vertexD;
        vertexA = owner.CreateVertex(a);
        vertexB = owner.CreateVertex(b);
        vertexC = owner.CreateVertex(c);
        vertexD = owner.CreateVertex(d);

        int edgeAB, edgeBC, edgeCD, edgeDA;

        edgeAB = owner.CreateEdge(this, vertexA, vertexB);
        edgeBC = owner.CreateEdge(this, vertexB, vertexC);
        edgeCD = owner.CreateEdge(this, vertexC, vertexD);
        edgeDA = owner.CreateEdge(this, vertexD, vertexA);

        privateEdges.Add(edgeAB);
        privateEdges.Add(edgeBC);
        privateEdges.Add(edgeCD);
        privateEdges.Add(edgeDA);
    }

    public void Initialize(NavigationMesh master, Vector3 pos) {
        owner = master;

        InitializeEdges(pos);
    }

    /// <summary>
    /// Example: edge e from (0,0,0) to (10,0,0) with neighbour centre (5,0,5). dir (-5,0,-5)
    /// reflects to (5,0,-5), so refl is (5,0,-5) and the outward direction is (0,0,-1). The new
    /// corners are (10,0,0), (0,0,0), (0,0,-10) and (10,0,-10), away from the neighbour.
    /// </summary>
    public void Initialize(NavigationMesh master, NavigationPolygon neighbour, PolygonEdge e) {
        owner = master;

        Vector3 dir = e.from.position - neighbour.editorPosition;
        Vector3 edgeDir = (e.to.position - e.from.position).normalized;
        Vector3 refl = e.from.position + Vector3.Reflect(dir, edgeDir);

        InitializeEdges(e.to.position, e.from.position, e.from.position + (refl - neighbour.editorPosition).normalized * 10f, e.to.position + (refl - neighbour.editorPosition).normalized * 10f);

        // Edge 0 runs from e.to to e.from, opposite to e, which matches the pairing Weld checks:
        // a.from against b.to.
        Weld(GetEdge(0), e);
    }

    /// <summary>
    /// Accepts the pair only if each endpoint of aEdge passes Validate against the opposite
    /// endpoint of bEdge.
    /// </summary>
    public static bool CheckWeld(PolygonEdge aEdge, PolygonEdge bEdge) {
        if (!aEdge.from.Validate(bEdge.to.position))
        return false;
        if (!aEdge.to.Validate(bEdge.from.position))
        return false;

        return true;
    }

    //Welds a to b
    public static void Weld(PolygonEdge aEdge, PolygonEdge bEdge) {
        // The check runs before anything changes, so a rejected weld leaves both edges untouched.
        if (!CheckWeld(aEdge, bEdge)) {
            throw new System.Exception("Weld would create broken mesh! Weld cancelled");
        }

        PolygonEdge.Connect(aEdge, bEdge);

        // Across meshes, the vertices stay separate. a's endpoints are moved onto b's, and each
        // vertex records its partner and that partner's mesh.
        if (aEdge.owner != bEdge.owner) {

            //Connect
            aEdge.from.position = bEdge.to.position;
            aEdge.to.position = bEdge.from.position;

            aEdge.from.AddConnection(new ExternalConnection(bEdge.to, bEdge.owner));
            aEdge.to.AddConnection(new ExternalConnection(bEdge.from, bEdge.owner));
            bEdge.from.AddConnection(new ExternalConnection(aEdge.to, aEdge.owner));
            bEdge.to.AddConnection(new ExternalConnection(aEdge.from, aEdge.owner));
        }
        else {
            // Within one mesh, a's two vertex indices are replaced everywhere by b's opposite
            // indices, so the polygons share vertices.
            int fromA, fromB;
            //Unify, at the from edge AND at the to edge.
            fromA = aEdge.vertexIndices[0];
            fromB = aEdge.vertexIndices[1];

            //Redirect all edges that were in edge A towards edge B

            for (int i = 0; i < aEdge.owner.edges.Count; i++) {
                PolygonEdge e = aEdge.owner.edges[i];
                if (!e.used)
                    continue;
                if (e.vertexIndices[0] == fromA)
                    e.vertexIndices[0] = bEdge.vertexIndices[1];

                if (e.vertexIndices[0] == fromB)
                    e.vertexIndices[0] = bEdge.vertexIndices[0];

                if (e.vertexIndices[1] == fromA)
                    e.vertexIndices[1] = bEdge.vertexIndices[1];

                if (e.vertexIndices[1] == fromB)
                    e.vertexIndices[1] = bEdge.vertexIndices[0];
            }
            // Vertices that a no longer uses become unreferenced and are cleaned here.
            aEdge.owner.UpdateUsedVertices();
        }
    }

    /// <summary>
    /// Either edge may be null, and only the non-null side loses its link.
    /// </summary>
    public static void Unweld(PolygonEdge aEdge, PolygonEdge bEdge) {
        if (aEdge != null)
            aEdge.neighbour = null;
        if (bEdge != null)
            bEdge.neighbour = null;
        
        if (aEdge != null && bEdge != null) {
            if (aEdge.owner != bEdge.owner) {
                PolygonVertex.Disconnect(aEdge.from, bEdge.to);
                PolygonVertex.Disconnect(bEdge.from, aEdge.to);
            }
            else {
                // Reached after both neighbour links have already been cleared.
                throw new System.Exception("can only unweld separate nav meshes");
            }
        }
    }

    //Splits an edge in half, assumes the edge is on the face (NOT CHECKED!)
    public void Split(PolygonEdge e) {
        // Example: edge A→B becomes A→M followed by M→B, where M is the midpoint, and the new edge
        // sits just before e in the loop.
        int v;
        //Create the new middle vertex first
        v = owner.CreateVertex((e.to.position + e.from.position) / 2);
        //Then create the last edge.
        int edge;
        // The new edge starts at e's old from vertex, so it has to be created before e's indices
        // are rewritten.
        edge = owner.CreateEdge(this, e.vertexIndices[0], v);
        //Insert the edge inside. Or rather, before edge.
        for (int i = 0; i < privateEdges.Count; i ++) {
            if (GetEdge(i) == e) {
                privateEdges.Insert(i, edge);
                break;
            }
        }
        //Lastly, update the edge we worked with.
        e.SetIndices(v, e.vertexIndices[1]);
    }

    public void CleanUp() {
    }

    /// <summary>
    /// Must run after the outline is final, because the centre, bounding radius and neighbours are
    /// only computed here.
    /// </summary>
    public void Initialize() {
        _position = owner.cachedTransform.InverseTransformPoint(editorPosition);
        CalculateBoundingSphere();
        ConstructNeighbourArray();
    }

    public float boundingRadius;

    /// <summary>
    /// The largest distance from the world-space centre to any edge endpoint. Contains uses it as a
    /// quick rejection.
    /// </summary>
    void CalculateBoundingSphere() {
        boundingRadius = 0;
        for (int i = 0; i < privateEdges.Count; i ++) {
            boundingRadius = Mathf.Max(boundingRadius, (playerPosition - GetEdge(i).from.position).magnitude);
            boundingRadius = Mathf.Max(boundingRadius, (playerPosition - GetEdge(i).to.position).magnitude);
        }
    }
    
    /// <summary>
    /// Adds the partner polygon of each connected edge where both sides have a polygon.
    /// </summary>
    void ConstructNeighbourArray() {
        _neighbours = new List<AStarNode>();
        for (int i = 0; i < privateEdges.Count; i++) {
            PolygonEdge edge = GetEdge(i);
            if (edge.connected && edge.polygon != null && edge.neighbour.polygon != null) {
                _neighbours.Add(edge.neighbour.polygon);
            }
        }
    }

    /// <summary>
    /// The point's height is set to the centre's height first, so only horizontal position matters.
    /// </summary>
    public bool Contains(Vector3 point) {
        //temporally disable the height
        point.y = playerPosition.y;
        // Points outside the bounding circle are rejected before the per-edge CheckPoint tests,
        // and every edge must accept the point.
        if ((playerPosition - point).sqrMagnitude < boundingRadius * boundingRadius) {
            bool contained = true;
            for (int i = 0; i < privateEdges.Count; i ++) {
                contained = contained && GetEdge(i).CheckPoint(point);
            }
            return contained;
        }
        return false;
    }

    /// <summary>
    /// Walks the move across this polygon. On the first edge it crosses, it either stops or slides
    /// along a blocked edge, or hands over to the neighbour through a passable one.
    /// </summary>
    public Vector3 ClampMoveVector(Vector3 from, Vector3 moveVector, Navigator navigator, bool slide) {
        //Only need to know if was to left or to right
        Vector2 a, b, c, d, edgeEnd;
        float f, g;
        // The test segment runs from from-moveVector to from+moveVector, so it spans twice the
        // move, centred on the start.
        a = Math.ToYPlane(from - moveVector);
        b = Math.ToYPlane(from + moveVector);
        c = Math.ToYPlane(moveVector);

        for (int i = 0; i < privateEdges.Count; i++) {
            PolygonEdge e = GetEdge(i);
            d = Math.ToYPlane(e.from.position);
            edgeEnd = Math.ToYPlane(e.to.position);
            
            f = LineIntersect2D(d, edgeEnd, a, b, c);
            g = InverseLineIntersect2D(d, edgeEnd, a, b);
            // f is the position along the edge and g the position along the test segment. Both
            // lying within 0..1 means they cross. A parallel pair divides by zero, which fails
            // these tests.
            if (f >= 0 && f <= 1 && g >= 0 && g <= 1) {
                if (!e.connected || !CanMoveTo(e.neighbour.polygon, navigator)) {
                    // Stop point on the edge at f, pulled back by the owner's edgeOffset against
                    // the direction of motion.
                    Vector3 newPosition = e.from.position + (e.to.position - e.from.position) * f - (moveVector.normalized * owner.edgeOffset);
                    Vector3 projection = (from + moveVector) - newPosition;
                    if (slide) {
                        // Sliding keeps only the part of the leftover move that runs along the
                        // edge. If that leaves the polygon, the slide is clamped again from the
                        // stop point.
                        projection = Vector3.Project(projection, e.to.position - e.from.position);
                        if (!Contains(newPosition + projection)) {
                            return (newPosition + ClampMoveVector(newPosition, projection, navigator, slide)) - from;
                        }
                    }
                    return (newPosition + projection) - from;
                }
                else {
                    // The neighbour receives the original start and move and clamps the whole move
                    // itself.
                    return e.neighbour.polygon.ClampMoveVector(from, moveVector, navigator, slide);
                }
            }
        }

        return moveVector;
    }

    /// <summary>
    /// Returns the parameter along p1→p2 where the line through p3 with direction n meets it. The z
    /// of a 2D cross product rejects one crossing orientation by returning -1.
    /// </summary>
    public static float LineIntersect2D(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, Vector2 n) {
        if (Vector3.Cross(p2 - p1, p4 - p3).z < 0)
            return -1;
        return (n.x * (p1.y - p3.y) - n.y * (p1.x - p3.x)) / (n.y * (p2.x - p1.x) - n.x * (p2.y - p1.y));
    }

    /// <summary>
    /// Returns the parameter along p3→p4 for the same crossing, with the same orientation filter.
    /// </summary>
    static float InverseLineIntersect2D(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4) {
        if (Vector3.Cross(p2 - p1, p4 - p3).z < 0)
            return -1;
        return ((p2.x - p1.x) * (p1.y - p3.y) - (p2.y - p1.y) * (p1.x - p3.x)) / ((p4.y - p3.y) * (p2.x - p1.x) - (p4.x - p3.x) * (p2.y - p1.y));
    }

    //Gets the first intersection point
    public bool GetIntersectPoint(Line l, out Vector3 point) {
        // The line is tested as the segment from origin to destination, and the edges are tested
        // in loop order.
        Vector2 a, b, c, d, edgeEnd;
        float f, g;
        a = Math.ToYPlane(l.origin);
        b = Math.ToYPlane(l.destination);
        c = b - a;

        for (int i = 0; i < privateEdges.Count; i++) {
            PolygonEdge e = GetEdge(i);
            d = Math.ToYPlane(e.from.position);
            edgeEnd = Math.ToYPlane(e.to.position);

            f = LineIntersect2D(d, edgeEnd, a, b, c);
            g = InverseLineIntersect2D(d, edgeEnd, a, b);
            if (f >= 0 && f <= 1 && g >= 0 && g <= 1) {
                // g is the position along the line, so the hit point is interpolated in 3D and
                // keeps the line's height.
                point = l.origin + (l.destination - l.origin) * g;
                return true;
            }
        }

        point = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Only the position along the edge is checked. The line is treated as unbounded along its own
    /// direction. Returns the partner edge that belongs to the adjacent polygon, or null for a
    /// boundary or a blocked neighbour.
    /// </summary>
    public PolygonEdge GetEdgeIntersect(Line l, Navigator navigator) {
        Vector2 a, b, c, d, edgeEnd;
        float f;
        a = Math.ToYPlane(l.origin);
        b = Math.ToYPlane(l.destination);
        c = b - a;

        for (int i = 0; i < privateEdges.Count; i++) {
            PolygonEdge e = GetEdge(i);
            d = Math.ToYPlane(e.from.position);
            edgeEnd = Math.ToYPlane(e.to.position);

            f = LineIntersect2D(d, edgeEnd, a, b, c);

            if (f >= 0 && f <= 1) {
                //Next quad
                if (e.neighbour == null)
                    return null;

                if (!CanMoveTo(e.neighbour.polygon, navigator))
                    return null;
                return e.neighbour;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the cached neighbour list as a guard, then returns a's own edge whose partner lies on
    /// b.
    /// </summary>
    public static PolygonEdge GetNeighbourEdge(NavigationPolygon a, NavigationPolygon b) {
        if (a.neighbours.Contains(b)) {
            for (int i = 0; i < a.privateEdges.Count; i ++) {
                PolygonEdge t = a.GetEdge(i);
                if (t.neighbour != null && t.neighbour.polygon == b) {
                    return t;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Concatenates every edge's text in loop order.
    /// </summary>
    public override string ToString() {
        string s = "edges: " + privateEdges.Count + ":\n";
        for (int i = 0; i < privateEdges.Count; i++) {
            PolygonEdge e = GetEdge(i);
            s += e.ToString();
        }
        return s;
    }
}
