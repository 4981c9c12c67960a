/*
 * Plays rounds of the game headlessly by ticking an Engine over a Scene, then checks spawning,
 * movement, timers, misses, themes and re-arming through the pools and fields of the PinManager a
 * round leaves in its Instance slot. Each test calls Start first, then advances time with Run,
 * single Engine.Tick calls or FramesUntil, and reads what is on screen through Targets. Frame
 * counts stand for time at 60 frames a second, so 59 to 61 frames means about one second. Printed
 * captures console output, where the expected sound cues appear as lines like "sound: charFail".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Notification;
using UnityEngine;
using Xunit;

// The scripts keep static state (Instance slots, GlobalData, PlayerPrefs): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Rounds played in the example's scene, through the scripts as the program joins them.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Clears the engine, PlayerPrefs, every GlobalData flag, the score and the static move speed,
	/// then seeds Unity's Random so a given seed replays the same round; all of this runs before
	/// Scene.StartRound so no state carries over from the previous test.
	/// </summary>
	static PinManager Start(string mode = null, string theme = null, int seed = 1)
	{
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		GlobalData.isInGamePlay = GlobalData.isGameOver = GlobalData.isInBonusRound = GlobalData.isInTutorial = false;
		GlobalData.GamePassed = 0;
		ScoreManager.score = 0;
		PinManager.CURRENT_MOVE_SPEED = 0f;
		UnityEngine.Random.InitState(seed);
		Scene.StartRound(mode, theme);
		return PinManager.Instance;
	}

	/// <summary>
	/// Ticks seconds times 60 frames, rounded, so Run(1.5f) is 90 frames and Run(0.3f) is 18.
	/// </summary>
	static void Run(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds * 60f); i++)
			Engine.Tick(Scene.Frame);
	}

	// Frames run until the condition holds; fails the test after 60 s.
	static int FramesUntil(Func<bool> condition)
	{
		// The condition is checked before each tick, so a condition already true returns 0; the
		// result is the number of frames ticked, which timing asserts compare against, and 3600
		// frames is the 60 s limit.
		for (int frames = 0; frames < 3600; frames++)
		{
			if (condition())
				return frames;
			Engine.Tick(Scene.Frame);
		}
		throw new Xunit.Sdk.XunitException("never happened");
	}

	static List<GameObject> Targets(PinManager pins)
	{
		// Only active objects count, since pooled objects stay in their lists when recycled;
		// holeList is left out, so Whack holes are never counted as targets.
		return new[] { pins.pinList, pins.bottleList, pins.bulbList, pins.starList, pins.spikesList, pins.pwList, pins.lifeList }
			.SelectMany(list => list).Where(go => go.activeSelf).ToList();
	}

	/// <summary>
	/// The finally block puts the real writer back even when an assertion inside play throws, so
	/// later tests do not write into this StringWriter.
	/// </summary>
	static string Printed(Action play)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			play();
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	static void AssertOnlyTheme(GameObject themes, int theme)
	{
		// Passes only if child number theme is active and every other child is inactive.
		for (int i = 0; i < themes.transform.childCount; i++)
			Assert.Equal(i == theme, themes.transform.GetChild(i).gameObject.activeSelf);
	}

	// Start a round.
	[Fact]
	public void Start_NoModeChosen_ClassicWithTheLocalizedLabelAndThePools()
	{
		PinManager pins = Start();

		Assert.Equal(FinalGameMode.CLASSIC, GameModeManager.GetFinalMode());
		Assert.Equal("GAME MODES", pins.modeName.text);
		Assert.Equal(6.5f, pins.moveSpeed);
		// Pool sizes in order: pins, bottles, bulbs, stars, spikes, power-ups, holes.
		Assert.Equal(new[] { 10, 10, 10, 3, 3, 3, 30 }, new[] { pins.pinList, pins.bottleList, pins.bulbList, pins.starList, pins.spikesList, pins.pwList, pins.holeList }.Select(list => list.Count));
		Assert.Empty(Targets(pins));
	}

	[Theory]
	[InlineData("CLASSIC", 6.5f)]
	[InlineData("WHACK", 4.5f)]
	[InlineData("TIME", 6.5f)]
	[InlineData("VANISH", 5.5f)]
	[InlineData("BOTTLE", 6.5f)]
	[InlineData("BULB", 6.5f)]
	[InlineData("COLOR", 6.5f)]
	[InlineData("SHUFFLE", 0f)]
	public void Start_ChosenMode_KeptNamedOnTheLabelWithItsSpeed_WhackTiltsTheLight(string mode, float speed)
	{
		PinManager pins = Start(mode);

		Assert.Equal(mode, GameModeManager.GetFinalMode().ToString());
		Assert.Equal(mode, pins.modeName.text);
		Assert.Equal(speed, pins.moveSpeed);
		// Only WHACK is expected to tilt the light to 145 degrees on x.
		Assert.Equal(mode == "WHACK" ? 145f : 0f, pins.lightSrc.eulerAngles.x);
	}

	[Fact]
	public void Start_Color_PinsOfTheRoundsColourUntilTheFirstPoint()
	{
		PinManager pins = Start("COLOR", seed: 3);
		pins.minPin = 3;
		Run(1.5f);

		Assert.All(pins.pinList, pin => Assert.Equal(pins.colorPin.ToString(), pin.name));
		Assert.True(Targets(pins).Count > 1);
	}

	// Spawn targets.
	[Theory]
	[InlineData("CLASSIC", 0, "Pin", 0.12f)]
	[InlineData("BOTTLE", 0, "Bottle", 0.365f)]
	[InlineData("BULB", 0, "Bulb", 0.48f)]
	[InlineData("WHACK", 1, "Bulb", -1.4f)]
	[InlineData("TIME", 1, "Bottle", 0.365f)]
	[InlineData("VANISH", 2, "Bulb", 0.48f)]
	public void Spawn_FirstTargetByModeAndGamesPassed(string mode, int gamesPassed, string kind, float y)
	{
		PinManager pins = Start(mode);
		GlobalData.GamePassed = gamesPassed;
		Engine.Tick(Scene.Frame);

		GameObject target = Assert.Single(Targets(pins));
		Assert.Equal(kind, target.name);
		Assert.InRange(target.transform.position.x, -4f, -3.8f);
		// Compared to 3 decimal places.
		Assert.Equal(y, target.transform.position.y, 3);
		// Only Whack targets are expected to be paired with a hole in listObs.
		Assert.Equal(mode == "WHACK", pins.listObs.ContainsKey(target));
	}

	[Fact]
	public void Spawn_StarsSpikesAndPowerUpsOverFivePoints_RemovedAsTheyLeaveTheEndZone()
	{
		PinManager pins = Start("TIME");
		HashSet<string> kinds = new HashSet<string>();
		// timeRemain is set high so the TIME round cannot end during the 2400 frames (40 s) played
		// here.
		void Play(int score)
		{
			ScoreManager.score = score;
			pins.timeRemain = 1000f;
			for (int frame = 0; frame < 40 * 60; frame++)
			{
				Engine.Tick(Scene.Frame);
				foreach (GameObject target in Targets(pins))
				{
					kinds.Add(target.name);
					// Pins are exempt from the end-zone check; every other kind must be gone
					// before x reaches 6.8.
					Assert.True(target.name == "Pin" || target.transform.position.x < 6.8f, target.name + " passed the end zone");
				}
			}
		}

		Play(5);
		Assert.Equal(new[] { "Pin", "Spikes", "Star" }, kinds.OrderBy(k => k));
		Play(6);
		Assert.Contains("Powerup", kinds);
		Assert.False(GlobalData.isGameOver);
	}

	[Fact]
	public void Spawn_LifeOnceScoreToGetLifeIsPassed_OnlyOne()
	{
		PinManager pins = Start();
		// One point past the threshold; the first spawn is expected to be the life, and no second
		// life follows.
		ScoreManager.score = pins.scoreToGetLife + 1;
		Engine.Tick(Scene.Frame);

		Assert.Equal("Life", Assert.Single(Targets(pins)).name);
		Run(1f);
		Assert.Equal(new[] { "Life", "Pin" }, Targets(pins).Select(t => t.name).OrderBy(n => n));
		Assert.Single(pins.lifeList);
	}

	[Fact]
	public void Spawn_Pacing_BurstTutorialAndWhackGaps()
	{
		// Each wait ends when deltaTime is back at 0, which is when the gap just chosen is read;
		// the extra tick moves past that frame so the next wait finds a new one.
		float[] Gaps(string mode, bool tutorial)
		{
			PinManager pins = Start(mode);
			GlobalData.isInTutorial = tutorial;
			ScoreManager.score = 55;
			pins.minPin = 100;
			pins.isToMove = false;
			List<float> gaps = new List<float>();
			for (int i = 0; i < 20; i++)
			{
				FramesUntil(() => pins.deltaTime == 0f);
				gaps.Add(pins.minTimeIntervalToActivePin);
				Engine.Tick(Scene.Frame);
			}
			return gaps.ToArray();
		}

		float[] classic = Gaps("CLASSIC", false);
		Assert.Contains(0.43f, classic);
		Assert.Contains(classic, gap => gap >= 0.5f && gap <= 0.65f);
		Assert.All(classic, gap => Assert.True(gap == 0.43f || (gap >= 0.5f && gap <= 0.65f)));
		Assert.All(Gaps("CLASSIC", true), gap => Assert.Equal(0.65f, gap));
		// Whack gaps are the classic ones times 1.4: 0.43 becomes 0.602, and 0.5 to 0.65 becomes
		// 0.7 to 0.91.
		Assert.All(Gaps("WHACK", false), gap => Assert.True(Math.Abs(gap - 0.43f * 1.4f) < 1e-4 || (gap >= 0.7f && gap <= 0.91f)));
	}

	// Move and recycle targets.
	[Fact]
	public void Move_TargetsRunRightAtTheirSpeed_RecycledPastTen_ThenTheNextComes()
	{
		PinManager pins = Start("TIME");
		Engine.Tick(Scene.Frame);
		GameObject pin = Assert.Single(Targets(pins));
		float x = pin.transform.position.x;
		Run(1f);
		// At 6.5 units a second, one second moves the pin 6.5 units right, checked to 2 decimals.
		Assert.Equal(x + 6.5f, pin.transform.position.x, 2);

		FramesUntil(() => !pin.activeSelf);
		Assert.True(pin.transform.position.x > 10f);
		Assert.Equal(0, pins.currentPins);
		// The next target must appear within 45 frames, three quarters of a second.
		Assert.True(FramesUntil(() => Targets(pins).Count > 0) < 45);
	}

	[Theory]
	[InlineData(0, 1f)]
	[InlineData(1, 183f / 255f)]
	[InlineData(2, 183f / 255f)]
	public void Move_Vanish_FadesNearTheShadowAndComesBackAfterIt(int gamesPassed, float fullAlpha)
	{
		PinManager pins = Start("VANISH");
		GlobalData.GamePassed = gamesPassed;
		Engine.Tick(Scene.Frame);
		GameObject target = Assert.Single(Targets(pins));
		Renderer mesh = target.GetComponent<MeshRenderer>();
		// Walks down first children until one carries a MeshRenderer.
		for (Transform t = target.transform; mesh == null; t = t.GetChild(0))
			mesh = t.GetChild(0).GetComponent<MeshRenderer>();
		float shadow = Hammer.Instance.shadow.transform.position.x;

		FramesUntil(() => !mesh.enabled);
		Assert.InRange(target.transform.position.x, shadow - 3.5f, shadow + 0.5f);
		// Full visibility is alpha 1 with no games passed and 183/255, about 0.718, after one or
		// more.
		FramesUntil(() => mesh.enabled && Math.Abs(mesh.material.color.a - fullAlpha) < 1e-4);
		Assert.InRange(target.transform.position.x, shadow + 0.5f, 6f);
	}

	[Fact]
	public void Move_Whack_TargetRisesFromItsHolePastMinusOne_TheHoleFollows()
	{
		PinManager pins = Start("WHACK");
		Engine.Tick(Scene.Frame);
		GameObject target = Assert.Single(Targets(pins));
		GameObject hole = pins.listObs[target];

		FramesUntil(() => target.transform.position.x > -1.2f);
		// The target is still at hole depth when it passes x -1.2, and 0.3 s later is 2 units
		// higher at 0.6.
		Assert.Equal(-1.4f, target.transform.position.y, 3);
		Run(0.3f);
		Assert.Equal(0.6f, target.transform.position.y, 3);
		Assert.True(hole.activeSelf);
		Assert.Equal(target.transform.position.x, hole.transform.position.x, 3);
		Assert.Equal(-1.4f, hole.transform.position.y, 3);
	}

	// Time runs out.
	[Fact]
	public void TimeUp_BarHoldsDrainsAndBlinks_ThenPopupClosedASecondLater_GameOverHalfASecondAfter()
	{
		PinManager pins = Start("TIME");
		Color full = pins.timeBar.color;
		string printed = Printed(() =>
		{
			Run(1f);
			Assert.True(pins.timeBar.gameObject.activeSelf && pins.timeBar.transform.parent.gameObject.activeSelf);
			// The timer is expected to hold at 6 for the first second, then lose 1.5 in the next.
			Assert.Equal(6f, pins.timeRemain);
			Run(1f);
			Assert.Equal(6f - 1.5f, pins.timeRemain, 1);
			// Fill is timeRemain times 0.05, so 20 s is a full bar and 4.5 s gives 0.225.
			Assert.Equal(pins.timeRemain * 0.05f, pins.timeBar.fillAmount);
			FramesUntil(() => pins.timeBar.color.r > 0.9f && pins.timeBar.color.g < 0.1f);

			FramesUntil(() => Notify.Instance.panel.activeSelf);
			Assert.Equal("TIME UP!", Notify.Instance.title.text);
			// The popup stays about a second and game over comes about half a second after it
			// closes.
			Assert.InRange(FramesUntil(() => !Notify.Instance.panel.activeSelf), 59, 61);
			Assert.False(GlobalData.isGameOver);
			Assert.InRange(FramesUntil(() => GlobalData.isGameOver), 29, 31);
		});

		Assert.Equal("sound: timeOver", printed.Trim());
		Assert.Equal(1, GlobalData.GamePassed);
		Assert.NotEqual(full, pins.timeBar.color);
	}

	[Fact]
	public void TimeUp_BonusRound_OnlyStarsThenGameOverWithoutPopup()
	{
		PinManager pins = Start();
		GlobalData.isInBonusRound = true;
		int stars = 0;
		FramesUntil(() =>
		{
			Assert.False(Notify.Instance.panel.activeSelf);
			Assert.All(Targets(pins), target => Assert.Equal("Star", target.name));
			// Keeps the largest star pool seen, to show more than one star came during the bonus
			// round.
			stars = Math.Max(stars, pins.starList.Count);
			return GlobalData.isGameOver;
		});

		Assert.True(stars > 1);
		Assert.Equal(0f, pins.timeRemain);
	}

	// A miss at the end zone.
	[Theory]
	[InlineData("CLASSIC")]
	[InlineData("WHACK")]
	public void Miss_FailSoundAndShake_GameOverASecondLater_ASecondPinChangesNothing(string mode)
	{
		PinManager pins = Start(mode);
		Vector3 camera = pins.camera.transform.position;
		bool shook = false;
		string printed = Printed(() =>
		{
			// canProduce turning false marks the miss; a second pin is then pulled from the pool
			// at x 6 to check that a further miss plays no second sound and passes no second game.
			FramesUntil(() => !pins.canProduce);
			GameObject second = ObjectPool.Get.Object(pins.prefab, pins.transform, pins.pinList);
			second.layer = LayerMask.NameToLayer("Pin");
			second.transform.position = new Vector3(6f, 0.12f, 0f);
			second.SetActive(true);
			Assert.InRange(FramesUntil(() =>
			{
				shook |= pins.camera.transform.position.x != camera.x;
				return GlobalData.isGameOver;
			}), 59, 61);
			Run(2f);
		});

		Assert.Equal("sound: charFail", printed.Trim());
		Assert.True(shook);
		// The shake must leave the camera exactly where it started.
		Assert.Equal(camera, pins.camera.transform.position);
		Assert.Equal(1, GlobalData.GamePassed);
	}

	[Fact]
	public void Miss_Vanish_FadedTargetsFullyVisibleAgain()
	{
		PinManager pins = Start("VANISH");
		// Moving the shadow to x 7 puts the fade zone over the end zone, so the pin is faded when
		// it misses.
		Hammer.Instance.shadow.transform.position = new Vector3(7f, 0f, 0f);
		Engine.Tick(Scene.Frame);
		GameObject pin = Assert.Single(Targets(pins));
		FramesUntil(() => !pins.canProduce);

		Assert.True(pins.inBlink.ContainsKey(pin));
		Assert.True(pin.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(1f, pin.GetComponent<MeshRenderer>().material.color.a);
	}

	[Fact]
	public void Miss_WithALife_TargetsRunBack_ThenPlayGoesOn_AndTheNextMissEndsTheRound()
	{
		PinManager pins = Start();
		pins.minPin = 1;
		pins.lifeFound = true;
		GameObject hammer = Hammer.Instance.transform.parent.gameObject;
		// A 100 s tween keeps the hammer rising every frame, so an unchanged y below shows it is
		// paused while targets run back.
		LeanTween.moveLocalY(hammer, 10f, 100f);
		FramesUntil(() => !pins.canProduce);
		GameObject second = Targets(pins).Single();
		float y = hammer.transform.localPosition.y;

		Run(1.5f);
		float x = second.transform.position.x;
		Assert.Equal(y, hammer.transform.localPosition.y);
		Run(1f);
		// Targets run back at half speed: 0.5 times 6.5 is 3.25 units in that second.
		Assert.Equal(x - 0.5f * 6.5f, second.transform.position.x, 1);
		Run(1f);
		Assert.True(pins.canProduce && !pins.lifeFound && !GlobalData.isGameOver);
		Assert.Equal(1f, pins.relSpeed);
		Assert.True(hammer.transform.localPosition.y > y);
		FramesUntil(() => Targets(pins).Count > 1);

		FramesUntil(() => GlobalData.isGameOver);
		Assert.Equal(1, GlobalData.GamePassed);
	}

	[Fact]
	public void Miss_Color_OtherColoursPassAndAreRecycled_TheRoundsColourEndsTheRound()
	{
		PinManager pins = Start("COLOR", seed: 3);
		ScoreManager.score = 1;
		HashSet<GameObject> passed = new HashSet<GameObject>();
		FramesUntil(() =>
		{
			// Pins past x 7 have gone through the end zone without ending the round; they are
			// collected each frame until game over.
			passed.UnionWith(pins.pinList.Where(pin => pin.activeSelf && pin.transform.position.x > 7f));
			return GlobalData.isGameOver;
		});

		Assert.NotEmpty(passed);
		Assert.All(passed, pin => Assert.NotEqual(pins.colorPin.ToString(), pin.name));
	}

	// Themes.
	[Fact]
	public void Themes_TheCurrentPlatformAloneOnTrackCameraAndHoles_ParticlesInItsColour()
	{
		// The theme is passed as a string and selects child index 2 of each themed object.
		PinManager pins = Start("CLASSIC", "2");

		AssertOnlyTheme(pins.platform, 2);
		AssertOnlyTheme(pins.camera, 2);
		AssertOnlyTheme(pins.holePrefs.transform.GetChild(0).gameObject, 2);
		Assert.All(pins.holeList, hole => AssertOnlyTheme(hole.transform.GetChild(0).gameObject, 2));
		Assert.Equal(pins.particleColor[2], pins.ps1.material.color);
		Assert.Equal(pins.particleColor[2], pins.ps2.material.color);
	}

	[Fact]
	public void Themes_Shuffle_PlatformManagerShowsTheTheme_NothingSpawnsOrMoves()
	{
		PinManager pins = Start("SHUFFLE", "1");
		// Shuffle starts at speed 0; giving it a speed shows nothing spawns or moves anyway.
		pins.moveSpeed = 6.5f;
		Run(3f);

		AssertOnlyTheme(PlatformManager.Instance.platform, 1);
		AssertOnlyTheme(pins.platform, 1);
		Assert.Empty(Targets(pins));
	}

	// Re-arming.
	[Fact]
	public void ReArm_SetModeSpeed_ResetDelayTime_GameModeName()
	{
		PinManager pins = Start("TIME");
		Run(2f);
		// Re-arming mid-round is expected to bring back the TIME speed, refill the timer to 15.5
		// and hold it for about a second before it drains again.
		pins.SetModeSpeed();
		pins.ResetDelayTime();

		Assert.Equal(6.5f, pins.moveSpeed);
		Assert.Equal(15.5f, pins.timeRemain);
		Run(0.9f);
		Assert.Equal(15.5f, pins.timeRemain);
		Run(0.5f);
		Assert.True(pins.timeRemain < 15.5f);
		// The name read back is expected to be CLASSIC even though TIME was the chosen mode.
		Assert.Equal("CLASSIC", GameModeManager.GetGameModeName());
	}
}
