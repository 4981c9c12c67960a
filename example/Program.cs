// The start: dotnet run --project example -- [MODE] [THEME]. Plays one round in the scene of Scene.cs
// at 60 frames a second, until game over or 30 s, and prints what happens.
using System;
using System.Collections.Generic;
using System.Linq;
using Notification;
using UnityEngine;

Scene.StartRound(args.Length > 0 ? args[0] : null, args.Length > 1 ? args[1] : null);
PinManager pins = PinManager.Instance;
Console.WriteLine($"label: {pins.modeName.text} | speed {pins.moveSpeed} | light x {pins.lightSrc.eulerAngles.x}"
	+ (GameModeManager.IsFinalMode(FinalGameMode.COLOR) ? $" | colour {pins.colorPin}" : ""));
Console.WriteLine($"theme shown: track {Shown(pins.platform)}, camera {Shown(pins.camera)}, hole {Shown(pins.holePrefs.transform.GetChild(0).gameObject)}, "
	+ $"pooled holes {string.Join("/", pins.holeList.Select(h => Shown(h.transform.GetChild(0).gameObject)).Distinct())}, "
	+ $"shuffle platform {Shown(PlatformManager.Instance.platform)}, particles {Rgb(pins.ps1.material.color)} {Rgb(pins.ps2.material.color)}");

bool popup = false;
List<GameObject> shown = new List<GameObject>();
int frame = 0;
while (!GlobalData.isGameOver && frame < 30 * 60)
{
	Engine.Tick(Scene.Frame);
	frame++;
	if (Notify.Instance.panel.activeSelf != popup)
	{
		popup = !popup;
		Console.WriteLine(popup ? $"popup: {Notify.Instance.title.text}" : "popup closed");
	}
	List<GameObject> targets = new[] { pins.pinList, pins.bottleList, pins.bulbList, pins.starList, pins.spikesList, pins.pwList, pins.lifeList }
		.SelectMany(list => list).Where(go => go.activeSelf).ToList();
	foreach (GameObject target in targets.Except(shown))
		Console.WriteLine($"t={frame / 60f:F2} new {Describe(target)}");
	shown = targets;
	List<string> seen = targets.Select(Describe).ToList();
	if (pins.timeBar.gameObject.activeSelf)
		seen.Add($"bar {pins.timeBar.fillAmount:F2} {Rgb(pins.timeBar.color)}");
	if (frame % 15 == 0 && seen.Count > 0)
		Console.WriteLine($"t={frame / 60f:F2} " + string.Join("  ", seen));
}
Console.WriteLine(GlobalData.isGameOver ? $"game over at t={frame / 60f:F2}, games passed {GlobalData.GamePassed}" : "30 s and no game over");

// A target: its kind, where it is, how visible in VANISH, and its hole in WHACK.
string Describe(GameObject go)
{
	string text = $"{go.name} ({go.transform.position.x:F2}, {go.transform.position.y:F2})";
	Renderer mesh = Mesh(go.transform);
	if (GameModeManager.IsFinalMode(FinalGameMode.VANISH) && mesh != null)
		text += mesh.enabled ? $" alpha {mesh.material.color.a:F2}" : " hidden";
	if (pins.listObs.TryGetValue(go, out GameObject hole) && hole.activeSelf)
		text += $" hole x {hole.transform.position.x:F2}";
	return text;
}

// The first mesh renderer down the first children: the pin itself, a bulb's child, a bottle's grandchild.
static Renderer Mesh(Transform t)
{
	return t.GetComponent<MeshRenderer>() ?? (t.childCount > 0 ? Mesh(t.GetChild(0)) : null);
}

// The themes shown, of those under themes.
static string Shown(GameObject themes)
{
	return string.Join("+", Enumerable.Range(0, themes.transform.childCount).Where(i => themes.transform.GetChild(i).gameObject.activeSelf));
}

static string Rgb(Color c)
{
	return $"({c.r:F2}, {c.g:F2}, {c.b:F2})";
}
