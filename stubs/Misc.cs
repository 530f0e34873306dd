// Stand-in for the Unity engine, not the engine: meshes, renderers, the clock, the screen, input,
// immediate GUI, logging and level loading. Nothing is drawn; the host sets the input before a frame.
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;
        public Matrix4x4[] bindposes;
        public BoneWeight[] boneWeights;

        public void RecalculateBounds() { }
        public void MarkDynamic() { }
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public class SkinnedMeshRenderer : Component
    {
        public Mesh sharedMesh;
        public Transform[] bones;
    }

    public class MeshCollider : Component
    {
        public Mesh sharedMesh;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at 0.05 s, unlike Unity's value measured each frame, so each RunFrame moves the
        /// clock by exactly this step.
        /// </summary>
        public static float deltaTime { get { return 0.05f; } }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 720 by 1280 whatever the display, unlike Unity's real screen size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        /// <summary>Set by the host before a frame.</summary>
        public static Vector3 mousePosition;
        public static bool buttonHeld;
        public static KeyCode keyDown;
        private static bool _wasHeld;

        /// <summary>
        /// The button number is ignored: every button reads the one held flag, where Unity tracks
        /// each button apart.
        /// </summary>
        public static bool GetMouseButton(int button) { return buttonHeld; }
        public static bool GetMouseButtonDown(int button) { return buttonHeld && !_wasHeld; }
        public static bool GetMouseButtonUp(int button) { return !buttonHeld && _wasHeld; }
        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }

        internal static void EndFrame()
        {
            _wasHeld = buttonHeld;
            keyDown = KeyCode.None;
        }
    }

    public class GUIStyle
    {
        public int fontSize;

        public GUIStyle(string styleName) { }
    }

    public class GUILayoutOption { }

    public static class GUILayout
    {
        /// <summary>The label of the button the host clicks in this frame.</summary>
        public static string clicked;

        public static void Space(float pixels) { }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return text == clicked; }
    }

    public static class Debug
    {
        public static void Log(object message) { System.Console.WriteLine(message); }
        public static void LogWarning(object message) { System.Console.WriteLine(message); }
        public static void LogError(object message) { System.Console.WriteLine(message); }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        /// <summary>Records the level and destroys the scene's objects at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
            GameObject.all.ToList().ForEach(Object.Destroy);
        }
    }
}
