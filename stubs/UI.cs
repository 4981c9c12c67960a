// Stand-in for the Unity engine's UI components, written for this project's scripts: not the engine.
// Nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Color color { get; set; } = new Color(1f, 1f, 1f);

		public float fillAmount { get; set; } = 1f;
	}

	public class Text : Behaviour
	{
		public string text { get; set; } = "";
	}
}
