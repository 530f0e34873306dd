/*
 * Removes the stone with the OnNextTurn call that finds its count at zero, such as the third call
 * when totalTurns is 2.
 */
using UnityEngine;

public class Stone : MonoBehaviour
{
    public StoneData data;

    private int _leftTurns;

    void Start()
    {
        _leftTurns = data.totalTurns;
    }

    public void OnNextTurn()
    {
        if (_leftTurns == 0)
        {
            Destroy(gameObject);
        }
        _leftTurns--;
    }
}
