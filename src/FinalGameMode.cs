/// <summary>
/// The mode the player chose, kept in PlayerPrefs by its value; CLASSIC, 0, is the mode when none is set.
/// </summary>
public enum FinalGameMode
{
	CLASSIC,
	WHACK,
	TIME,
	VANISH,
	BOTTLE,
	BULB,
	COLOR,
	SHUFFLE
}
