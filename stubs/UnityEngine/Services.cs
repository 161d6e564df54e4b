// Stand-in for the Unity engine: time, touch input set by the host, resources and scenes that the host
// registers, PlayerPrefs, JsonUtility (handed on to System.Text.Json), Debug and Application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input {
        internal static List<Touch> touchList = new List<Touch>();

        public static int touchCount => touchList.Count;
        public static Touch[] touches => touchList.ToArray();
        public static Touch GetTouch(int index) => touchList[index];

        public static Vector3 mousePosition => touchList.Count > 0 ? (Vector3)touchList[0].position : Vector3.zero;

        /// <summary>
        /// The button argument is ignored in this stub: it gives true while the first touch is in
        /// its Began phase, whereas Unity reports the press of the given mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => touchList.Count > 0 && touchList[0].phase == TouchPhase.Began;

        /// <summary>
        /// Always 0 in this stub, unlike Unity, which reads the named input axis.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;

        // host: the fingers on the screen this frame, in screen pixels. A finger not named again is lifted.
        public static void SetTouches(params Vector2[] positions) {
            var next = new List<Touch>();
            for (int i = 0; i < positions.Length; i++) {
                int old = touchList.FindIndex(t => t.fingerId == i && t.phase != TouchPhase.Ended);
                var touch = new Touch { fingerId = i, position = positions[i], deltaTime = Time.deltaTime, phase = TouchPhase.Began };
                if (old >= 0) {
                    touch.deltaPosition = positions[i] - touchList[old].position;
                    touch.phase = touch.deltaPosition.sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
                }
                next.Add(touch);
            }
            foreach (Touch lifted in touchList.Where(t => t.fingerId >= positions.Length && t.phase != TouchPhase.Ended))
                next.Add(new Touch { fingerId = lifted.fingerId, position = lifted.position, phase = TouchPhase.Ended });
            touchList = next;
        }

        internal static void NextFrame() {
            for (int i = touchList.Count - 1; i >= 0; i--) {
                Touch t = touchList[i];
                if (t.phase == TouchPhase.Ended) {
                    touchList.RemoveAt(i);
                    continue;
                }
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                touchList[i] = t;
            }
        }
    }

    public static class Resources {
        public static Object Load(string path, Type systemTypeInstance) {
            return Engine.LoadResource(path, systemTypeInstance);
        }
    }

    public static class PlayerPrefs {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        static string file;

        // host: keep the prefs in this file (null: in memory only), read at once
        public static void UseFile(string path) {
            file = path;
            values.Clear();
            if (path != null && File.Exists(path))
                values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path));
        }

        public static void Save() {
            if (file != null)
                File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        static void Set(string key, object value) {
            values[key] = JsonSerializer.SerializeToElement(value);
            // Every set writes the file at once in this stub, whereas Unity keeps changes in
            // memory until Save is called or the application quits.
            Save();
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key) {
            return values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0;
        }

        public static string GetString(string key) {
            return values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
        }
    }

    public static class JsonUtility {
        /// <summary>
        /// System.Text.Json writes and reads public properties too, and public fields through
        /// IncludeFields, unlike Unity's JsonUtility, which handles only serializable fields.
        /// </summary>
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application {
        /// <summary>
        /// Only prints the URL in this stub, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        // loads at the end of the frame the scene that the host registered under this name
        public static void LoadScene(string sceneName) {
            Engine.RequestScene(sceneName);
        }
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke() {
            foreach (UnityAction call in listeners.ToList())
                call();
        }
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Graphic : Behaviour {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text = "";
    }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Mask : Behaviour {
    }

    public class Button : Behaviour {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent {
        }
    }
}
