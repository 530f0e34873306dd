/*
 * A player's land: polygon rings in the sand's x-z plane. A piece won is added as one more ring, so
 * rings of one land may touch along seams.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerLand : MonoBehaviour
{
    private List<List<Vector3>> _vertexes = new List<List<Vector3>>();

    public List<List<Vector3>> GetVertexes()
    {
        return _vertexes;
    }
}
