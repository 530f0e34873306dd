/*
 * A full-screen overlay. CreateScreen makes a screen object holding T; Hide takes it off the screen.
 */
using UnityEngine;

public class GameScreen : MonoBehaviour
{
    public static T CreateScreen<T>() where T : GameScreen
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
