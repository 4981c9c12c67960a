/*
 * Spawns, moves and recycles the objects that slide along the platform: pins, bottles, bulbs,
 * stars, power-ups, spikes and lives, all drawn from pooled lists filled in Start. Each frame
 * Update runs the time-mode countdown, decides through IsTimeNow and the burst timer whether and
 * what to spawn, then slides every active object toward +x and deactivates it past x = 10. In
 * whack mode every moving object is paired in listObs with a pooled hole, and AddRoundPlatform
 * keeps that hole under it. In vanish mode objects fade near the hammer's shadow and are tracked
 * in inBlink so SetAllFixed can restore them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections;
using Notification;

/// <summary>
/// Scene singleton; other code reaches it through Instance, and several methods here also go
/// through Instance rather than this.
/// </summary>
public class PinManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake by the first instance only; a later instance leaves the existing one in place.
	/// </summary>
	public static PinManager Instance;

	public GameObject platform;
	public GameObject camera;

	/// <summary>
	/// Per-mode base speeds; SetModeSpeed and Start copy one into CURRENT_MOVE_SPEED, and then into
	/// moveSpeed.
	/// </summary>
	public static float MOVE_SPEED_CLASSIC = 6.5f;
	public static float MOVE_SPEED_WHACK = 4.5f;
	public static float MOVE_SPEED_VANISH = 5.5f;

	public static float CURRENT_MOVE_SPEED;

	public Image timeBar;

	/// <summary>
	/// Read to decide whack-style spawning and hole pairing; Update overwrites it with CLASSIC when
	/// spawning in several non-whack modes.
	/// </summary>
	public static FinalGameMode gPlayMode;

	/// <summary>
	/// Target colour in COLOR mode, picked in Start from the first four values and used as an index
	/// into pinPrefs.
	/// </summary>
	public COLOR_MODE_PIN colorPin;
	public GameObject prefab;
	public GameObject bottlePref;
	public GameObject bulbPref;
	public GameObject spikesPref;
	public GameObject starPrefs;
	public GameObject pwPrefs;
	public GameObject bombExplosion;
	public GameObject hitParticle;
	public GameObject tapHand;
	public GameObject dontTapHand;
	public GameObject starParticle;
	public GameObject pwParticle;
	public GameObject lifePrefs;
	public GameObject lifeParticle;
	public GameObject holePrefs;
	public GameObject end;

	[HideInInspector]
	public bool powerupFound = false;

	public GameObject[] pinPrefs;

	public GameObject colorModePopup;
	public Sprite[] colorModeSprites;
	public Text modeName;

	/// <summary>
	/// Spawn weights on a 1–100 roll; they sum to 100 and IsTimeNow turns them into adjacent bands.
	/// </summary>
	public static int PIN_PERCENT = 65;
	public static int STAR_PERCENT = 20;
	public static int TIME_PERCENT = 7;
	public static int BOMB_PERCENT = 8;

	/// <summary>
	/// Units per second that every active object moves to the right; the movement loops read this
	/// field, not CURRENT_MOVE_SPEED.
	/// </summary>
	public float moveSpeed = 6.5f;

	public float stayTime = 0.5f;

	/// <summary>
	/// Seconds that must pass since the last spawn (tracked in deltaTime) before the next one;
	/// rewritten after every spawn attempt by the burst logic.
	/// </summary>
	public float minTimeIntervalToActivePin = 1f;

	/// <summary>
	/// Starts above the interval so the first eligible frame can spawn at once; reset to 0 on each
	/// spawn.
	/// </summary>
	public float deltaTime = 5f;

	/// <summary>
	/// Pools of spawned objects, one per kind; the movement loops walk them by index and never
	/// remove entries.
	/// </summary>
	public List<GameObject> pinList = new List<GameObject>();
	public List<GameObject> bottleList = new List<GameObject>();
	public List<GameObject> bulbList = new List<GameObject>();
	public List<GameObject> spikesList = new List<GameObject>();
	public List<GameObject> starList = new List<GameObject>();
	public List<GameObject> pwList = new List<GameObject>();
	public List<GameObject> lifeList = new List<GameObject>();
	public List<GameObject> holeList = new List<GameObject>();

	/// <summary>
	/// Counts pins, bottles and bulbs on screen in this class: incremented only by the pin branch
	/// and decremented when those three kinds pass x = 10. Spawning waits while it exceeds minPin.
	/// </summary>
	public int currentPins;

	/// <summary>
	/// Whack mode only: maps a moving object to the hole shown beneath it. Entries are added at
	/// spawn and removed once the object is inactive or off screen.
	/// </summary>
	public Dictionary<GameObject, GameObject> listObs = new Dictionary<GameObject, GameObject>();

	public bool isToMove = true;
	/// <summary>
	/// Starts true so the first spawn goes through the pin branch; after any non-pin spawn it
	/// forces the next one to try a pin again.
	/// </summary>
	bool lastWasNotPin = true;

	public Renderer ps1;
	public Renderer ps2;

	public Transform lightSrc;

	[HideInInspector]
	public float relSpeed = 1f;

	public int minPin = 0;

	/// <summary>
	/// Counts consecutive short-interval spawns; once it exceeds score / 10 the next interval
	/// returns to normal.
	/// </summary>
	private int shortBurst = 0;

	public bool doNotDie = false;

	/// <summary>
	/// Remaining spawns in the current short-interval run; decremented after every non-tutorial
	/// spawn attempt.
	/// </summary>
	private int burst = 0;

	public Color[] particleColor;

	[HideInInspector]
	public bool lifeFound = false;

	[HideInInspector]
	public bool noLife = false;

	[HideInInspector]
	public int lastScore = 0;

	[HideInInspector]
	public bool canProduce = true;

	public int scoreToGetLife = 10;

	private Vector3 pinChildPos;

	/// <summary>
	/// While above zero, each spawn attempt that does not produce a pin yields a star, decrementing
	/// it once per star.
	/// </summary>
	[HideInInspector]
	public int fromRevival = 0;

	/// <summary>
	/// Time-mode budget; SetModeSpeed resets it to 15.5. The bar shows timeRemain * 0.05, so 20
	/// would be a full bar.
	/// </summary>
	[HideInInspector]
	public float timeRemain = 6f;
	private float gameTimeSpent = 0;
	/// <summary>
	/// Grace period in seconds at the start of a timed run before timeRemain begins to drop.
	/// </summary>
	private float delayTime = 1f;

	private bool startBlink = false;
	private Color timebarColor;

	/// <summary>
	/// Objects currently faded in vanish mode; only the keys are used, by SetAllFixed.
	/// </summary>
	public Dictionary<GameObject, bool> inBlink = new Dictionary<GameObject, bool>();

	[HideInInspector]
	public GameMode tempMode;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// Restores the one-second grace period so the timer pauses again briefly before counting down.
	/// </summary>
	public void ResetDelayTime()
	{
		delayTime = 1f;
	} 

	/// <summary>
	/// Recomputes the speed for the current final mode and restarts the time budget at 15.5. TIME
	/// outside a bonus round takes the score-based speed; COLOR and SHUFFLE leave
	/// CURRENT_MOVE_SPEED as it was.
	/// </summary>
	public void SetModeSpeed()
	{
		if (GameModeManager.GetFinalMode() == FinalGameMode.CLASSIC)
		{
			CURRENT_MOVE_SPEED = MOVE_SPEED_CLASSIC;
		}
		else if (GameModeManager.GetFinalMode() == FinalGameMode.WHACK)
		{
			CURRENT_MOVE_SPEED = MOVE_SPEED_WHACK;
		}
		if (GameModeManager.GetFinalMode() == FinalGameMode.TIME && !GlobalData.isInBonusRound)
		{
			CURRENT_MOVE_SPEED = GetSpeedWithScore(ScoreManager.score);
		}
		if (GameModeManager.GetFinalMode() == FinalGameMode.VANISH)
		{
			CURRENT_MOVE_SPEED = MOVE_SPEED_VANISH;
		}
		if (GameModeManager.GetFinalMode() == FinalGameMode.BOTTLE)
		{
			CURRENT_MOVE_SPEED = MOVE_SPEED_CLASSIC;
		}
		if (GameModeManager.GetFinalMode() == FinalGameMode.BULB)
		{
			CURRENT_MOVE_SPEED = MOVE_SPEED_CLASSIC;
		}
		Instance.moveSpeed = CURRENT_MOVE_SPEED;

		timeRemain = 15.5f;
	}

	// Use this for initialization
	void Start()
	{
		if (GameModeManager.GetFinalMode() == FinalGameMode.CLASSIC || GameModeManager.GetFinalMode() == FinalGameMode.COLOR)
		{
			CURRENT_MOVE_SPEED = MOVE_SPEED_CLASSIC;
		}
		else if (GameModeManager.GetFinalMode() == FinalGameMode.WHACK)
		{
			CURRENT_MOVE_SPEED = MOVE_SPEED_WHACK;
		}

		if (GameModeManager.GetFinalMode() == FinalGameMode.TIME)
		{
			CURRENT_MOVE_SPEED = GetSpeedWithScore(ScoreManager.score);
		}
		if (GameModeManager.GetFinalMode() == FinalGameMode.VANISH)
		{
			CURRENT_MOVE_SPEED = MOVE_SPEED_VANISH;
		}
		if (GameModeManager.GetFinalMode() == FinalGameMode.BOTTLE)
		{
			CURRENT_MOVE_SPEED = MOVE_SPEED_CLASSIC;
		}
		if (GameModeManager.GetFinalMode() == FinalGameMode.BULB)
		{
			CURRENT_MOVE_SPEED = MOVE_SPEED_CLASSIC;
		}

		// With MODE_SET equal to 1 the label names the current mode; otherwise it shows the
		// localized game-modes text.
		if (PlayerPrefs.GetInt("MODE_SET") == 1)
		{
			if (GameModeManager.GetFinalMode() == FinalGameMode.CLASSIC)
				modeName.text = "CLASSIC";
			if (GameModeManager.GetFinalMode() == FinalGameMode.WHACK)
				modeName.text = "WHACK";
			if (GameModeManager.GetFinalMode() == FinalGameMode.TIME)
				modeName.text = "TIME";
			if (GameModeManager.GetFinalMode() == FinalGameMode.VANISH)
				modeName.text = "VANISH";
			if (GameModeManager.GetFinalMode() == FinalGameMode.BOTTLE)
				modeName.text = "BOTTLE";
			if (GameModeManager.GetFinalMode() == FinalGameMode.BULB)
				modeName.text = "BULB";
			if (GameModeManager.GetFinalMode() == FinalGameMode.COLOR)
				modeName.text = "COLOR";
			if (GameModeManager.GetFinalMode() == FinalGameMode.SHUFFLE)
				modeName.text = FinalGameMode.SHUFFLE.ToString();
		}
		else {
			modeName.text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.game_modes));
		}

		moveSpeed = CURRENT_MOVE_SPEED;

		// Remembered so the bar can get its colour back after the low-time blink.
		timebarColor = timeBar.GetComponent<Image>().color;

		lifeFound = false;

		if (GameModeManager.GetFinalMode() == FinalGameMode.COLOR)
		{
			// Integer Range excludes its maximum, so this picks 0 to 3; the pin pool is then
			// preloaded with that colour's prefab.
			colorPin = (COLOR_MODE_PIN)UnityEngine.Random.Range(0, 4);
			ObjectPool.PreloadObjects(10, pinPrefs[(int)colorPin], transform, pinList);
		}
		else
			ObjectPool.PreloadObjects(10, prefab, transform, pinList);
        ObjectPool.PreloadObjects(10, bottlePref, transform, bottleList);
        ObjectPool.PreloadObjects(10, bulbPref, transform, bulbList);
        ObjectPool.PreloadObjects(3, starPrefs, transform, starList);
		ObjectPool.PreloadObjects(3, spikesPref, transform, spikesList);
		ObjectPool.PreloadObjects(3, pwPrefs, transform, pwList);
		if (PinManager.gPlayMode == FinalGameMode.WHACK)
		{
			lightSrc.eulerAngles = new Vector3(145f, lightSrc.eulerAngles.y, lightSrc.eulerAngles.z);
		}
		// Runs before the hole pool is filled, after it has set the active platform child on
		// holePrefs itself.
		ChangePlatform();

		ObjectPool.PreloadObjects(30, holePrefs, transform, holeList);
	}

	/// <summary>
	/// Undoes vanish-mode fading: every object in inBlink gets its renderer back and full alpha on
	/// each material, keeping its RGB.
	/// </summary>
	public void SetAllFixed()
	{
		foreach (GameObject key in Instance.inBlink.Keys)
		{
			key.GetComponent<MeshRenderer>().enabled = true;
			foreach (Material material in key.GetComponent<MeshRenderer>().materials)
			{
				material.color = new Color(material.color.r, material.color.g, material.color.b, 1f);
			}
		}
	}

	/// <summary>
	/// Step function of score to speed, for example score 25 gives 7 and score 141 or more gives
	/// 9.5; the bands include their upper bound.
	/// </summary>
	public float GetSpeedWithScore(int score)
	{
		if (score <= 20)
			return 6.5f;
		if (score <= 30)
			return 7f;
		if (score <= 50)
			return 7.5f;
		if (score <= 70)
			return 8f;
		if (score <= 100)
			return 8.5f;
		if (score <= 120)
			return 9f;
		if (score <= 140)
			return 9.25f;
		return 9.5f;
	}

	/// <summary>
	/// Hides every child of the platform, camera and hole prefab, then shows only the child whose
	/// index is stored under CURRENT_PLATFORM. The same index picks the particle colour, so all of
	/// these must have at least that many entries.
	/// </summary>
	public void ChangePlatform()
	{
		for (int i = 0; i < platform.transform.childCount; i++)
		{
			this.platform.transform.GetChild(i).gameObject.SetActive(false);
		}

		for (int i = 0; i < holePrefs.transform.GetChild(0).childCount; i++)
		{
			holePrefs.transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
		}

		for (int i = 0; i < camera.transform.childCount; i++)
		{
			camera.transform.GetChild(i).gameObject.SetActive(false);
		}

		// Pooled holes are switched the same way so holes already spawned match the new platform.
		foreach (GameObject h in Instance.holeList)
		{
			for (int i = 0; i < holePrefs.transform.GetChild(0).childCount; i++)
			{
				h.transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
			}
		}

		foreach (GameObject h in Instance.holeList)
		{
			h.transform.GetChild(0).GetChild(PlayerPrefs.GetInt("CURRENT_PLATFORM")).gameObject.SetActive(true);
		}

		this.platform.transform.GetChild(PlayerPrefs.GetInt("CURRENT_PLATFORM")).gameObject.SetActive(true);
		holePrefs.transform.GetChild(0).GetChild(PlayerPrefs.GetInt("CURRENT_PLATFORM")).gameObject.SetActive(true);
		camera.transform.GetChild(PlayerPrefs.GetInt("CURRENT_PLATFORM")).gameObject.SetActive(true);

		ps1.material.SetColor("_Color", particleColor[PlayerPrefs.GetInt("CURRENT_PLATFORM")]);
		ps2.material.SetColor("_Color", particleColor[PlayerPrefs.GetInt("CURRENT_PLATFORM")]);

		// In SHUFFLE mode the PlatformManager, when present, gets its own change call as well.
		if (GameModeManager.IsFinalMode(FinalGameMode.SHUFFLE) && PlatformManager.Instance)
		{
			PlatformManager.Instance.ChangePlatform();
		}
	}

	/// <summary>
	/// Called through Invoke ten seconds after a power-up spawns, so at most one power-up appears
	/// per ten seconds.
	/// </summary>
	void ResetPowerup()
	{
		this.powerupFound = false;
	}

	/// <summary>
	/// Keeps an object's paired hole under it in whack mode; does nothing while production is
	/// stopped or if the object has no hole. Rigidbody mass serves as a stage marker: 1 while
	/// waiting below the platform, 2 once raised.
	/// </summary>
	void AddRoundPlatform(GameObject go)
	{
		if (!canProduce)
			return;
		GameObject child;
		if (this.listObs.TryGetValue(go, out child))
		{
			child.SetActive(true);

			Vector3 loc = go.transform.position;
			// The first frame the object passes x = -1 it is marked with mass 2 and tweened up by
			// 2 units over 0.2 s; the mass check stops this from firing twice.
			if (loc.x > -1.0f && go.GetComponent<Rigidbody>().mass == 1.0f)
			{
				go.GetComponent<Rigidbody>().mass = 2.0f;
				LeanTween.moveLocalY(go.gameObject, go.transform.localPosition.y + 2f, 0.2f);
			}

			// Before rising the hole follows the object's full local position; afterwards it
			// follows only x, so it stays down while the object rises.
			if (go.GetComponent<Rigidbody>().mass == 1.0f)
			{
				child.transform.localPosition = go.transform.localPosition;
			}
			else if (go.GetComponent<Rigidbody>().mass == 2.0f)
			{
				child.transform.localPosition = new Vector3(go.transform.localPosition.x, child.transform.localPosition.y, child.transform.localPosition.z);
			}
		}
	}

	/// <summary>
	/// Reports whether a roll lands in the band of the given weight. The weights are sorted
	/// ascending into adjacent inclusive bands: 7 gives 0–7, 8 gives 7–15, 20 gives 15–35 and 65
	/// gives 35–100. A roll of 50 with percentage 65 returns true.
	/// </summary>
	bool IsTimeNow(float rand, int percentage)
	{
		List<int> lList = new List<int>();
		lList.Add(PIN_PERCENT);
		lList.Add(STAR_PERCENT);
		lList.Add(TIME_PERCENT);
		lList.Add(BOMB_PERCENT);

		lList.Sort((a, b) => { return a.CompareTo(b); });

		int counter = 0;

		for (int i = 0; i < lList.Count; i++)
		{
			// Both ends are inclusive, so a boundary roll such as 7 matches two neighbouring
			// bands; a roll above 100 matches none.
			if ((rand >= counter) && (rand <= counter + lList[i]))
			{
				if (lList[i] == percentage)
					return true;
			}

			counter += lList[i];
		}
		return false;
	}

	/// <summary>
	/// Lets the time-up popup show for a second, closes it, then after another half second fires
	/// the game-over event.
	/// </summary>
	IEnumerator TimeFinishCall()
	{
		yield return new WaitForSeconds(1.0f);
		Notification.Notify.ClosePopUp();
		yield return new WaitForSeconds(0.5f);

		Manager.GameOverEvent();
	}

	// Update is called once per frame
	void Update()
	{
		if (!GlobalData.isInGamePlay || moveSpeed <= 0)
		{
			return;
		}
		// SHUFFLE mode does no spawning or movement here.
		if (GameModeManager.GetFinalMode() == FinalGameMode.SHUFFLE)
		{
			return;
		}
		if (canProduce)
		{
			// The spawn timer only advances while production is allowed.
			deltaTime += Time.deltaTime;
			if (GameModeManager.GetFinalMode() == FinalGameMode.TIME || GlobalData.isInBonusRound)
			{
				if (delayTime > 0)
				{
					delayTime -= Time.deltaTime;
				}
				if (delayTime <= 0)
				{
					// Drains 1.5 seconds of budget per scaled second once the grace period is
					// over.
					timeRemain -= Time.deltaTime * 1.5f * Time.timeScale;
				}
				if (!GlobalData.isInTutorial)
				{
					timeBar.gameObject.SetActive(true);
					timeBar.transform.parent.transform.gameObject.SetActive(true);
				}
				// Below five seconds the bar starts a red ping-pong tween once; startBlink stops
				// it from being restarted every frame.
				if (timeRemain < 5f && !startBlink)
				{
					startBlink = true;
					LeanTween.color(timeBar.GetComponent<RectTransform>(), new Color(1f, 0f, 0f), 0.2f).setLoopPingPong();
				}
				if (timeRemain > 5f)
				{
					startBlink = false;
					timeBar.GetComponent<Image>().color = new Color(timebarColor.r, timebarColor.g, timebarColor.b, 1f);
					LeanTween.pause(timeBar.gameObject);
				}
				// Runs out: clamps to zero, stops gameplay and starts the end sequence; the popup
				// is skipped in bonus rounds.
				if (timeRemain < 0)
				{
					this.timeRemain = 0f;
					SoundManager.Instance.PlaySound(SoundManager.Instance.timeOver);
					GlobalData.isInGamePlay = false;
					if (!GlobalData.isInBonusRound)
					{
						Notify.OpenPopUp("TIME UP!", string.Empty, TYPE.TIME_UP);
					}

					StartCoroutine(TimeFinishCall());
				}
    			timeBar.fillAmount = this.timeRemain * 0.05f;
    			if (!GlobalData.isInBonusRound)
    			{
    				// Only the static CURRENT_MOVE_SPEED is updated here, capped at 7 in WHACK and
    				// 9 otherwise; GetSpeedWithScore tops out at 9.5, so the cap applies above
    				// score 140.
    				CURRENT_MOVE_SPEED = GetSpeedWithScore(ScoreManager.score);
    			}
    			if (GameModeManager.GetFinalMode() == FinalGameMode.CLASSIC)
    			{
    				if (CURRENT_MOVE_SPEED > 9f)
					{
						CURRENT_MOVE_SPEED = 9f;
					}
				}
				else if (GameModeManager.GetFinalMode() == FinalGameMode.WHACK)
				{
					if (CURRENT_MOVE_SPEED > 7f)
					{
						CURRENT_MOVE_SPEED = 7f;
					}
				}
				else if (CURRENT_MOVE_SPEED > 9f)
				{
					CURRENT_MOVE_SPEED = 9f;
				}
			}
		}
		// Spawns only when enough time has passed, few enough pins are on screen and production is
		// on.
		if ((deltaTime > minTimeIntervalToActivePin) && currentPins <= minPin && canProduce)
		{
			// The integer overload excludes its maximum, so the roll is 1 to 100.
			float rand = UnityEngine.Random.Range(1, 101);

			// The tutorial shifts each roll up. For a pin, rand + 50 lands in 51–150, so the pin
			// band 35–100 matches for rolls 1–50. For a star, rand + 35 is at least 36, so it
			// never matches; for a power-up, rand + 30 never matches either.
			int extraRand = 0;
			if (GlobalData.isInTutorial)
				extraRand = 20;

			bool pinSpawned = false;

			// Tries a pin on a matching roll or right after a non-pin spawn. When the hammer holds
			// a life or a bonus round is running, nothing spawns here and control falls through to
			// the star branch.
			if (IsTimeNow(rand + (extraRand * 2.5f), PIN_PERCENT) || lastWasNotPin)
			{
				//create pin
				if (!Hammer.Instance.gotLife && !GlobalData.isInBonusRound)
				{
					// A life appears once the score exceeds lastScore by more than scoreToGetLife,
					// for example above 10 from 0. It does not count in currentPins and leaves
					// lastWasNotPin unchanged.
					if (!noLife && ScoreManager.score > (lastScore + scoreToGetLife) && !GlobalData.isInTutorial)
					{
						noLife = true;

						GameObject go = ObjectPool.Get.Object(lifePrefs, transform, lifeList);
						go.GetComponent<Rigidbody>().mass = 1f;
						go.GetComponent<BoxCollider>().enabled = true;
						go.transform.GetChild(0).gameObject.SetActive(true);

						if (PinManager.gPlayMode == FinalGameMode.CLASSIC)
							go.transform.position = new Vector3(-4f, 0.22f, 0.05f);
						else
						{
							if (!listObs.ContainsKey(go))
							{
								listObs.Add(go, ObjectPool.Get.Object(holePrefs, transform, holeList));
							}
							go.transform.position = new Vector3(-4f, -1.4f, -0.3f);
						}

						go.SetActive(true);

						deltaTime = 0f;
					}
					else
					{
						lastWasNotPin = false;

						tempMode = GameMode.CLASSIC;
						if (GameModeManager.GetFinalMode() == FinalGameMode.WHACK)
						{
							// WHACK alternates the kind value between 1 and 2 on GamePassed
							// parity; TIME and VANISH cycle through 0, 1 and 2 and force gPlayMode
							// to CLASSIC.
							this.tempMode = (GameMode)(1 + (GlobalData.GamePassed % 2));
						}
						else if (GameModeManager.GetFinalMode() == FinalGameMode.TIME || GameModeManager.GetFinalMode() == FinalGameMode.VANISH)
						{
							this.tempMode = (GameMode)(GlobalData.GamePassed % 3);
							gPlayMode = FinalGameMode.CLASSIC;
						}
						else if (GameModeManager.GetFinalMode() == FinalGameMode.BOTTLE)
						{
							this.tempMode = GameMode.BOTTLE;
							gPlayMode = FinalGameMode.CLASSIC;
						}
						else if (GameModeManager.GetFinalMode() == FinalGameMode.BULB)
						{
							this.tempMode = GameMode.BULB;
							gPlayMode = FinalGameMode.CLASSIC;
						}
						else if (GameModeManager.GetFinalMode() == FinalGameMode.COLOR)
						{
							this.tempMode = GameMode.CLASSIC;
							gPlayMode = FinalGameMode.CLASSIC;
						}

                        // Each branch takes an object from its pool, resets its child visuals,
                        // places it at x = -4 (below the platform in whack mode, with a hole
                        // paired), squares its rotation, and restores mass 1, collider and the Pin
                        // layer for reuse.
                        if (tempMode == GameMode.BOTTLE)
                        {
                            GameObject go = ObjectPool.Get.Object(bottlePref, transform, bottleList);
                            go.transform.GetChild(0).gameObject.SetActive(true);
							go.transform.GetChild(1).gameObject.SetActive(false);

							if (GameModeManager.GetFinalMode() != FinalGameMode.WHACK)
								go.transform.position = new Vector3(-4f, 0.365f, 0);
							else
							{
								if (!listObs.ContainsKey(go))
								{
									listObs.Add(go, ObjectPool.Get.Object(holePrefs, transform, holeList));
								}
								go.transform.position = new Vector3(-4f, -1.4f, -0.3f);
							}
							
							go.transform.localEulerAngles = new Vector3(go.transform.localEulerAngles.x, 0f, 0f);
                            go.GetComponent<Rigidbody>().mass = 1f;
                            go.SetActive(true);

							go.GetComponent<Collider>().enabled = true;

							go.layer = LayerMask.NameToLayer("Pin");
						}
                        else if (tempMode == GameMode.CLASSIC)
						{
							GameObject go;

							if (GameModeManager.GetFinalMode() == FinalGameMode.COLOR)
							{
								// Half the rolls (0–14 of 0–29), and every roll before the first
								// point, give the target colour; the rest pick any of the four
								// colours, which can also be the target.
								int randC = UnityEngine.Random.Range(0, 30);
								if (randC < 15 || ScoreManager.score < 1)
								{
									go = ObjectPool.Get.Object(pinPrefs[(int)colorPin], transform, pinList);
								}
								else
								{
									go = ObjectPool.Get.Object(pinPrefs[UnityEngine.Random.Range(0, 4)], transform, pinList);
								}
							}
							else
								go = ObjectPool.Get.Object(prefab, transform, pinList);

							gPlayMode = FinalGameMode.CLASSIC;
							if (GameModeManager.GetFinalMode() != FinalGameMode.WHACK)
								go.transform.position = new Vector3(-4f, 0.12f, 0);
							else
							{
								if (!listObs.ContainsKey(go))
								{
									listObs.Add(go, ObjectPool.Get.Object(holePrefs, transform, holeList));
								}
								go.transform.position = new Vector3(-4f, -1.4f, -0.3f);
							}

							go.transform.localEulerAngles = new Vector3(go.transform.localEulerAngles.x, 0f, 0f);
							go.GetComponent<Rigidbody>().mass = 1f;
							go.SetActive(true);

							go.GetComponent<Collider>().enabled = true;

							go.layer = LayerMask.NameToLayer("Pin");
						}
                        else if (tempMode == GameMode.BULB)
                        {
                            GameObject go = ObjectPool.Get.Object(bulbPref, transform, bulbList);
                            go.transform.GetChild(0).gameObject.SetActive(true);
                            go.transform.GetChild(1).gameObject.SetActive(false);
							
							if (GameModeManager.GetFinalMode() != FinalGameMode.WHACK)
								go.transform.position = new Vector3(-4f, 0.48f, 0);
							else
							{
								if (!listObs.ContainsKey(go))
								{
									listObs.Add(go, ObjectPool.Get.Object(holePrefs, transform, holeList));
								}
								go.transform.position = new Vector3(-4f, -1.4f, 0f);
							}
							
							go.transform.localEulerAngles = new Vector3(go.transform.localEulerAngles.x, 0f, 0f);
                            go.GetComponent<Rigidbody>().mass = 1f;
                            go.SetActive(true);
							
							go.GetComponent<Collider>().enabled = true;
							
							go.layer = LayerMask.NameToLayer("Pin");
                        }

						// Only this branch adds to currentPins, so lives, stars, power-ups and
						// spikes never hold back the next spawn.
						currentPins++;

						deltaTime = 0f;
					}

					pinSpawned = true;
				}
			}

			// Stars come on a star roll, while fromRevival is positive, or always during a bonus
			// round; spawning one also clears the hammer's life flag.
			if (!pinSpawned && (IsTimeNow(rand + extraRand * 1.75f, STAR_PERCENT) || fromRevival > 0 || GlobalData.isInBonusRound))
			{
				lastWasNotPin = true;
				fromRevival -= 1;
				Hammer.Instance.gotLife = false;
				GameObject go = ObjectPool.Get.Object(starPrefs, transform, starList);
				go.transform.position = new Vector3(-4f, 0.22f, 0.05f);
				go.GetComponent<BoxCollider>().enabled = true;
				go.transform.GetChild(0).gameObject.SetActive(true);
				go.GetComponent<Rigidbody>().mass = 1f;

				if (GameModeManager.GetFinalMode() != FinalGameMode.WHACK)
					go.transform.position = new Vector3(-4f, 0.22f, 0.05f);
				else
				{
					if (!listObs.ContainsKey(go))
					{
						listObs.Add(go, ObjectPool.Get.Object(holePrefs, transform, holeList));
					}
					go.transform.position = new Vector3(-4f, -1.4f, -0.3f);
				}

				go.SetActive(true);

				deltaTime = 0f;
			}
			else if (!pinSpawned && IsTimeNow(rand + extraRand * 1.5f, TIME_PERCENT) && !powerupFound && ScoreManager.score > 5)
			{
				Invoke("ResetPowerup", 10f);
				lastWasNotPin = true;
				powerupFound = true;
				GameObject go = ObjectPool.Get.Object(pwPrefs, transform, pwList);
				go.GetComponent<BoxCollider>().enabled = true;
				go.transform.GetChild(0).gameObject.SetActive(true);
				go.GetComponent<Rigidbody>().mass = 1f;

				if (GameModeManager.GetFinalMode() != FinalGameMode.WHACK)
					go.transform.position = new Vector3(-4f, 0.22f, 0.05f);
				else
				{
					if (!listObs.ContainsKey(go))
					{
						listObs.Add(go, ObjectPool.Get.Object(holePrefs, transform, holeList));
					}
					go.transform.position = new Vector3(-4f, -1.4f, -0.3f);
				}

				go.SetActive(true);

				deltaTime = 0f;
			}
			else if (!pinSpawned && IsTimeNow(rand, BOMB_PERCENT))
			{
				lastWasNotPin = true;
				GameObject go = ObjectPool.Get.Object(spikesPref, transform, spikesList);

				if (GameModeManager.GetFinalMode() != FinalGameMode.WHACK)
				{
					go.transform.position = new Vector3(-4f, 0.094f, -0.45f);
				}
				else
				{
					if (!listObs.ContainsKey(go))
					{
						listObs.Add(go, ObjectPool.Get.Object(holePrefs, transform, holeList));
					}
					go.transform.position = new Vector3(-4f, -1.4f, -0.3f);
					go.transform.GetChild(0).localPosition = new Vector3(0f, 0f, 0f);
				}

				go.GetComponent<Rigidbody>().mass = 1f;
				go.GetComponent<BoxCollider>().enabled = true;
				go.transform.GetChild(0).gameObject.SetActive(true);
				go.SetActive(true);

				deltaTime = 0f;
			}

			// Sets the gap before the next spawn: a normal gap of 0.5–0.65 s, or 0.43 s during a
			// short run. A new run starts when the 0–49 roll is 15 or less and shortBurst has not
			// passed score / 10, and lasts Random.Range(2, score / 10) spawns.
			if (!GlobalData.isInTutorial)
			{
				if (burst <= 0 && (UnityEngine.Random.Range(0, 50) > 15 || shortBurst > ScoreManager.score / 10))
				{
					shortBurst = 0;
					minTimeIntervalToActivePin = 0.2f + UnityEngine.Random.Range(0.3f, 0.45f);
				}
				else
				{
					shortBurst++;
					minTimeIntervalToActivePin = 0.43f;
					if (burst <= 0)
					{
						burst = UnityEngine.Random.Range(2, ScoreManager.score / 10);
					}
				}

				burst -= 1;

				// Whack spacing is 40 percent longer, for example 0.43 s becomes about 0.6 s.
				if (PinManager.gPlayMode == FinalGameMode.WHACK)
				{
					minTimeIntervalToActivePin *= 1.4f;
				}
			}
			else
			{
				// The tutorial uses a fixed 0.65 s gap and never changes burst.
				minTimeIntervalToActivePin = 0.65f;
			}
		}

		// Spawning above still runs when movement is switched off; only the slide below is
		// skipped.
		if (!isToMove)
			return;

		for (int i = 0; i < pinList.Count; i++)
		{
			if (pinList[i].activeSelf)
			{
				pinList[i].transform.Translate(Vector3.right * moveSpeed * Time.deltaTime * relSpeed, Space.World);
				// Vanish: past half a unit beyond the shadow a pin turns white and regains 0.2
				// alpha per frame. Inside a window starting 2.5–3.5 units before the shadow,
				// re-rolled each frame, it loses 0.1 per frame and its renderer is hidden at zero
				// while its collider is still on.
				if (GameModeManager.GetFinalMode() == FinalGameMode.VANISH)
				{
					if (pinList[i].transform.position.x > Hammer.Instance.shadow.transform.position.x + 0.5f)
					{
						if (inBlink.ContainsKey(pinList[i]))
						{
							inBlink.Remove(pinList[i]);
						}
						Color col = pinList[i].GetComponent<MeshRenderer>().material.color;
						pinList[i].GetComponent<MeshRenderer>().enabled = true;
						col.r = col.g = col.b = 1f;
						col.a += 0.2f;
						if (col.a > 1f)
							col.a = 1f;
						pinList[i].GetComponent<MeshRenderer>().material.color = col;
					}
					else if (pinList[i].transform.localPosition.x > (Hammer.Instance.shadow.transform.position.x - UnityEngine.Random.Range(2.5f, 3.5f)))
					{
						if (!inBlink.ContainsKey(pinList[i]))
						{
							inBlink.Add(pinList[i], true);
						}
						Color col = pinList[i].GetComponent<MeshRenderer>().material.color;
						col.a -= 0.1f;
						if (col.a < 0)
						{
							col.a = 0f;
							if (pinList[i].GetComponent<Collider>().enabled)
								pinList[i].GetComponent<MeshRenderer>().enabled = false;
						}

						if (pinList[i].GetComponent<Collider>().enabled)
							pinList[i].GetComponent<MeshRenderer>().material.color = col;
					}
				}

				if (PinManager.gPlayMode == FinalGameMode.WHACK)
				{
					AddRoundPlatform(pinList[i]);
				}

				// Off the right edge: deactivated for reuse and no longer counted in currentPins.
				if (pinList[i].transform.position.x > 10.0f)
				{
					pinList[i].SetActive(false);
					currentPins -= 1;
				}
			}
			else
			{
				// Inactive pins lose their hole pairing so the hole can be reused with a fresh
				// entry on the next spawn.
				if (PinManager.gPlayMode == FinalGameMode.WHACK)
				{
					if (listObs.ContainsKey(pinList[i]))
					{
						listObs.Remove(pinList[i]);
					}
				}
			}
		}

		for (int i = 0; i < bottleList.Count; i++)
        {
            if (bottleList[i].activeSelf)
            {
                bottleList[i].transform.Translate(Vector3.right * moveSpeed * Time.deltaTime * relSpeed, Space.World);

                // Bottles fade on their first grandchild's materials, gaining 0.2 or losing 0.1
                // alpha per frame, with alpha never above 183/255.
                if (GameModeManager.GetFinalMode() == FinalGameMode.VANISH)
                {
                    if (bottleList[i].transform.position.x > Hammer.Instance.shadow.transform.position.x + 0.5f)
                    {
                        if (inBlink.ContainsKey(bottleList[i].transform.GetChild(0).GetChild(0).gameObject))
                        {
                            inBlink.Remove(bottleList[i].transform.GetChild(0).GetChild(0).gameObject);
                        }
                        MeshRenderer renderer = bottleList[i].transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>();
                        foreach (Material m in renderer.materials)
                        {
                            Color col = m.color;
                            col.a += 0.2f;
                            renderer.enabled = true;
                            if (col.a > 183f / 255f)
                                col.a = 183f / 255f;
                            m.color = col;
                        }
                    }
                    else if (bottleList[i].transform.localPosition.x > (Hammer.Instance.shadow.transform.position.x - UnityEngine.Random.Range(2.5f, 3.5f)))
                    {
                        if (!inBlink.ContainsKey(bottleList[i].transform.GetChild(0).GetChild(0).gameObject))
                        {
                            inBlink.Add(bottleList[i].transform.GetChild(0).GetChild(0).gameObject, true);
                        }
                        MeshRenderer renderer = bottleList[i].transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>();

                        foreach (Material m in renderer.materials)
                        {
                            Color col = m.color;
                            col.a -= 0.1f;
                            if (col.a < 0)
                            {
                                col.a = 0f;
                                renderer.enabled = false;
                            }
                            if (col.a > 183f / 255f)
                                col.a = 183f / 255f;
                            m.color = col;
                        }
                    }
                }

                if (PinManager.gPlayMode == FinalGameMode.WHACK)
                {
                    AddRoundPlatform(bottleList[i]);
                }

                if (bottleList[i].transform.position.x > 10.0f)
                {
                    bottleList[i].SetActive(false);
                    currentPins -= 1;
                    if (PinManager.gPlayMode == FinalGameMode.WHACK)
                    {
                        listObs.Remove(bottleList[i]);
                    }
                }
            }
            else
            {
                if (PinManager.gPlayMode == FinalGameMode.WHACK)
                {
                    if (listObs.ContainsKey(bottleList[i]))
                    {
                        listObs.Remove(bottleList[i]);
                    }
                }
            }
        }

        for (int i = 0; i < bulbList.Count; i++)
        {
            if (bulbList[i].activeSelf)
            {
                bulbList[i].transform.Translate(Vector3.right * moveSpeed * Time.deltaTime * relSpeed, Space.World);

                // Bulbs fade more slowly, gaining 0.15 or losing 0.05 per frame on their first
                // child.
                if (GameModeManager.GetFinalMode() == FinalGameMode.VANISH)
                {
                    if (bulbList[i].transform.position.x > Hammer.Instance.shadow.transform.position.x + 0.5f)
                    {
                        if (inBlink.ContainsKey(bulbList[i].transform.GetChild(0).gameObject))
                        {
                            inBlink.Remove(bulbList[i].transform.GetChild(0).gameObject);
                        }
                        MeshRenderer renderer = bulbList[i].transform.GetChild(0).GetComponent<MeshRenderer>();
                        foreach(Material m in renderer.materials)
                        {
                            Color col = m.color;
                            col.a += 0.15f;
                            renderer.enabled = true;
                            if (col.a > 183f / 255f)
                                col.a = 183f / 255f;
                            m.color = col;
                        }
                    }
                    else if (bulbList[i].transform.localPosition.x > (Hammer.Instance.shadow.transform.position.x - UnityEngine.Random.Range(2.5f, 3.5f)))
                    {
                        if (!inBlink.ContainsKey(bulbList[i].transform.GetChild(0).gameObject))
                        {
                            inBlink.Add(bulbList[i].transform.GetChild(0).gameObject, true);
                        }
                        MeshRenderer renderer = bulbList[i].transform.GetChild(0).GetComponent<MeshRenderer>();

                        foreach(Material m in renderer.materials)
                        {
                            Color col = m.color;
                            col.a -= 0.05f;
                            if (col.a < 0)
                            {
                                col.a = 0f;
                                renderer.enabled = false;
                            }
                            m.color = col;
                        }
                    }
                }

                if (PinManager.gPlayMode == FinalGameMode.WHACK)
                {
                    AddRoundPlatform(bulbList[i]);
                }

                if (bulbList[i].transform.position.x > 10.0f)
                {
                    bulbList[i].SetActive(false);
                    currentPins -= 1;
                    if (PinManager.gPlayMode == FinalGameMode.WHACK)
                    {
                        listObs.Remove(bulbList[i]);
                    }
                }
            }
            else
            {
                if (PinManager.gPlayMode == FinalGameMode.WHACK)
                {
                    if (listObs.ContainsKey(bulbList[i]))
                    {
                        listObs.Remove(bulbList[i]);
                    }
                }
            }
        }

        // Stars, spikes, power-ups and lives only slide and deactivate past x = 10; in whack mode
        // their hole follows until they pass 10, 12 for spikes, when the pairing is dropped.
        // AddRoundPlatform only acts on objects that have a pairing.
        for (int i = 0; i < starList.Count; i++)
		{
			if (starList[i].activeSelf)
			{
				starList[i].transform.Translate(Vector3.right * moveSpeed * Time.deltaTime * relSpeed, Space.World);
				
				if (starList[i].transform.position.x > 10.0f)
				{
					starList[i].SetActive(false);
				}
			}
			if (PinManager.gPlayMode == FinalGameMode.WHACK)
            {
                if (starList[i].transform.position.x > 10.0f)
                {
                    if (PinManager.gPlayMode == FinalGameMode.WHACK)
                    {
                        if (listObs.ContainsKey(starList[i]))
                        {
                            listObs.Remove(starList[i]);
                        }
                    }
                }
                else
                {
                    AddRoundPlatform(starList[i]);
                }
			}
		}

		for (int i = 0; i < spikesList.Count; i++)
		{
			if (spikesList[i].activeSelf)
			{
				spikesList[i].transform.Translate(Vector3.right * moveSpeed * Time.deltaTime * relSpeed, Space.World);
				
				if (spikesList[i].transform.position.x > 10.0f)
				{
					spikesList[i].SetActive(false);
				}
			}
			if (PinManager.gPlayMode == FinalGameMode.WHACK)
			{
				if (spikesList[i].transform.position.x > 12.0f)
				{
					if (PinManager.gPlayMode == FinalGameMode.WHACK)
					{
						if (listObs.ContainsKey(spikesList[i]))
						{
							listObs.Remove(spikesList[i]);
						}
					}
				}
				else
				{
					AddRoundPlatform(spikesList[i]);
				}
			}
		}

		for (int i = 0; i < pwList.Count; i++)
		{
			if (pwList[i].activeSelf)
			{
				pwList[i].transform.Translate(Vector3.right * moveSpeed * Time.deltaTime * relSpeed, Space.World);
				
				if (pwList[i].transform.position.x > 10.0f)
				{
					pwList[i].SetActive(false);
				}
			}
			if (PinManager.gPlayMode == FinalGameMode.WHACK)
            {
                if (pwList[i].transform.position.x > 10.0f)
                {
                    if (PinManager.gPlayMode == FinalGameMode.WHACK)
                    {
                        if (listObs.ContainsKey(pwList[i]))
                        {
                            listObs.Remove(pwList[i]);
                        }
                    }
                }
                else
                {
                    AddRoundPlatform(pwList[i]);
                }
			}
		}

		// Lives move like stars; currentPins is left unchanged because lives were never added to
		// it.
		for (int i = 0; i < lifeList.Count; i++)
		{
			if (lifeList[i].activeSelf)
			{
				lifeList[i].transform.Translate(Vector3.right * moveSpeed * Time.deltaTime * relSpeed, Space.World);
				
				if (lifeList[i].transform.position.x > 10.0f)
				{
					lifeList[i].SetActive(false);
				}
			}
			if (PinManager.gPlayMode == FinalGameMode.WHACK)
            {
                if (lifeList[i].transform.position.x > 10.0f)
                {
                    if (PinManager.gPlayMode == FinalGameMode.WHACK)
                    {
                        if (listObs.ContainsKey(lifeList[i]))
                        {
                            listObs.Remove(lifeList[i]);
                        }
                    }
                }
                else
                {
                    AddRoundPlatform(lifeList[i]);
                }
			}
		}
	}
}
