using System.Collections;
using UnityEngine;

public static class Actions
{
	/// <summary>
	/// Shakes target's position by at most magnitude for duration, times over, and puts it back
	/// where it was.
	/// </summary>
	public static IEnumerator DoShake(GameObject target, float duration, float magnitude, int times)
	{
		Vector3 origin = target.transform.localPosition;
		for (int i = 0; i < times; i++)
		{
			for (float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
			{
				target.transform.localPosition = origin + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0f);
				yield return null;
			}
			target.transform.localPosition = origin;
		}
	}
}
