/// <summary>
/// The colours of COLOR mode, in the order of PinManager.pinPrefs; each is the name of its pin prefab.
/// </summary>
public enum COLOR_MODE_PIN
{
	RED,
	GREEN,
	BLUE,
	YELLOW
}
