// Stand-in for Unity's runtime services: Time (simulated, advanced by Engine.Step), Application,
// Screen (1080 x 1920), Input (read from the pointer device in Engine), Debug (to standard output),
// the orthographic main Camera, Canvas and CanvasGroup, renderers, attributes and small asset types.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double sTime;
        internal static double sRealtime;
        private static float sDelta;
        private static float sUnscaledDelta;

        public static float timeScale = 1f;
        public static float deltaTime => sDelta;
        public static float unscaledDeltaTime => sUnscaledDelta;
        public static float time => (float)sTime;
        public static float realtimeSinceStartup => (float)sRealtime;

        internal static void Advance(float frame)
        {
            sUnscaledDelta = frame;
            sDelta = frame * timeScale;
            sTime += sDelta;
            sRealtime += frame;
        }

        internal static void Reset()
        {
            sTime = sRealtime = 0;
            sDelta = sUnscaledDelta = 0f;
            timeScale = 1f;
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isPlaying => true;
        public static string persistentDataPath => Engine.PersistentDataPath;
        public static string streamingAssetsPath => System.IO.Path.Combine(Engine.ResourcesPath, "StreamingAssets");

        /// <summary>
        /// Only logs the URL in this stub; Unity hands it to the operating system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 x 1920 in this stub, unlike Unity, which reports the size of the actual
        /// screen or window.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
    }

    public static class Input
    {
        private static bool sPressed;
        private static bool sWasPressed;

        public static bool multiTouchEnabled;
        public static Vector3 mousePosition => Engine.MousePosition;
        /// <summary>
        /// Only button 0 ever reports a press here; Unity also reports the right and middle buttons
        /// as 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && sPressed && !sWasPressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && !sPressed && sWasPressed;

        internal static void BeginFrame()
        {
            sWasPressed = sPressed;
            sPressed = Engine.MouseButton;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true in this stub; Unity gives false in a release build.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Engine.LogError("Error: " + message);
    }

    // The scene's camera: orthographic, size 5, at (0, 0, -10) looking along +z.
    public sealed class Camera : Behaviour
    {
        internal static Camera sMain;

        public bool orthographic = true;
        internal float orthographicSize = 5f;

        /// <summary>
        /// Takes the first Camera found, whatever its tag, and keeps it; Unity's main is the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                if (!sMain) sMain = Object.FindObjectOfType<Camera>();
                return sMain;
            }
        }

        // World units per screen pixel.
        internal float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var cam = transform.position;
            return new Vector3(cam.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                cam.y + (position.y - Screen.height / 2f) * UnitsPerPixel, cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var cam = transform.position;
            return new Vector3((position.x - cam.x) / UnitsPerPixel + Screen.width / 2f,
                (position.y - cam.y) / UnitsPerPixel + Screen.height / 2f, position.z - cam.z);
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera
    }

    // A canvas places and scales its transform so that its 1080 x 1920 rectangle fills the screen:
    // in camera space it stands planeDistance in front of the camera, scaled to the camera's view.
    public sealed class Canvas : Behaviour
    {
        private RenderMode mRenderMode;
        private Camera mWorldCamera;
        private float mPlaneDistance = 100f;

        public int sortingOrder;

        public RenderMode renderMode
        {
            get => mRenderMode;
            set { mRenderMode = value; Place(); }
        }

        public Camera worldCamera
        {
            get => mWorldCamera;
            set { mWorldCamera = value; Place(); }
        }

        public float planeDistance
        {
            get => mPlaneDistance;
            set { mPlaneDistance = value; Place(); }
        }

        /// <summary>
        /// Runs only when renderMode, worldCamera or planeDistance is set in this stub, whereas
        /// Unity keeps a canvas fitted to its screen or camera every frame.
        /// </summary>
        private void Place()
        {
            if (transform is RectTransform rect) rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            if (mRenderMode == RenderMode.ScreenSpaceCamera && mWorldCamera)
            {
                float s = mWorldCamera.UnitsPerPixel;
                transform.localScale = new Vector3(s, s, s);
                transform.position = mWorldCamera.transform.position + new Vector3(0f, 0f, mPlaneDistance);
            }
            else if (mRenderMode == RenderMode.ScreenSpaceOverlay)
            {
                transform.localScale = Vector3.one;
                transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];

        public float startWidth;
        public float endWidth;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public int numCapVertices;

        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, value);
        }

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    // Art is missing: curves are kept as blank values.
    [Serializable]
    public class AnimationCurve
    {
    }
}

namespace Unity.Collections
{
    // Stand-in for Unity.Collections' ReadOnly marker attribute.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }
}
