/// <summary>
/// Draws land borders, cut marks and distance rings on the sand as sprite objects spawned under
/// this transform, plus one reusable range flare and one wind flare. DrawPoly stores the current
/// polygon set in shared fields, and DrawLine then reads them to split each edge wherever it moves
/// onto or off the land edge, coloring each piece to match. Objects are later found only by their
/// GameObject name, so deleting and hiding match names such as "Point" plus the land index and
/// "Outline"; a cut mark keeps its own pieces. Outline dots are recycled: hidden dots go into a
/// pool that AddPoint drains before it instantiates new ones.
/// </summary>
public class SandDrawing : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject pointPrefab;
    public RangeFlare rangeFlarePrefab;
    public RangeFlare windFlarePrefab;

    protected int _currentIdx;
    /// <summary>
    /// Polygon rings of the land most recently passed to DrawPoly. DrawLine tests samples against
    /// them, and while this is null every sample of a line emits its own segment.
    /// </summary>
    protected System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> _currentVertexes;
    protected UnityEngine.Color _currentColor;
    protected UnityEngine.Color _currentEdgeColor;
    /// <summary>
    /// Pool of deactivated outline dots. HideWithName fills it and AddPoint takes from its front
    /// before instantiating a new dot.
    /// </summary>
    private System.Collections.Generic.List<UnityEngine.GameObject> pointsPool = new System.Collections.Generic.List<UnityEngine.GameObject>();
    private RangeFlare _windFlare;
    private RangeFlare _rangeFlare;

    public UnityEngine.Color lineColor = new UnityEngine.Color(0.2f, 0.2f, 0.1f, 0.5f);

    /// <summary>
    /// Clears this land's earlier segments by name and then redraws each ring, closing it by
    /// joining the last vertex back to index 0. Passing Color.clear lets DrawLine choose the faint
    /// fill color or the edge color for each piece.
    /// </summary>
    public void DrawPoly(System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> vertexes, int idx, UnityEngine.Color c)
    {
        _currentIdx = idx;
        _currentVertexes = vertexes;
        _currentColor = new UnityEngine.Color(0.2f, 0.2f, 0.1f, 0.05f);
        _currentEdgeColor = lineColor;
        DeleteWithName("Point" + _currentIdx);
        for (int j = 0; j < vertexes.Count; j++)
        {
            for (int i = 0; i < vertexes[j].Count; i++)
            {
                DrawLine(vertexes[j][i], vertexes[j][i < vertexes[j].Count - 1 ? i + 1 : 0], "Point" + _currentIdx, UnityEngine.Color.clear);
            }
        }
    }

    public void DrawOutline(System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector3>> vertexes, float dist, bool hide)
    {
        float r = 0.03f;
        UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;
        int limit = 40;
        // Scans an 81 by 81 grid over -3..3 on x and z with a step of 3/40 = 0.075, so i = 40
        // gives x = 3.
        for (int i = -limit; i <= limit; i++)
        {
            for (int j = -limit; j <= limit; j++)
            {
                pos.x = i * 3f / limit;
                pos.z = j * 3f / limit;
                // Grid points that are both within the spawn radius and inside the polygons are
                // skipped, so the ring only shows outside the land.
                if (pos.sqrMagnitude < PlayersSpawner.radius * PlayersSpawner.radius && Utils.IsInside(pos, vertexes))
                {
                    continue;
                }
                float curDist = Utils.GetDistance(vertexes, pos);
                // Keeps a band 2r = 0.06 wide: with dist 0.5, points at distances between 0.47 and
                // 0.53 get a dot.
                if (curDist < dist + r && curDist > dist - r)
                {
                    AddPoint(pos, UnityEngine.Color.white, "Outline");
                }
            }
        }
        if (hide)
        {
            StartCoroutine(HideOutlineCoroutine());
        }
    }

    public void HideOutline()
    {
        HideWithName("Outline");
    }

    private System.Collections.IEnumerator HideOutlineCoroutine()
    {
        yield return new UnityEngine.WaitForSeconds(1f);
        HideWithName("Outline");
    }

    /// <summary>
    /// Deactivates instead of destroying and pushes each active match into the pool; the dots keep
    /// their name and parent while they wait.
    /// </summary>
    private void HideWithName(string pointName)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == pointName && transform.GetChild(i).gameObject.activeSelf)
            {
                transform.GetChild(i).gameObject.SetActive(false);
                pointsPool.Add(transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Matches are collected first because DestroyImmediate detaches a child at once, which would
    /// shift the indexes the loop is walking and skip siblings.
    /// </summary>
    public void DeleteWithName(string pointName)
    {
        System.Collections.Generic.List<UnityEngine.Transform> remove = new System.Collections.Generic.List<UnityEngine.Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == pointName)
            {
                remove.Add(transform.GetChild(i));
            }
        }
        while (remove.Count > 0)
        {
            UnityEngine.Object.DestroyImmediate(remove[0].gameObject);
            remove.RemoveAt(0);
        }
    }

    /// <summary>
    /// Expects at least two points in line. The mark is green on success and red otherwise, and
    /// its pieces (none, one or several) are removed one second later.
    /// </summary>
    public void AddCutLine(UnityEngine.Vector3[] line, bool success)
    {
        int first = transform.childCount;
        DrawLine(line[0], line[1], "CutLine", success ? UnityEngine.Color.green : UnityEngine.Color.red);
        System.Collections.Generic.List<UnityEngine.GameObject> pieces = new System.Collections.Generic.List<UnityEngine.GameObject>();
        for (int i = first; i < transform.childCount; i++)
        {
            pieces.Add(transform.GetChild(i).gameObject);
        }
        StartCoroutine(HideCutLine(pieces));
    }

    private System.Collections.IEnumerator HideCutLine(System.Collections.Generic.List<UnityEngine.GameObject> pieces)
    {
        yield return new UnityEngine.WaitForSeconds(1f);
        foreach (UnityEngine.GameObject piece in pieces)
        {
            UnityEngine.Object.DestroyImmediate(piece);
        }
    }

    /// <summary>
    /// Samples the edge every 0.05 units at midpoints (i + 0.5) / count. A segment from the last
    /// cut point to the current sample is emitted whenever the on-edge state flips, and always at
    /// the last sample, which snaps to toVertex. Example: a 1-unit edge gives count 20; with no
    /// flips a single segment from fromVertex to toVertex is emitted at i = 19. Edges shorter than
    /// 0.05 give count 0 and draw nothing.
    /// </summary>
    public void DrawLine(UnityEngine.Vector3 fromVertex, UnityEngine.Vector3 toVertex, string lineName, UnityEngine.Color color)
    {
        UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;
        UnityEngine.Vector3 pieceStart = fromVertex;
        UnityEngine.Vector3 pieceEnd = fromVertex;
        bool wasOnEdge = false;
        float distance = 0.05f;
        int count = (int)((toVertex - fromVertex).magnitude / distance);
        for (int i = 0; i < count; i++)
        {
            float p = (i + 0.5f) / count;
            pos = fromVertex * (1f - p) + toVertex * p;
            bool onEdge = _currentVertexes != null && Utils.IsOnEdge(pos, _currentVertexes);
            if (_currentVertexes == null || (i != 0 && wasOnEdge != onEdge) || i == count - 1)
            {
                pieceEnd = i == count - 1 ? toVertex : pos;

                UnityEngine.GameObject piece = UnityEngine.Object.Instantiate(pointPrefab);
                piece.transform.parent = transform;
                piece.name = lineName;
                if (color == UnityEngine.Color.clear)
                {
                    piece.GetComponent<UnityEngine.SpriteRenderer>().color = Utils.IsOnEdge((pieceStart + pieceEnd) / 2f, _currentVertexes) ? _currentEdgeColor : _currentColor;
                }
                else
                {
                    piece.GetComponent<UnityEngine.SpriteRenderer>().color = color;
                }
                piece.transform.position = (pieceStart + pieceEnd) / 2f;
                // Length is scaled by 50 along local x with a fixed thickness of 2.5.
                piece.transform.localScale = new UnityEngine.Vector3((pieceStart - pieceEnd).magnitude * 50f, 2.5f, 2.5f);

                if (_currentVertexes == null)
                {
                    // With no polygon set stored, each segment is turned to face the origin.
                    piece.transform.LookAt(UnityEngine.Vector3.zero);
                }
                else
                {
                    // Turns the segment about its forward axis by the slope angle atan(dz/dx)
                    // converted to degrees.
                    piece.transform.Rotate(UnityEngine.Vector3.forward, UnityEngine.Mathf.Atan((pieceStart - pieceEnd).z / (pieceStart - pieceEnd).x) * 180f / UnityEngine.Mathf.PI);
                }

                // The next piece starts where this one ended, so consecutive pieces join.
                pieceStart = pieceEnd;
            }

            wasOnEdge = onEdge;
        }
    }

    private void AddPoint(UnityEngine.Vector3 pos, UnityEngine.Color color, string pointName)
    {
        // Pooled dots are reused before any new one is instantiated.
        UnityEngine.GameObject p = pointsPool.Count > 0 ? pointsPool[0] : UnityEngine.Object.Instantiate(pointPrefab);
        if (pointsPool.Count > 0)
        {
            p.SetActive(true);
            pointsPool.RemoveAt(0);
        }

        p.transform.parent = transform;
        p.name = pointName;
        p.GetComponent<UnityEngine.SpriteRenderer>().color = color;
        p.transform.position = pos;
        p.transform.localScale = UnityEngine.Vector3.one * 2f;
        // Random.Range with ints excludes the upper bound, so each dot gains 0 to 179 degrees;
        // reused dots add this to their existing rotation.
        p.transform.Rotate(UnityEngine.Vector3.forward, UnityEngine.Random.Range(0, 180));
    }

    public void AddRangeFlare(UnityEngine.Vector3 pos, UnityEngine.Vector3 scale)
    {
        // Created once and then only moved; after RemoveRangeFlare destroys it the field tests
        // false, so the next call creates a new one.
        if (!_rangeFlare)
        {
            _rangeFlare = UnityEngine.Object.Instantiate(rangeFlarePrefab);
            _rangeFlare.transform.parent = transform;
            _rangeFlare.name = "RangeFlare";
        }
        // Raised to y = 0.05 so it sits above the sand.
        pos.y = 0.05f;
        _rangeFlare.transform.position = pos;
        _rangeFlare.transform.localScale = scale * 0.57f;
    }

    public void AddWindFlare(UnityEngine.Vector3 pos, float angle, UnityEngine.Vector3 scale)
    {
        // A zero scale returns before anything is created or moved.
        if (scale == UnityEngine.Vector3.zero) return;
        if (!_windFlare)
        {
            _windFlare = UnityEngine.Object.Instantiate(windFlarePrefab);
            _windFlare.transform.parent = transform;
            _windFlare.name = "WindFlare";
        }
        pos.y = 0.05f;
        _windFlare.transform.position = pos;
        _windFlare.transform.localScale = scale;
        // The 90 degree tilt on x lays the flare flat; angle turns it about the vertical axis.
        _windFlare.transform.localRotation = UnityEngine.Quaternion.Euler(90f, angle, 0f);
    }

    public void RemoveRangeFlare()
    {
        if (_rangeFlare) UnityEngine.Object.Destroy(_rangeFlare.gameObject);
    }

    public void RemoveWindFlare()
    {
        if (_windFlare) UnityEngine.Object.Destroy(_windFlare.gameObject);
    }
}
