/*
 * Geometry of lands in the sand's x-z plane. A land is a list of polygon rings; a point is in the
 * land when it is inside any ring (even-odd rule per ring).
 */
using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    /// <summary>How near a ring edge a point must be to count as on it.</summary>
    private const float EdgeTolerance = 0.01f;

    public static bool IsInside(Vector3 pos, List<List<Vector3>> rings)
    {
        foreach (List<Vector3> ring in rings)
        {
            bool inside = false;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                if ((ring[i].z > pos.z) != (ring[j].z > pos.z)
                    && pos.x < ring[j].x + (ring[i].x - ring[j].x) * (pos.z - ring[j].z) / (ring[i].z - ring[j].z))
                {
                    inside = !inside;
                }
            }
            if (inside) return true;
        }
        return false;
    }

    /// <summary>The shortest x-z distance from pos to any ring edge.</summary>
    public static float GetDistance(List<List<Vector3>> rings, Vector3 pos)
    {
        float best = float.MaxValue;
        pos.y = 0f;
        foreach (List<Vector3> ring in rings)
        {
            for (int i = 0; i < ring.Count; i++)
            {
                Vector3 a = ring[i];
                Vector3 ab = ring[(i + 1) % ring.Count] - a;
                a.y = ab.y = 0f;
                float t = ab.sqrMagnitude > 0f ? Vector3.Dot(pos - a, ab) / ab.sqrMagnitude : 0f;
                t = t < 0f ? 0f : t > 1f ? 1f : t;
                best = Mathf.Min(best, (a + ab * t - pos).magnitude);
            }
        }
        return best;
    }

    /// <summary>
    /// True on the land's outer border: pos is on a ring edge and a small step to some side leaves
    /// the land. A seam between two rings of one land is inside on both sides, so it is no edge.
    /// </summary>
    public static bool IsOnEdge(Vector3 pos, List<List<Vector3>> rings)
    {
        if (GetDistance(rings, pos) > EdgeTolerance) return false;
        for (int k = 0; k < 8; k++)
        {
            float angle = k * Mathf.PI / 4f;
            if (!IsInside(pos + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * EdgeTolerance * 3f, rings)) return true;
        }
        return false;
    }

    /// <summary>The point inside the land farthest from its border, searched on a grid.</summary>
    public static Vector3 FindCenterInside(List<List<Vector3>> rings)
    {
        Vector3 best = Vector3.zero;
        float bestDistance = -1f;
        float step = 0.05f;
        for (float x = -PlayersSpawner.radius; x <= PlayersSpawner.radius; x += step)
        {
            for (float z = -PlayersSpawner.radius; z <= PlayersSpawner.radius; z += step)
            {
                Vector3 pos = new Vector3(x, 0f, z);
                if (!IsInside(pos, rings)) continue;
                float distance = GetDistance(rings, pos);
                if (distance > bestDistance)
                {
                    bestDistance = distance;
                    best = pos;
                }
            }
        }
        return best;
    }

    /// <summary>The area of one ring in the x-z plane.</summary>
    public static float GetArea(List<Vector3> ring)
    {
        float area = 0f;
        for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
        {
            area += ring[j].x * ring[i].z - ring[i].x * ring[j].z;
        }
        return Mathf.Abs(area) / 2f;
    }
}
