// The start: builds the island on the engine stand-in, runs 3 s (the pools fill), then each
// command: Name or Name:arg sends that message to the SimManager object as an NGUI button does,
// wait:N runs N seconds, key:NAME presses a key. After each, 1 s runs and what changed is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

SimManager sim = null;
Host.Load(() => sim = IslandScene.Build());
Host.Run(3);
Dictionary<UILabel, string> texts = Texts();
Dictionary<GameObject, bool> shown = Shown();

foreach (string command in args)
{
	if (Host.quit)
		break;
	string[] parts = command.Split(':', 2);
	if (parts[0] == "wait")
		Host.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
	else if (parts[0] == "key")
		Host.PressKey(parts[1]);
	else
		sim.gameObject.SendMessage(parts[0], parts.Length > 1 ? Argument(parts[1]) : null);
	Host.Run(1);

	Console.WriteLine("> " + command);
	Dictionary<UILabel, string> newTexts = Texts();
	Dictionary<GameObject, bool> newShown = Shown();
	foreach (KeyValuePair<UILabel, string> label in newTexts)
		if (!texts.TryGetValue(label.Key, out string old) || old != label.Value)
			Console.WriteLine(label.Key.gameObject.name + ": " + label.Value);
	foreach (KeyValuePair<GameObject, bool> go in newShown)
		if (shown.TryGetValue(go.Key, out bool was) && was != go.Value)
			Console.WriteLine(go.Key.name + ": " + (go.Value ? "on" : "off"));
	texts = newTexts;
	shown = newShown;
}

static object Argument(string text)
{
	if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
		return i;
	if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
		return f;
	return text;
}

static Dictionary<UILabel, string> Texts() =>
	Host.Objects.Select(go => go.GetComponent<UILabel>()).Where(l => l).ToDictionary(l => l, l => l.text);

static Dictionary<GameObject, bool> Shown() => Host.Objects.ToDictionary(go => go, go => go.activeSelf);
