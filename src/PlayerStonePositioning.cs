/*
 * Places the player's stones. The AI puts one stone at a random point inside its own land; the
 * stone lasts for its StoneData's totalTurns.
 */
using UnityEngine;

public class PlayerStonePositioning : MonoBehaviour
{
    public void MakeAIStonePositioning()
    {
        System.Collections.Generic.List<System.Collections.Generic.List<Vector3>> rings = GetComponent<Player>().land.GetVertexes();
        float r = PlayersSpawner.radius;
        Vector3 pos;
        do
        {
            pos = new Vector3(Random.Range(-r, r), 0f, Random.Range(-r, r));
        }
        while (!Utils.IsInside(pos, rings));

        Stone stone = new GameObject("Stone").AddComponent<Stone>();
        stone.transform.position = pos;
        stone.data = new StoneData();
    }
}
