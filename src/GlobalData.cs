using UnityEngine;


/// <summary>
/// Every field is static, so values persist across scene loads and are shared no matter how many
/// instances exist.
/// </summary>
public class GlobalData : MonoBehaviour {

	public static int highScore;
	public static bool newUpdatePending;						// Das steuert ob ein neuer update angezeigt wird.

	public static int scoreTop;
	public static int scoreBottom;

	public static bool isInGamePlay;
	public static bool isInPause;
	public static bool isGameOver;
	public static bool isInTutorial;
	public static bool tutoButtonPressed;
	public static bool backFromTutorial;
	public static bool playFromPurchase;
	public static bool isInHouseAd;

	public const string LVL_LEVEL = "Level";
	public const string LVL_PAUSE = "Pause";
	public const string LVL_GAME = "GamePlay";
	public const string LVL_SHOP = "Purchase";
	public const string LVL_FW = "IncentiveWheel";
	public const string LVL_MODES = "MODES";
	public const string LVL_GAMEOVER = "Gameover";
	public const string LVL_FACEBOOK = "Gameplay-1";
	/// <summary>
	/// This is static rather than const, so it can be reassigned at runtime.
	/// </summary>
	public static string LVL_MENU = LVL_GAME;

	public const string First_Tutorial = "FirstTutorial";

	public static string Out_Camera_Collider_Tag = "Main Camera";


	public static int GamePassed;
	public static int RevivalCounter;



    /// <summary>
    /// This starts out true.
    /// </summary>
    public static bool hasGameStarted = true;


    public static PlayerInfo lastUnlockedPlayerInfo;


    //Bonus Round

    public static int bonusRoundOfferInterval = 10; //bonus round should be offered every xx rounds


    public static bool bonusRoundOffered = false; //gobal buffer to controll that the bonus round should be offered
    public static bool isInBonusRound = false;

}
