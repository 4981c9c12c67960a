using System.Collections;
using UnityEngine;

public class Hammer : MonoBehaviour
{
	public static Hammer Instance;

	// The spot on the track where the hammer strikes.
	public GameObject shadow;

	[HideInInspector]
	public bool gotLife = false;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// The revive after a miss with a life: the targets run back at speed for time seconds, then
	/// forward again, and play goes on with the life spent.
	/// </summary>
	public IEnumerator Reverse(float time, float speed)
	{
		PinManager.Instance.relSpeed = -speed;
		PinManager.Instance.isToMove = true;
		yield return new WaitForSeconds(time);

		PinManager.Instance.relSpeed = 1f;
		PinManager.Instance.lifeFound = false;
		// End hid the pin that missed without recycling it, so it no longer counts as on the track.
		PinManager.Instance.currentPins -= 1;
		PinManager.Instance.fromRevival = 3;
		PinManager.Instance.canProduce = true;
		LeanTween.resume(transform.parent.gameObject);
	}
}
