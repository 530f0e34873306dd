/*
 * Walks the player at a steady speed. GoTo calls back once, on arrival; FindOutPosition picks where
 * a player steps out of the lands after a miss.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public float speed = 1.5f;

    private Vector3 _target;
    private System.Action _onArrive;

    public void GoTo(Vector3 target, System.Action onArrive)
    {
        _target = target;
        _onArrive = onArrive;
    }

    void Update()
    {
        if (_onArrive == null) return;

        transform.position = Vector3.MoveTowards(transform.position, _target, speed * Time.deltaTime);
        if (transform.position == _target)
        {
            System.Action onArrive = _onArrive;
            _onArrive = null;
            onArrive();
        }
    }

    /// <summary>
    /// A point on the ray from the sand's centre through the player that lies in no player's land.
    /// </summary>
    public Vector3 FindOutPosition(List<Player> players)
    {
        Vector3 dir = transform.position;
        dir.y = 0f;
        dir = dir.normalized;
        Vector3 pos = dir * PlayersSpawner.radius;
        do
        {
            pos += dir * 0.3f;
        }
        while (players.Exists(p => Utils.IsInside(pos, p.land.GetVertexes())));
        return pos;
    }
}
