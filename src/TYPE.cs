namespace Notification
{
	/// <summary>
	/// What a popup tells of.
	/// </summary>
	public enum TYPE
	{
		TIME_UP
	}
}
