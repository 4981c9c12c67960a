/*
 * Keeps the chosen final mode in PlayerPrefs as an int and reads it back as FinalGameMode. At
 * Start it builds the mode-name list from the GameMode enum and copies the stored final mode into
 * PinManager.gPlayMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameModeManager : MonoBehaviour {

	public static GameModeManager Instance;

    public const string LAST_SELECTED_MODE = "modePrefab";

    public const string FINAL_GAME_MODE = "FinalGameMode";

	public static  bool AUTO_START = false;

    public static List<string> gameModeNames = new List<string>();

	private void Awake() {
		if (Instance == null)
			Instance = this;
	}

    private void Start()
    {
    
        var values = Enum.GetValues(typeof(GameMode)).Cast<GameMode>();
        gameModeNames = values.Select(v => v.ToString())
                              .ToList();
        PinManager.gPlayMode = GameModeManager.GetFinalMode();
    }
    public static void SetFinalGameMode(FinalGameMode value)
    {
        PlayerPrefs.SetInt(FINAL_GAME_MODE, (int)value);
    }

    public static bool IsFinalMode(FinalGameMode mode)
    {
        // An unset key reads as 0, so it matches the mode whose value is 0.
        return PlayerPrefs.GetInt(FINAL_GAME_MODE) == (int)mode;
    }

    public static FinalGameMode GetFinalMode()
    {
        return (FinalGameMode)PlayerPrefs.GetInt(FINAL_GAME_MODE);
    }
    public static GameMode GetGameMode()
    {
        return GameMode.CLASSIC;
    }

    public static string GetGameModeName()
    {
        // The list is indexed by the enum's value, so it must be filled by Start first and the
        // values must run from 0.
        return gameModeNames[(int)GetGameMode()];
    }

}
