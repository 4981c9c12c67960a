// Stand-in for the LeanTween tween library, written for this project's scripts: not the library.
// Tweens advance in Engine.Tick by the frame's scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
	internal static readonly List<LTDescr> tweens = new List<LTDescr>();

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform transform = gameObject.transform;
		float from = transform.localPosition.y;
		return Add(new LTDescr(gameObject, time, k =>
		{
			Vector3 position = transform.localPosition;
			position.y = from + (to - from) * k;
			transform.localPosition = position;
		}));
	}

	// Tweens the colour of the object's Image.
	public static LTDescr color(RectTransform rectTransform, Color to, float time)
	{
		Image image = rectTransform.GetComponent<Image>();
		Color from = image.color;
		return Add(new LTDescr(rectTransform.gameObject, time, k => image.color = new Color(
			from.r + (to.r - from.r) * k, from.g + (to.g - from.g) * k, from.b + (to.b - from.b) * k, from.a + (to.a - from.a) * k)));
	}

	public static void pause(GameObject gameObject)
	{
		tweens.FindAll(t => t.target == gameObject).ForEach(t => t.paused = true);
	}

	public static void resume(GameObject gameObject)
	{
		tweens.FindAll(t => t.target == gameObject).ForEach(t => t.paused = false);
	}

	static LTDescr Add(LTDescr tween)
	{
		tweens.Add(tween);
		return tween;
	}

	internal static void Advance(float deltaTime)
	{
		tweens.RemoveAll(t => t.target == null || t.Step(deltaTime));
	}
}

public class LTDescr
{
	internal readonly GameObject target;
	internal bool paused;
	readonly float time;
	readonly Action<float> apply;
	float elapsed;
	bool pingPong;

	internal LTDescr(GameObject target, float time, Action<float> apply)
	{
		this.target = target;
		this.time = time;
		this.apply = apply;
	}

	// Runs to the end and back again, without end.
	public LTDescr setLoopPingPong()
	{
		pingPong = true;
		return this;
	}

	// Applies the tween's progress; true once a tween that does not loop is done.
	internal bool Step(float deltaTime)
	{
		if (paused)
			return false;
		elapsed += deltaTime;
		float k = elapsed / time;
		if (pingPong)
			k = 1f - Math.Abs(k % 2f - 1f);
		apply(Math.Min(k, 1f));
		return !pingPong && elapsed >= time;
	}
}
