/*
 * Runs the score display: flying score labels, a growing countdown number and the turbo bar.
 * ScoresFly moves a label from a screen point to the top centre over about one second and only
 * then writes the new score into the "a:b" main text. Update polls the two optional turbo
 * delegates every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoresControll : MonoBehaviour
{
    public Text main;
    public Text[] flyers = new Text[2];
    public Text countdown;
    public Image turboFiller;
    public RectTransform[] icons;
    public System.Func<float> getTurboPart;
    public System.Func<bool> isTurboMode;
    public RectTransform[] turboIcons;

    void Awake()
    {
        flyers[0].gameObject.SetActive(false);
        flyers[1].gameObject.SetActive(false);
        countdown.gameObject.SetActive(false);
    }

    public System.Collections.IEnumerator ScoresFly(int index, int diff, int scores, Vector2 screenPart)
    {
        flyers[index].gameObject.SetActive(true);
        flyers[index].text = diff.ToString();

        RectTransform flyer = flyers[index].GetComponent<RectTransform>();
        flyer.anchorMax = screenPart;
        flyer.anchorMin = screenPart;
        flyer.anchoredPosition = Vector2.zero;

        // Player 0 flies just left of centre (0.47) and player 1 just right (0.53), beside the
        // colon.
        Vector2 targetPos = new Vector2(index == 0 ? .47f : .53f, 1);

        float time = 1f;
        float p = 0;
        while (time > 0)
        {
            p = 1 - time;
            flyer.anchorMax = screenPart * (1 - p) + targetPos * p;
            flyer.anchorMin = screenPart * (1 - p) + targetPos * p;
            flyer.anchoredPosition = Vector2.zero;
            time -= Time.deltaTime;
            yield return null;
        }

        flyers[index].gameObject.SetActive(false);

        // main.text must hold a ':' separated part for index, or the assignment throws.
        string[] strs = main.text.Split(':');
        strs[index] = scores.ToString();
        main.text = string.Join(":", strs);
    }

    public void SetCountDown(int counter)
    {
        countdown.text = counter.ToString();
        countdown.transform.localScale = Vector3.one;
        // A negative counter hides the number.
        countdown.gameObject.SetActive(counter >= 0);

        // Stops every coroutine on this component, including any ScoresFly running on it, so only
        // one scale animation runs.
        StopAllCoroutines();
        StartCoroutine(CountDownScale());
    }

    private System.Collections.IEnumerator CountDownScale()
    {
        float scale = 1f;
        // Grows from 1 to 5 at 2 per second, about two seconds.
        while (scale < 5f)
        {
            scale += Time.deltaTime * 2f;
            countdown.transform.localScale = Vector3.one * scale;
            yield return null;
        }
    }

    void Update()
    {
        if (getTurboPart != null)
        {
            turboFiller.fillAmount = getTurboPart();
        }
        if (isTurboMode != null)
        {
            // In turbo mode the icons blink, switching every 0.2 seconds; otherwise they stay
            // visible.
            bool show = !isTurboMode() || (int)(Time.time * 5) % 2 == 0;
            System.Array.ForEach(turboIcons, i => i.gameObject.SetActive(show));
        }
    }
}
