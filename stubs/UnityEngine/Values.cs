// Stand-in for the Unity engine's value types and static services (Unity is not on these
// machines): only the members that the game's scripts and the Player call.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public override string ToString() {
			return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ", " + z.ToString("0.##") + ")";
		}
	}

	public struct Vector2 {
		public float x, y;
		public static readonly Vector2 zero = new Vector2();
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		internal bool Contains(float px, float py) {
			return px >= x && px < x + width && py >= y && py < y + height;
		}

		public override string ToString() {
			return "[" + x.ToString("0.#") + "," + y.ToString("0.#") + "," + width.ToString("0.#") + "," + height.ToString("0.#") + "]";
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString() {
			return "(" + r.ToString("0.##") + ", " + g.ToString("0.##") + ", " + b.ToString("0.##") + ", " + a.ToString("0.##") + ")";
		}
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c) {
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public class RectOffset {
		public int left, right;
	}

	public static class Mathf {
		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}

		public static float Round(float f) {
			return (float)Math.Round(f);
		}
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		// The int form excludes max.
		public static int Range(int min, int max) {
			return random.Next(min, max);
		}

		// The float form includes max.
		public static float Range(float min, float max) {
			return min + (max - min) * (float)random.Next(0, 1000001) / 1000000f;
		}
	}

	public static class Time {
		public static float deltaTime {
			// Every frame lasts a fixed 0.02 seconds in this stub, whereas Unity measures the real
			// frame time; at this rate 1 / 0.02 gives 50 frames a second.
			get { return 0.02f; }
		}

		public static float smoothDeltaTime {
			get { return 0.02f; }
		}
	}

	public static class Screen {
		/// <summary>
		/// A fixed 480 by 320 screen, whereas Unity reports the real window size.
		/// </summary>
		public const int width = 480;
		public const int height = 320;
	}

	public static class Input {
		public static Vector3 mousePosition;
	}

	public static class Debug {
		public static void Log(object message) {
			Engine.Print("log: " + message);
		}
	}

	public static class Application {
		public static bool runInBackground;

		// The level loads at the end of the frame.
		public static void LoadLevel(string name) {
			Engine.pendingLevel = name;
		}

		/// <summary>
		/// Only prints the address, whereas Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) {
			Engine.Print("url: " + url);
		}
	}

	// Kept in the file that PLAYERPREFS names (unset: PlayerPrefs.txt), one KEY=value a line.
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;
		static string loaded;

		static string Path {
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt"; }
		}

		static Dictionary<string, string> Prefs {
			get {
				if (loaded != Path) {
					loaded = Path;
					prefs = new Dictionary<string, string>();
					if (File.Exists(loaded)) {
						foreach (string line in File.ReadAllLines(loaded)) {
							int i = line.IndexOf('=');
							if (i > 0) {
								prefs[line.Substring(0, i)] = line.Substring(i + 1);
							}
						}
					}
				}
				return prefs;
			}
		}

		public static int GetInt(string key) {
			int value;
			string text;
			Prefs.TryGetValue(key, out text);
			int.TryParse(text, out value);
			return value;
		}

		public static string GetString(string key) {
			string text;
			return Prefs.TryGetValue(key, out text) ? text : string.Empty;
		}

		public static void SetInt(string key, int value) {
			Prefs[key] = value.ToString();
		}

		public static void SetString(string key, string value) {
			Prefs[key] = value;
		}

		/// <summary>
		/// Values reach the file only through Save here; Unity also writes them when the
		/// application quits.
		/// </summary>
		public static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Prefs) {
				lines.Add(pair.Key + "=" + pair.Value);
			}
			File.WriteAllLines(Path, lines);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute {
	}
}
