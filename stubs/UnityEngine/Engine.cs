// Stand-in for the Unity engine's static services: Time, Input, Application, PlayerPrefs (a plain
// key=value file), Debug and WaitForSeconds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime = 0.02f;
		public static float time;
	}

	public static class Input
	{
		internal static HashSet<string> pressed = new HashSet<string>();
		internal static HashSet<string> down = new HashSet<string>();

		//true in the frame after the host pressed that key
		public static bool GetKeyDown(string name) => down.Contains(name);
	}

	public static class Application
	{
		//set by the host
		public static int loadedLevel;

		//scenes are not reloaded
		public static void LoadLevel(int index)
		{
			loadedLevel = index;
			Debug.Log("LoadLevel " + index);
		}

		public static void Quit() => Host.quit = true;

		public static void OpenURL(string url) => Console.WriteLine("open: " + url);
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> values;

		//read at first use
		static Dictionary<string, int> Values()
		{
			if (values == null)
			{
				values = new Dictionary<string, int>();
				if (File.Exists(Host.prefsPath))
					foreach (string line in File.ReadAllLines(Host.prefsPath))
					{
						int split = line.LastIndexOf('=');
						if (split > 0) values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
					}
			}
			return values;
		}

		//written on every change
		static void Save() => File.WriteAllLines(Host.prefsPath, Values().Select(v => v.Key + "=" + v.Value));

		public static bool HasKey(string key) => Values().ContainsKey(key);
		public static int GetInt(string key) => Values().TryGetValue(key, out int value) ? value : 0;

		public static void SetInt(string key, int value)
		{
			Values()[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Values().Clear();
			Save();
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
