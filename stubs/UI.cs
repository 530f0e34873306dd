// Stand-in for the Unity engine's UI, not the engine: nothing is rendered, so a Text prints each
// change of its text to the console as "name: text".
using System;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        private string _text;

        public string text
        {
            get { return _text; }
            set
            {
                if (value != _text) Console.WriteLine(name + ": " + value);
                _text = value;
            }
        }
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1f;
    }

    public class RawImage : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class InputField : MonoBehaviour
    {
        public string text;
        public Events.UnityEvent<string> onEndEdit = new Events.UnityEvent<string>();
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        private Action<T> _listeners;

        public void AddListener(Action<T> listener) { _listeners += listener; }
        public void Invoke(T arg) { if (_listeners != null) _listeners(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        /// <summary>False: the stand-in draws no UI that a pointer could be over.</summary>
        public bool IsPointerOverGameObject() { return false; }
    }
}
