// Stand-in for Unity's runtime services: Time, Input (keys and touches, fed by the host), Screen (size, dpi,
// orientation, set by the host), PlayerPrefs (kept in a file that the host names), Debug (prints),
// Application and QualitySettings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
	}

	/// <summary>
	/// Only four keys, numbered 0 to 3 here; Unity numbers letter keys by their lowercase character
	/// codes, so casts between ints and keys do not match.
	/// </summary>
	public enum KeyCode { None, BackQuote, C, W }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input {
		/// <summary>The host's feed for the coming frame.</summary>
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode> (), keysHeld = new HashSet<KeyCode> (), keysUp = new HashSet<KeyCode> ();
		public static readonly List<Touch> touchList = new List<Touch> ();
		public static bool multiTouchEnabled = true;
		static Vector3 lastPointer;

		public static bool GetKeyDown (KeyCode key) { return keysDown.Contains (key); }
		public static bool GetKey (KeyCode key) { return keysHeld.Contains (key); }
		public static bool GetKeyUp (KeyCode key) { return keysUp.Contains (key); }

		public static int touchCount { get { return touchList.Count; } }
		public static Touch GetTouch (int index) { return touchList[index]; }
		public static Touch[] touches { get { return touchList.ToArray (); } }
		/// <summary>On a phone the first touch stands for the mouse.</summary>
		public static Vector3 mousePosition {
			get {
				if (touchList.Count > 0) lastPointer = touchList[0].position;
				return lastPointer;
			}
		}

		public static void Clear () {
			keysDown.Clear ();
			keysHeld.Clear ();
			keysUp.Clear ();
			touchList.Clear ();
		}
	}

	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen {
		/// <summary>
		/// Plain fields with a fixed starting size here; in Unity these are read-only properties of
		/// the real display.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
		public static float dpi = 320f;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static bool autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true, autorotateToPortraitUpsideDown = true;
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object> ();
		static string file;

		/// <summary>Points the prefs at a file and reads what it holds.</summary>
		public static void Open (string path) {
			file = path;
			values.Clear ();
			if (!File.Exists (path)) return;
			foreach (string line in File.ReadAllLines (path)) {
				string[] p = line.Split ('\t');
				if (p.Length != 3) continue;
				values[p[1]] = p[0] == "i" ? int.Parse (p[2], CultureInfo.InvariantCulture) : p[0] == "f" ? (object)float.Parse (p[2], CultureInfo.InvariantCulture) : p[2];
			}
		}

		public static void Save () {
			if (file == null) return;
			File.WriteAllLines (file, values.Select (kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + kv.Key + "\t" + Convert.ToString (kv.Value, CultureInfo.InvariantCulture)));
		}

		public static int GetInt (string key, int defaultValue = 0) { return values.TryGetValue (key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat (string key, float defaultValue = 0f) { return values.TryGetValue (key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString (string key, string defaultValue = "") { return values.TryGetValue (key, out object v) && v is string s ? s : defaultValue; }
		public static void SetInt (string key, int value) { values[key] = value; }
		public static void SetFloat (string key, float value) { values[key] = value; }
		public static void SetString (string key, string value) { values[key] = value; }
		public static void DeleteAll () { values.Clear (); }
	}

	public static class Debug {
		public static Action<string> output = Console.WriteLine;
		public static void Log (object message) { output (Convert.ToString (message, CultureInfo.InvariantCulture)); }
		public static void LogWarning (object message) { output ("warning: " + message); }
		public static void LogError (object message) { output ("error: " + message); }
	}

	public static class Application {
		public static int targetFrameRate = -1;
	}

	public static class QualitySettings {
		public static int vSyncCount = 1;
	}
}
