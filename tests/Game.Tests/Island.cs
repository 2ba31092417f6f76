using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//the island as the start builds it, on a save of the test's own
static class Island
{
	public static SimManager sim;

	public static SimManager Start(params (string key, int value)[] save) => StartSeeded(7, save);

	public static SimManager StartSeeded(int seed, params (string key, int value)[] save)
	{
		Host.Clear();
		Host.prefsPath = Path.Combine(Path.GetTempPath(), "island-tests-" + Environment.ProcessId + ".txt");
		File.Delete(Host.prefsPath);
		foreach ((string key, int value) in save) PlayerPrefs.SetInt(key, value);
		UnityEngine.Random.seed = seed;
		AMenu.mInstance.videoWatched = false;
		SimManager.rewardcall = SimManager.rewardcall2 = false;
		return Reload();
	}

	//the island again, from the save as it stands
	public static SimManager Reload()
	{
		Host.Clear();
		Host.Load(() => sim = IslandScene.Build());
		Host.Run(3);
		return sim;
	}

	public static void Send(string message, object arg = null) => sim.gameObject.SendMessage(message, arg);

	//a button press, then a second of play
	public static void Press(string message, object arg = null)
	{
		Send(message, arg);
		Host.Run(1);
	}

	//a save with mate 0 bonded
	public static readonly (string, int)[] Bonded = { ("HasMate", 1), ("Mate0", 1) };

	public static GameObject Mate => Find("mateAnimals0");

	public static void Bond()
	{
		Send("FoundMate", Mate);
		Press("MakeBond");
	}

	//an enemy of that kind from the pool, placed
	public static GameObject Enemy(int kind, Vector3 position)
	{
		GameObject enemy = sim.GetDinosaurs(false, kind, 1)[0];
		enemy.transform.position = position;
		return enemy;
	}

	public static GameObject Find(string name) => Host.Objects.First(go => go.name == name);
	public static GameObject Child(GameObject parent, string name) => Host.Objects.First(go => go.name == name && go.transform.parent == parent.transform);
	public static string Text(string name) => Find(name).GetComponent<UILabel>().text;
	public static bool Shown(string name) => Find(name).activeSelf;
	public static float Slider(string name) => Find(name).GetComponent<UISlider>().sliderValue;
	public static int Health => int.Parse(Text("stats_healthLabel").Split('/')[0]);
	public static PlayerController Player => sim.curPlayer;

	//a field as the scene holds it
	public static T Field<T>(object target, string name) =>
		(T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
}
