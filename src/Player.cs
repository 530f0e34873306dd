/*
 * One duelist: the land it owns, its throw, its walk, its stones and the text of its speech bubble
 * (the bubble's RawImage is the text's parent).
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public PlayerLand land;
    public PlayerKnifeThrow knifeThrow;
    public PlayerMovement movement;
    public PlayerStonePositioning stonePositioning;
    public Text text;
}
