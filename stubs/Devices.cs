// A plain stand-in for the engine's devices and user interface: the keyboard and mouse that the
// host holds, the camera, sound as printed lines, the animator's parameters, scenes, texts and buttons.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Space, R, LeftArrow, RightArrow, LeftShift, Mouse0 }

    public static class Input
    {
        /// <summary>What the host holds down for the coming frames.</summary>
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        static HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        internal static void Next()
        {
            before = now;
            now = new HashSet<KeyCode>(held);
        }

        static KeyCode Button(string name) => name == "Jump" ? KeyCode.Space : KeyCode.None;
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
        public static bool GetButtonDown(string name) => GetKeyDown(Button(name));
        public static bool GetButtonUp(string name) => before.Contains(Button(name)) && !now.Contains(Button(name));
        public static bool GetMouseButton(int button) => now.Contains(KeyCode.Mouse0 + button);
        public static float GetAxisRaw(string axis) => (now.Contains(KeyCode.RightArrow) ? 1 : 0) - (now.Contains(KeyCode.LeftArrow) ? 1 : 0);
    }

    /// <summary>Screen units are world units, from the camera's position.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => Engine.Active().Where(g => g.CompareTag("MainCamera"))
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + position;
    }

    public class Animator : Behaviour
    {
        public readonly HashSet<string> triggers = new HashSet<string>();
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public void Play() => Console.WriteLine($"Playing {clip?.name} at pitch {pitch:F2}");
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame, the scene of that name replaces the current one.</summary>
        public static void LoadScene(string sceneName)
        {
            if (Engine.scenes.ContainsKey(sceneName)) Engine.pending = sceneName;
            else Console.WriteLine($"Scene '{sceneName}' is not in the build settings");
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public Action onClick;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;
    }
}
