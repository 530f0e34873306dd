/*
 * The round patch of sand and the players' first lands: n equal sectors of it, player 0's on the
 * near side (negative z, the bottom of the screen).
 */
using System.Collections.Generic;
using UnityEngine;

public static class PlayersSpawner
{
    public static float radius = 2.5f;

    private const int ArcSegments = 32;

    public static void SpawnLands(List<Player> players)
    {
        float sector = 2f * Mathf.PI / players.Count;
        int segments = ArcSegments / players.Count;
        for (int i = 0; i < players.Count; i++)
        {
            List<Vector3> ring = new List<Vector3> { Vector3.zero };
            // Centred on -90 degrees plus i sectors, so player 0 faces negative z.
            float from = -Mathf.PI / 2f + (i - 0.5f) * sector;
            for (int k = 0; k <= segments; k++)
            {
                float angle = from + sector * k / segments;
                ring.Add(new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * radius);
            }
            players[i].land.GetVertexes().Add(ring);
        }
    }
}
