// The host's part, since Unity cannot run here and engine scenes are not written: the scene and
// prefabs that the scripts expect, built in code. There is no art: blank placeholders only.
using System;
using Notification;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	public const float Frame = 1f / 60f;

	/// <summary>
	/// Starts a round as the game does: a MODE given is the player's choice (none leaves the mode
	/// unset), THEME the platform. Builds the scene, runs its first frame and presses play.
	/// </summary>
	public static void StartRound(string mode, string theme)
	{
		if (mode != null)
		{
			GameModeManager.SetFinalGameMode(Enum.Parse<FinalGameMode>(mode, true));
			PlayerPrefs.SetInt("MODE_SET", 1);
		}
		if (theme != null)
			PlayerPrefs.SetInt("CURRENT_PLATFORM", int.Parse(theme));
		Build();
		Engine.Tick(Frame);
		GlobalData.isInGamePlay = true;
	}

	public static void Build()
	{
		new GameObject("GameModeManager").AddComponent<GameModeManager>();
		new GameObject("Localize").AddComponent<Localize>();

		GameObject sound = new GameObject("SoundManager");
		sound.AddComponent<AudioSource>();
		SoundManager sounds = sound.AddComponent<SoundManager>();
		sounds.charFail = new AudioClip { name = "charFail" };
		sounds.glassBreak = new AudioClip { name = "glassBreak" };
		sounds.timeOver = new AudioClip { name = "timeOver" };

		Notify notify = new GameObject("Canvas").AddComponent<Notify>();
		notify.panel = Make("Popup", notify.transform);
		notify.panel.SetActive(false);
		notify.title = Make("Title", notify.panel.transform).AddComponent<Text>();
		notify.message = Make("Message", notify.panel.transform).AddComponent<Text>();

		PlatformManager platforms = new GameObject("PlatformManager").AddComponent<PlatformManager>();
		platforms.platform = Themes(Make("Platform", platforms.transform));

		GameObject camera = Themes(Make("Camera", null, 0f, 5f, -10f));

		Hammer hammer = Make("Hammer", Make("HammerHolder", null, 2f, 3f).transform).AddComponent<Hammer>();
		hammer.shadow = Make("Shadow", null, 2f);

		End end = Make("End", null, 6f).AddComponent<End>();
		end.cameraOb = camera;
		BoxCollider zone = end.gameObject.AddComponent<BoxCollider>();
		zone.isTrigger = true;
		zone.size = new Vector3(1f, 6f, 4f);

		PinManager pins = new GameObject("PinManager").AddComponent<PinManager>();
		pins.platform = Themes(Make("Track"));
		pins.camera = camera;
		GameObject barFrame = Make("TimeBarFrame");
		barFrame.SetActive(false);
		pins.timeBar = Make("TimeBar", barFrame.transform).AddComponent<Image>();
		pins.timeBar.color = new Color(0.2f, 0.8f, 0.2f);
		pins.timeBar.gameObject.SetActive(false);
		pins.modeName = Make("ModeName").AddComponent<Text>();
		pins.ps1 = Make("ps1").AddComponent<MeshRenderer>();
		pins.ps2 = Make("ps2").AddComponent<MeshRenderer>();
		pins.lightSrc = Make("Light", null, 0f, 10f).transform;
		pins.particleColor = new[] { new Color(1f, 0.9f, 0.3f), new Color(0.3f, 0.8f, 1f), new Color(1f, 0.4f, 0.7f) };

		pins.prefab = Target("Pin");
		pins.prefab.AddComponent<MeshRenderer>();
		Color[] colors = { new Color(1f, 0f, 0f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f), new Color(1f, 1f, 0f) };
		pins.pinPrefs = new GameObject[colors.Length];
		for (int i = 0; i < colors.Length; i++)
		{
			pins.pinPrefs[i] = Target(((COLOR_MODE_PIN)i).ToString());
			pins.pinPrefs[i].AddComponent<MeshRenderer>().material.color = colors[i];
		}
		pins.bottlePref = Target("Bottle");
		Glass(Make("Mesh", Make("Glass", pins.bottlePref.transform).transform));
		Make("Shards", pins.bottlePref.transform);
		pins.bulbPref = Target("Bulb");
		Glass(Make("Mesh", pins.bulbPref.transform));
		Make("Broken", pins.bulbPref.transform);
		pins.starPrefs = Target("Star", "Star");
		pins.pwPrefs = Target("Powerup", "Powerup");
		pins.lifePrefs = Target("Life", "Life");
		pins.spikesPref = Target("Spikes", "Spikes");
		pins.holePrefs = Make("Hole");
		pins.holePrefs.SetActive(false);
		Themes(Make("Themes", pins.holePrefs.transform));
	}

	static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	// A prefab of the track: inactive, with a box collider and a rigidbody; a token on its layer
	// has its model as child 0.
	static GameObject Target(string name, string layer = null)
	{
		GameObject go = Make(name);
		go.SetActive(false);
		go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1f, 0.5f);
		go.AddComponent<Rigidbody>();
		if (layer != null)
		{
			go.layer = LayerMask.NameToLayer(layer);
			Make("Model", go.transform);
		}
		return go;
	}

	// Bottles and bulbs are translucent, at alpha 183/255.
	static void Glass(GameObject mesh)
	{
		mesh.AddComponent<MeshRenderer>().material.color = new Color(1f, 1f, 1f, 183f / 255f);
	}

	// Three themes, one a child; PinManager.ChangePlatform shows the CURRENT_PLATFORM one.
	static GameObject Themes(GameObject go)
	{
		for (int i = 0; i < 3; i++)
			Make("Theme" + i, go.transform);
		return go;
	}
}
