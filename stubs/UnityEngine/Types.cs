// Stand-in for the Unity engine: value types, time, input, application, player prefs, resources, assets and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
		public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f); } }
		public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Color color;
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Clamp01(float v) { return v < 0 ? 0 : v > 1 ? 1 : v; }
	}

	public static class Random
	{
		static System.Random r = new System.Random();
		/// <summary>Max exclusive.</summary>
		public static int Range(int min, int max) { return max <= min ? min : r.Next(min, max); }
		/// <summary>Max inclusive.</summary>
		public static float Range(float min, float max) { return min + (float)r.NextDouble() * (max - min); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		public static bool GetMouseButton(int button) { return Engine.mouse[button]; }
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}

	public enum SystemLanguage { English = 10, Japanese = 22 }

	public class YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Application
	{
		/// <summary>
		/// Always reports English in this stub, whereas Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		/// <summary>
		/// Fixed to false here; in Unity it is true on phone and tablet platforms.
		/// </summary>
		public static bool isMobilePlatform { get { return false; } }

		/// <summary>UNITY_PERSISTENT_DATA_PATH, else ./save.</summary>
		public static string persistentDataPath
		{
			get
			{
				// Uses the UNITY_PERSISTENT_DATA_PATH variable or a save folder under the working
				// directory, creating it on every read. Unity instead gives a fixed per-platform
				// folder.
				string p = Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? "save");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			// Only records the name in Engine.LoadedLevels and prints it, returning an operation
			// that is already done. Unity loads the level's objects over later frames.
			Engine.LoadedLevels.Add(levelName);
			Console.WriteLine("[level] " + levelName);
			return new AsyncOperation() { isDone = true };
		}

		/// <summary>
		/// Prints the address instead of opening it in a browser as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
	}

	/// <summary>Kept as JSON in a file under persistentDataPath, written by Save and on quit.</summary>
	public static class PlayerPrefs
	{
		internal static string loadedFrom;
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				// Rereads the JSON file whenever persistentDataPath resolves to another folder.
				// Unity keeps PlayerPrefs in a platform store, not a file under
				// persistentDataPath.
				if (loadedFrom != file)
				{
					loadedFrom = file;
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void Save() { File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values)); }
	}

	/// <summary>Loads from the Resources folder beside the program: .json/.txt, .png and .wav files.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			if (typeof(T) == typeof(TextAsset))
			{
				foreach (string ext in new[] { ".json", ".txt" })
					if (File.Exists(basePath + ext)) return new TextAsset() { name = name, text = File.ReadAllText(basePath + ext) } as T;
			}
			else if (typeof(T) == typeof(Texture2D) && File.Exists(basePath + ".png"))
			{
				// The texture carries only its name and no pixel data, unlike a Unity Texture2D
				// loaded from Resources.
				return new Texture2D() { name = name } as T;
			}
			else if (typeof(T) == typeof(AudioClip) && File.Exists(basePath + ".wav"))
			{
				return AudioClip.FromWav(name, File.ReadAllBytes(basePath + ".wav")) as T;
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Sprite : Object { }
	public class Camera : Behaviour { }

	public class Mesh : Object
	{
		internal List<UIVertex> vertices = new List<UIVertex>();
		internal List<int> indices = new List<int>();
	}

	public sealed class AudioClip : Object
	{
		float[] data;
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip() { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
		}

		public bool GetData(float[] data, int offsetSamples)
		{
			Array.Copy(this.data, offsetSamples * channels, data, 0, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
			return true;
		}

		// 16-bit PCM WAV.
		internal static AudioClip FromWav(string name, byte[] wav)
		{
			int channels = BitConverter.ToInt16(wav, 22), frequency = BitConverter.ToInt32(wav, 24);
			int pos = 12;
			while (Encoding.ASCII.GetString(wav, pos, 4) != "data") pos += 8 + BitConverter.ToInt32(wav, pos + 4);
			int count = BitConverter.ToInt32(wav, pos + 4) / 2;
			var values = new float[count];
			for (int i = 0; i < count; i++) values[i] = BitConverter.ToInt16(wav, pos + 8 + i * 2) / 32768f;
			AudioClip clip = Create(name, count / channels, channels, frequency, false);
			clip.SetData(values, 0);
			return clip;
		}
	}

	/// <summary>Stands in for the sound device: prints what it plays.</summary>
	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Console.WriteLine("[sound] {0} ({1:F2})", clip.name, volumeScale);
		}
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class MultilineAttribute : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
