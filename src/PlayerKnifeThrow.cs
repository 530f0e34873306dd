/*
 * Aims, throws and judges a knife. The throw is a vector in the sand's x-z plane from the player's
 * feet, and the wind adds windDir to it in flight. A knife that sticks in an opponent's land cuts
 * that ring along the line through the landing point across the flight; the part on the thrower's
 * side moves to the thrower's land.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerKnifeThrow : MonoBehaviour
{
    public enum Result { success, miss, small }

    public Vector3 windDir;

    private const float FlightTime = 0.5f;
    private const float AIError = 0.1f;

    private Vector3 _throw;
    private bool _flies;
    private System.Action _onChosen;
    private SwipeControll _swipe;

    /// <summary>
    /// The AI aims by itself after a short pause; a human moves sideways with Horizontal swipes and
    /// throws with a swipe that finishes Diagonal.
    /// </summary>
    public void ChoosePosAndDir(bool isHuman, System.Action onChosen)
    {
        // A knife that is not thrown lands at the player's feet.
        _throw = Vector3.zero;
        if (!isHuman)
        {
            StartCoroutine(AimAI(onChosen));
            return;
        }
        _onChosen = onChosen;
        _swipe = FindObjectOfType<SwipeControll>();
        _swipe.onSwipe = OnSwipe;
        _swipe.onSwipeFinished = OnSwipeFinished;
    }

    /// <summary>Aims at the opponent's land centre against the wind, with a small random error.</summary>
    private System.Collections.IEnumerator AimAI(System.Action onChosen)
    {
        yield return new WaitForSeconds(1f);
        Player target = System.Array.Find(FindObjectsOfType<Player>(), p => p.knifeThrow != this && p.land.GetVertexes().Count > 0);
        _throw = Utils.FindCenterInside(target.land.GetVertexes()) - transform.position - windDir
            + new Vector3(Random.Range(-AIError, AIError), 0f, Random.Range(-AIError, AIError));
        _throw.y = 0f;
        onChosen();
    }

    private void OnSwipe(SwipeControll.Type type, Vector3 start, Vector3 last, Vector3 current)
    {
        if (type != SwipeControll.Type.Horizontal) return;
        Vector3 pos = transform.position + ToSand(new Vector3(current.x - last.x, 0f));
        if (Utils.IsInside(pos, GetComponent<Player>().land.GetVertexes())) transform.position = pos;
    }

    private void OnSwipeFinished(SwipeControll.Type type, Vector3 start, Vector3 end)
    {
        if (type != SwipeControll.Type.Diagonal) return;
        _throw = ToSand(end - start);
        _swipe.onSwipe = null;
        _swipe.onSwipeFinished = null;
        _onChosen();
    }

    /// <summary>A screen vector on the sand: up is +z, and the screen's height spans the sand.</summary>
    private static Vector3 ToSand(Vector3 screen)
    {
        return new Vector3(screen.x, 0f, screen.y) * (2f * PlayersSpawner.radius / Screen.height);
    }

    /// <summary>onThrown is called at release, onLanded (may be null) once the knife lands.</summary>
    public void MakeThrow(System.Action onThrown, System.Action onLanded)
    {
        _flies = true;
        onThrown();
        StartCoroutine(Fly(onLanded));
    }

    private System.Collections.IEnumerator Fly(System.Action onLanded)
    {
        yield return new WaitForSeconds(FlightTime);
        _flies = false;
        if (onLanded != null) onLanded();
    }

    public bool KnifeFlies()
    {
        return _flies;
    }

    /// <summary>
    /// Judges where the knife lands. A piece under minArea is small and changes nothing; a ring
    /// that would keep less than minArea goes whole.
    /// </summary>
    public Result GetResult(List<Player> players, int current, float minArea, out int harmedIndex, out Vector3[] line)
    {
        harmedIndex = -1;
        line = null;
        Vector3 flight = _throw + windDir;
        flight.y = 0f;
        Vector3 landing = transform.position + flight;
        landing.y = 0f;
        for (int i = 0; i < players.Count; i++)
        {
            List<List<Vector3>> rings = players[i].land.GetVertexes();
            int k = i == current ? -1 : rings.FindIndex(r => Utils.IsInside(landing, new List<List<Vector3>> { r }));
            if (k < 0) continue;

            List<Vector3> cut = new List<Vector3>();
            List<Vector3> piece = Clip(rings[k], landing, flight, cut);
            List<Vector3> rest = Clip(rings[k], landing, -flight, null);
            line = cut.ToArray();
            if (Utils.GetArea(piece) < minArea) return Result.small;

            if (Utils.GetArea(rest) < minArea)
            {
                piece = rings[k];
                rings.RemoveAt(k);
            }
            else
            {
                rings[k] = rest;
            }
            players[current].land.GetVertexes().Add(piece);
            harmedIndex = i;
            return Result.success;
        }
        return Result.miss;
    }

    /// <summary>
    /// The part of a ring behind the line through o across dir (one half-plane of Sutherland-Hodgman);
    /// the points where the ring meets the line go to cut.
    /// </summary>
    private static List<Vector3> Clip(List<Vector3> ring, Vector3 o, Vector3 dir, List<Vector3> cut)
    {
        List<Vector3> result = new List<Vector3>();
        for (int i = 0; i < ring.Count; i++)
        {
            Vector3 a = ring[i];
            Vector3 b = ring[(i + 1) % ring.Count];
            float da = Vector3.Dot(a - o, dir);
            float db = Vector3.Dot(b - o, dir);
            if (da <= 0f) result.Add(a);
            if (da == 0f && cut != null) cut.Add(a);
            if (da * db < 0f)
            {
                Vector3 x = a + (b - a) * (da / (da - db));
                result.Add(x);
                if (cut != null) cut.Add(x);
            }
        }
        return result;
    }
}
