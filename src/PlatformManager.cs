using UnityEngine;

public class PlatformManager : MonoBehaviour
{
	public static PlatformManager Instance;

	// SHUFFLE mode's platform, one theme a child.
	public GameObject platform;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// Shows only the CURRENT_PLATFORM theme on the platform.
	/// </summary>
	public void ChangePlatform()
	{
		for (int i = 0; i < platform.transform.childCount; i++)
		{
			platform.transform.GetChild(i).gameObject.SetActive(i == PlayerPrefs.GetInt("CURRENT_PLATFORM"));
		}
	}
}
