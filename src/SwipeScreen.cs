/*
 * Animates the swipe tutorial hint, moving the finger up while a filler grows, then back down
 * while the hint text shows. It registers itself with SwipeControll so the first press destroys
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwipeScreen : MonoBehaviour
{
    public Transform root;
    public RawImage finger;
    public RawImage cursor;
    public Image filler;
    public Text hint;
    public RawImage spark;

    private Vector2 _pos;
    private float _startTime;

    void Awake()
    {
        bool isMobile = true;
        finger.gameObject.SetActive(isMobile);
        cursor.gameObject.SetActive(!isMobile);
        _pos = root.GetComponent<RectTransform>().anchoredPosition;

        FindObjectOfType<SwipeControll>().tutorialScreen = this;
        _startTime = Time.time;
        Update();
    }

    void Update()
    {
        // Flipping sin when cos is negative gives a wave with period pi, and (t + 1) / 2 maps it
        // to 0..1.
        float t = Mathf.Sin(Time.time - _startTime);
        if (Mathf.Cos(Time.time - _startTime) < 0) t = -t;
        t++;
        t /= 2f;

        float p = 0.63f;

        hint.gameObject.SetActive(t > p);
        spark.gameObject.SetActive(t < p);
        filler.fillAmount = t > p ? p : t;

        if (t > p)
        {
            // Above p the motion reverses: t = 1 maps to 0 and t = p stays p, so the finger
            // returns down.
            t = (1f - (t - p) / (1 - p)) * p;
        }

        // Moves from y = -180 at t = 0 to 0 at t = 1.
        _pos.y = -180f * (1f - t) + 0f * t;
        root.GetComponent<RectTransform>().anchoredPosition = _pos;
    }
}
