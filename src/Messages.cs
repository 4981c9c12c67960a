/// <summary>
/// The English texts, read by name through Localize.
/// </summary>
public class Messages
{
	public static string game_modes = "GAME MODES";
}
