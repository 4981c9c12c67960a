/// <summary>
/// The player last unlocked (GlobalData.lastUnlockedPlayerInfo).
/// </summary>
public class PlayerInfo
{
}
