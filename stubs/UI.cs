// Stand-in for Unity's UI, TextMeshPro, UnityEvents, scene management and the CodeMonkey.Utils
// button helper: they keep what the scripts set, and the host clicks and slides them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    /// <summary>Setting a new value calls onValueChanged, as a slider moved in the UI does.</summary>
    public class Slider : Behaviour
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        float current;
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
        public void SetText(string sourceText) => text = sourceText;
    }
}

namespace CodeMonkey.Utils
{
    /// <summary>A clickable UI element; the host's click runs ClickFunc.</summary>
    public class Button_UI : MonoBehaviour
    {
        public Action ClickFunc;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction l in listeners.ToList()) l(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in listeners.ToList()) l(arg0); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        /// <summary>Raised once the old scene's objects are gone; the host builds the new scene's objects here.</summary>
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>Everything not kept by DontDestroyOnLoad is destroyed and the named scene is built.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);

        internal static void Loaded(string name)
        {
            active = new Scene { name = name };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset() => active = default;
    }
}
