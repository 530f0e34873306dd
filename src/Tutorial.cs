/*
 * The tutorial's steps. StartCoroutine shows a step's hint in the player's bubble and hands back
 * the next step: at swipe it also shows the swipe hint and waits for the first press, which removes
 * it, then hands back say; the other steps wait a moment and hand back swipe. The steps after
 * throwFee follow PlayerKnifeThrow.Result, so a failed throw maps to its own explanation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial
{
    public enum Step { none, say, swipe, throwFee, miss, small }

    private static readonly string[] Hints =
    {
        "", "",
        "Проведи пальцем вверх, чтобы бросить нож",
        "Брось нож в землю соперника и отрежь себе кусок",
        "Промах! Нож должен воткнуться в землю соперника",
        "Слишком маленький кусок, целься глубже",
    };

    public IEnumerator StartCoroutine(Player player, Step step, System.Action<Step> onNext)
    {
        player.text.text = Hints[(int)step];
        player.text.transform.parent.GetComponent<RawImage>().color = .6f * Color.white;

        if (step != Step.swipe)
        {
            yield return new WaitForSeconds(2f);
            onNext(Step.swipe);
            yield break;
        }

        SwipeScreen screen = CreateSwipeScreen();
        while (screen)
        {
            yield return null;
        }
        onNext(Step.say);
    }

    /// <summary>Builds the swipe hint inactive, so that its Awake finds its parts on activation.</summary>
    private static SwipeScreen CreateSwipeScreen()
    {
        GameObject go = new GameObject("SwipeScreen");
        go.SetActive(false);
        SwipeScreen screen = go.AddComponent<SwipeScreen>();
        screen.root = go.transform;
        screen.finger = AddPart<RawImage>(go, "Finger");
        screen.cursor = AddPart<RawImage>(go, "Cursor");
        screen.spark = AddPart<RawImage>(go, "Spark");
        screen.filler = AddPart<Image>(go, "Filler");
        screen.hint = AddPart<Text>(go, "Hint");
        screen.hint.text = "Свайп вверх - бросок";
        go.SetActive(true);
        return screen;
    }

    private static T AddPart<T>(GameObject parent, string partName) where T : Component
    {
        GameObject part = new GameObject(partName);
        part.transform.SetParent(parent.transform);
        return part.AddComponent<T>();
    }
}
