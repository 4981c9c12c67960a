/// <summary>
/// The kind of target a round spawns. The values run from 0 in this order: the mode names list and
/// the WHACK, TIME and VANISH cycles rely on it.
/// </summary>
public enum GameMode
{
	CLASSIC,
	BOTTLE,
	BULB
}
