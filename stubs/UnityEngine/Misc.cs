// Stands in for the Unity engine: input, time, screen, application, player prefs, audio, resources, random and debug.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { RightShift = 303, LeftShift = 304, RightAlt = 307, LeftAlt = 308 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase { get; internal set; }
		public Vector2 position { get; internal set; }
	}

	public static class Input
	{
		static bool[] held = new bool[3], frameHeld = new bool[3], lastHeld = new bool[3];
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static Vector3 mouse;

		internal static void reset()
		{
			held = new bool[3];
			frameHeld = new bool[3];
			lastHeld = new bool[3];
			keys.Clear();
			mouse = Vector3.zero;
		}
		internal static void setMouse(float x, float y) { mouse = new Vector3(x, y, 0); }
		internal static void setButton(int button, bool down) { held[button] = down; }
		internal static void setKey(KeyCode key, bool down)
		{
			if (down) keys.Add(key);
			else keys.Remove(key);
		}
		// The buttons are read once a frame; Down and Up are the change since the last frame.
		internal static void beginFrame() { Array.Copy(held, frameHeld, 3); }
		internal static void endFrame() { Array.Copy(frameHeld, lastHeld, 3); }

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return frameHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return frameHeld[button] && !lastHeld[button]; }
		public static bool GetMouseButtonUp(int button) { return !frameHeld[button] && lastHeld[button]; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// Always an empty array in this stub, so no touch is ever seen; Unity returns the touches
		/// of the current frame.
		/// </summary>
		public static Touch[] touches { get { return new Touch[0]; } }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 with no setter in this stub; in Unity 0.02 is only the default, and it can
		/// be set.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeScale { get; set; } = 1;

		internal static void reset()
		{
			deltaTime = 0;
			time = 0;
			timeScale = 1;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Both sizes are fixed at 960 by 600 in this stub; Unity reports the real screen or window
		/// size.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 600; } }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7,
		IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		/// <summary>
		/// Always Desktop in this stub, whatever machine runs it; Unity reports the actual device
		/// kind.
		/// </summary>
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone { get { return done; } }
	}

	public static class Application
	{
		internal static int level = -1;
		internal static string levelName = "";

		// Loads at the end of the frame.
		public static void LoadLevel(string name) { Engine.requestLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.requestLoad(levelName, op);
			return op;
		}

		public static int loadedLevel { get { return level; } }
		public static string loadedLevelName { get { return levelName; } }
		/// <summary>
		/// The platform and both flags below are fixed in this stub; Unity reports where the player
		/// really runs.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Held only in memory in this stub, so nothing survives the process; Unity saves these
		/// values to disk.
		/// </summary>
		internal static Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
	}

	public class AudioClip : Object
	{
		float m_Length;

		// Seconds.
		public float length { get { return m_Length; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, m_Length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] internal AudioClip m_Clip;
		[SerializeField] internal bool m_Loop;
		[SerializeField] internal float m_Volume = 1;
		bool playing;
		float startedAt;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = value; } }

		// Plays for the clip's length of frame time (audio does not follow Time.timeScale), or until
		// stopped when looping.
		public bool isPlaying
		{
			get { return playing && !ReferenceEquals(m_Clip, null) && (m_Loop || Engine.unscaledTime - startedAt < m_Clip.length); }
		}
		public void Play()
		{
			playing = true;
			startedAt = Engine.unscaledTime;
		}
		public void Stop() { playing = false; }
	}

	public static class Resources
	{
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		internal static void reset() { assets.Clear(); }

		// Host API: what Load returns under that name.
		public static void register(string name, Object asset) { assets[name] = asset; }

		public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random();

		public static float value { get { return (float)rng.NextDouble(); } }
		public static int Range(int min, int max) { return min < max ? rng.Next(min, max) : min; }
		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(rng.NextDouble());
				return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
		/// <summary>
		/// Draws nothing in this stub; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
