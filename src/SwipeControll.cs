/*
 * Tracks one mouse or touch drag at a time and reports it through three callbacks, leaving a trail
 * of up to 20 flares placed a fixed fraction of screen width apart. A press starts a Horizontal
 * swipe unless the pointer is over UI; it becomes Diagonal once the trail rises far enough above
 * the start point, which then resets. Release, or the time limit when hasMaxDuration is set,
 * finishes the swipe and hides the trail.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Скрипт отслеживания свайпов и прятания указателей.
/// Работает с мышью и касаниями
/// </summary>
public class SwipeControll : MonoBehaviour
{
    public GameObject swipeFlare;
    public enum Type
    {
        None = 0,
        Horizontal,
        Diagonal,
    }
    /// <summary>
    /// Arguments are the type, the start point, the previous frame's pointer and the current
    /// pointer.
    /// </summary>
    public Action<Type, Vector3, Vector3, Vector3> onSwipe = null;
    public Action onSwipeStarted = null;
    public Action<Type, Vector3, Vector3> onSwipeFinished = null;
	public bool hasMaxDuration;
    public bool enableSwipes = true;

    public SwipeScreen tutorialScreen;

    private float _maxSwipeDuration = 1f; 
    
	private int _flaresCount = 20;
	private float _flaresDist = 0.05f;
    /// <summary>
    /// Trail index used for the diagonal test, clamped to the flares already placed.
    /// </summary>
    private int _dirIndex = 4;

	private List<GameObject> _swipeFlares = new List<GameObject>();
    private Vector3 _swipeStart;
    private Vector3 _lastMousePoint;
    private Type _type = Type.None;
    private float _swipeStartTime;
    private int _lastFlareIdx = 0;

    void Start()
    {
		_swipeFlares.Add (swipeFlare);
		for (int i=0; i<_flaresCount-1; i++) {
			GameObject newFlare = Instantiate (swipeFlare);
			newFlare.transform.localScale = Vector3.one * (1 - (float)i / _flaresCount);
			newFlare.transform.SetParent( swipeFlare.transform.parent);
			// Clones go in front with shrinking scale, so index 0 is the smallest (1 - 18/20 =
			// 0.1) and the original flare stays last.
			_swipeFlares.Insert(0, newFlare);
		}
		_swipeFlares.ForEach (f => {
			f.SetActive (false);
		});
    }
    
    private void CheckSwipeType()
    {
        if (_type == Type.Horizontal)
        {
            float dist = Screen.height / 10f;
            // The swipe turns Diagonal when that flare sits more than a tenth of screen height
            // above the start.
            if (_swipeFlares[Math.Min(_dirIndex, _lastFlareIdx)].transform.position.y - _swipeStart.y > dist)
            {
                _type = Type.Diagonal;
                // Later callbacks measure from the turning point.
                _swipeStart = Input.mousePosition;
            }
        }
    }

    void Update()
    {
        if (!enableSwipes) return;

		if (Input.GetMouseButtonDown(0)) {
            // While a tutorial screen exists the UI check is bypassed, and the first press
            // destroys that screen.
            if (tutorialScreen || !EventSystem.current.IsPointerOverGameObject())
            {
                _swipeStart = Input.mousePosition;
                _type = Type.Horizontal;
                _swipeStartTime = Time.time;
                _lastFlareIdx = -1;
                if (onSwipeStarted != null) onSwipeStarted();

                if (tutorialScreen) Destroy(tutorialScreen.gameObject);
            }    
        }

		if (_type != Type.None && Input.GetMouseButton(0)) {
            // A new flare is placed only after the pointer gets more than 0.05 of screen width
            // from the last one, 54 pixels on a 1080-wide screen, and exactly that far along the
            // pointer's direction, so spacing stays even.
            if (_lastFlareIdx == -1 || (_swipeFlares[_lastFlareIdx].transform.position - Input.mousePosition).magnitude > _flaresDist * Screen.width)
            {
                if (_lastFlareIdx < _flaresCount - 1)
                {
                    Vector3 fp = _lastFlareIdx == -1 ? Input.mousePosition : _swipeFlares[_lastFlareIdx].transform.position - (_swipeFlares[_lastFlareIdx].transform.position - Input.mousePosition).normalized * _flaresDist * Screen.width;

                    _lastFlareIdx++;
                    _swipeFlares[_lastFlareIdx].transform.position = fp;
                    _swipeFlares[_lastFlareIdx].SetActive(true);
                }
            }
            CheckSwipeType();
            // _lastMousePoint still holds last frame's position here because it is updated at the
            // end of Update.
            if (onSwipe != null) onSwipe(_type, _swipeStart, _lastMousePoint, Input.mousePosition);
		}

        if (_type != Type.None)
        {
			if (Input.GetMouseButtonUp (0) || _lastFlareIdx == _flaresCount || (hasMaxDuration && (Time.time - _swipeStartTime > _maxSwipeDuration))) {
                if (onSwipeFinished != null) onSwipeFinished(_type, _swipeStart, Input.mousePosition);
                _swipeFlares.ForEach(f => { f.SetActive(false); });
                _type = Type.None;
            }
        }

        _lastMousePoint = Input.mousePosition;
    }

    void OnDisable()
    {
        // The trail is hidden when the component is disabled.
        _swipeFlares.ForEach(f => { f.SetActive(false); });
    }
}
