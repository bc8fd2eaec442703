// Stand-in for the Unity engine's static services: Time, Input, Application, Screen, PlayerPrefs,
// Resources, Random and Debug. The host presses keys and clicks through Input.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public const float FrameTime = 1f / 60f;
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		internal static double timeAsDouble, realTime, timeSinceLevelLoadAsDouble;
		public static float time { get { return (float)timeAsDouble; } }
		public static float timeSinceLevelLoad { get { return (float)timeSinceLevelLoadAsDouble; } }
		public static float realtimeSinceStartup { get { return (float)realTime; } }
		public static float unscaledDeltaTime { get { return FrameTime; } }

		internal static void BeginFrame()
		{
			frameCount++;
			// deltaTime is always a sixtieth of a second times timeScale, and unscaledDeltaTime is
			// always a sixtieth, rather than the measured frame time Unity reports.
			deltaTime = FrameTime * timeScale;
			timeAsDouble += deltaTime;
			timeSinceLevelLoadAsDouble += deltaTime;
			realTime += FrameTime;
		}
		internal static void Reset() { timeScale = 1; deltaTime = 0; frameCount = 0; timeAsDouble = realTime = timeSinceLevelLoadAsDouble = 0; }
	}

	public enum KeyCode { None, Space, Return, Escape, UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, LeftControl, R }

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static bool clickPending, click;
		public static Vector3 mousePosition;

		static KeyCode Key(string name)
		{
			switch (name)
			{
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "space": return KeyCode.Space;
				case "left shift": return KeyCode.LeftShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "return": return KeyCode.Return;
				case "escape": return KeyCode.Escape;
			}
			KeyCode k;
			return Enum.TryParse(name, true, out k) ? k : KeyCode.None;
		}
		// The engine's default input settings: buttons and axes read these keys.
		static KeyCode ButtonKey(string button)
		{
			// Fire1 reads only Left Control here, while Unity's default Fire1 also fires on mouse
			// button 0; Fire2 maps to no key in this stub.
			return button == "Jump" ? KeyCode.Space : button == "Fire1" ? KeyCode.LeftControl : button == "Fire3" ? KeyCode.LeftShift : KeyCode.None;
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKey(string name) { return GetKey(Key(name)); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Key(name)); }
		public static bool GetButton(string button) { return GetKey(ButtonKey(button)); }
		public static bool GetButtonDown(string button) { return GetKeyDown(ButtonKey(button)); }
		public static float GetAxis(string axis)
		{
			float v;
			if (axes.TryGetValue(axis, out v)) return v;
			// Axes jump straight to -1, 0 or 1 from the arrow keys only. Unity's default
			// Horizontal and Vertical also read the WASD keys and ease toward the target value.
			if (axis == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
			if (axis == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
			return 0;
		}
		/// <summary>
		/// Only the left button (0) ever reports a press in this stub.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && click; }

		// ---- the host's side ----
		/// <summary>Holds a key down from the next frame on; it is "down" for that one frame.</summary>
		public static void Press(KeyCode key) { pressed.Add(key); }
		public static void Press(string name) { Press(Key(name)); }
		public static void Release(KeyCode key) { held.Remove(key); pressed.Remove(key); }
		public static void Release(string name) { Release(Key(name)); }
		public static void SetAxis(string axis, float value) { axes[axis] = value; }
		/// <summary>A mouse press at a screen point, seen in the next frame.</summary>
		public static void Click(Vector3 screenPoint) { mousePosition = screenPoint; clickPending = true; }

		internal static void BeginFrame()
		{
			foreach (KeyCode k in pressed) if (held.Add(k)) down.Add(k);
			pressed.Clear();
			click = clickPending;
			clickPending = false;
		}
		internal static void EndFrame() { down.Clear(); click = false; }
		internal static void Reset() { held.Clear(); pressed.Clear(); down.Clear(); axes.Clear(); click = clickPending = false; mousePosition = Vector3.zero; }
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static int targetFrameRate = -1;
		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		public static void LoadLevel(string name)
		{
			if (!Engine.Scenes.Contains(name)) Debug.LogError("Level '" + name + "' is not in the build");
			else Engine.RequestLoad(Engine.Scenes.IndexOf(name));
		}
	}

	public struct Resolution { public int width, height, refreshRate; }

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE") ?? "playerprefs.txt"; } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length < 3) continue;
						string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
						values[key] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
					}
				return values;
			}
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				lines.Add(kind + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(v));
			}
			File.WriteAllLines(FilePath, lines);
		}

		/// <summary>Drops what is held in memory: the next read comes from the file (a restart).</summary>
		public static void Reload() { values = null; }
	}

	public static class Resources
	{
		public static Object Load(string path) { Object o; return Engine.ResourceFiles.TryGetValue(path, out o) ? o : null; }
		public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static int seed { set { rng = new System.Random(value); } }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// The float range here excludes max, whereas Unity's float Random.Range can return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static float value { get { return (float)rng.NextDouble(); } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Log(message); }
		/// <summary>
		/// Warnings and errors go to standard error exactly like Log, with no severity kept, unlike
		/// Unity's console.
		/// </summary>
		public static void LogError(object message) { Log(message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}
