// Stand-in for the engine's runtime services (UnityEngine): time, input, resources, preferences,
// logging. The class Host is the stand-in's own and no engine API: the host program calls it to
// step frames, press keys and register prefabs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

		public static void PressKey(KeyCode key) { keys.Add(key); }
		public static void ReleaseKey(KeyCode key) { keys.Remove(key); }

		// A prefab is an asset, not a scene object: it leaves the live objects once registered.
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			GameObject.live.Remove(prefab);
			prefabs[path] = prefab;
		}

		// One frame: Start once, then FixedUpdate and Update on the enabled behaviours of active
		// objects, then the playing animations advance.
		public static void Step(float deltaTime)
		{
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Behaviour[] behaviours = Object.FindObjectsOfType<Behaviour>();
			foreach (string message in new[] { "Start", "FixedUpdate", "Update" })
			{
				foreach (Behaviour behaviour in behaviours)
				{
					if (!behaviour.enabled || !behaviour.gameObject.activeSelf || !GameObject.live.Contains(behaviour.gameObject))
						continue;
					if (message != "Start")
						behaviour.SendMessage(message);
					else if (!behaviour.started)
					{
						behaviour.started = true;
						behaviour.SendMessage(message);
					}
				}
			}
			foreach (Animation animation in Object.FindObjectsOfType<Animation>())
				animation.Advance(Time.deltaTime);
		}
	}

	public static class Time
	{
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
	}

	public enum KeyCode
	{
		None,
		Space
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) { return Host.keys.Contains(key); }
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		// Set by the host.
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

		public static void SetInt(string key, int value) { _ints[key] = value; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// A registered prefab, else a data file of the game's Resources folder beside the build.
		public static Object Load(string path)
		{
			Object prefab;
			if (Host.prefabs.TryGetValue(path, out prefab))
				return prefab;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null;
		}
	}
}
