/*
 * Shows and hides one popup panel. OpenPopUp writes the title and message into the Text fields and
 * shows the panel, and ClosePopUp hides it. Both go through the first Notify to have awoken.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Notification
{
	/// <summary>
	/// The popup panel of the scene.
	/// </summary>
	public class Notify : MonoBehaviour
	{
		public static Notify Instance;

		public GameObject panel;
		public Text title;
		public Text message;

		void Awake()
		{
			if (Instance == null)
			{
				Instance = this;
			}
		}

		public static void OpenPopUp(string title, string message, TYPE type)
		{
			Instance.title.text = title;
			Instance.message.text = message;
			Instance.panel.SetActive(true);
		}

		public static void ClosePopUp()
		{
			Instance.panel.SetActive(false);
		}
	}
}
