// Not Unity API: the stand-in's own frame loop, which does for this project's scripts what the
// engine's player loop does. Engine.Tick runs one frame; Engine.Reset destroys every object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static readonly HashSet<(BoxCollider, BoxCollider)> overlaps = new HashSet<(BoxCollider, BoxCollider)>();
		static double time;
		static int frame;

		/// <summary>
		/// One frame: Awake and Start for scripts of active objects not yet started, Update,
		/// coroutines and Invokes whose time has come, tweens, then the trigger messages.
		/// </summary>
		public static void Tick(float seconds)
		{
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			foreach (MonoBehaviour script in Scripts())
			{
				if (awoken.Add(script))
					Call(script, "Awake");
			}
			foreach (MonoBehaviour script in Scripts())
			{
				if (script.enabled && started.Add(script))
					Call(script, "Start");
			}
			foreach (MonoBehaviour script in Scripts())
			{
				if (script.enabled)
					Call(script, "Update");
			}
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.resumeAt <= time && coroutine.frame != frame)
					Step(coroutine);
			}
			LeanTween.Advance(Time.deltaTime);
			Triggers();
		}

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				Object.Destroy(go);
			coroutines.Clear();
			awoken.Clear();
			started.Clear();
			overlaps.Clear();
			LeanTween.tweens.Clear();
			Time.timeScale = 1f;
			time = 0;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		// Runs a coroutine to its next yield: null waits a frame, WaitForSeconds scaled seconds.
		static void Step(Coroutine coroutine)
		{
			coroutine.frame = frame;
			if (!coroutine.owner || !coroutine.routine.MoveNext())
			{
				coroutines.Remove(coroutine);
				return;
			}
			coroutine.resumeAt = time + (coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0f);
		}

		internal static void Call(MonoBehaviour script, string method, params object[] args)
		{
			script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
		}

		static List<MonoBehaviour> Scripts()
		{
			return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
		}

		// Axis-aligned boxes of active objects; a pair with a trigger sends OnTriggerEnter when they
		// begin to overlap and OnTriggerExit when they stop.
		static void Triggers()
		{
			List<BoxCollider> boxes = objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<BoxCollider>()).Where(box => box != null && box.enabled).ToList();
			overlaps.RemoveWhere(pair => !boxes.Contains(pair.Item1) || !boxes.Contains(pair.Item2));
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i];
					BoxCollider b = boxes[j];
					if (!a.isTrigger && !b.isTrigger)
						continue;
					if (Overlap(a, b) ? overlaps.Add((a, b)) : overlaps.Remove((a, b)))
					{
						string message = overlaps.Contains((a, b)) ? "OnTriggerEnter" : "OnTriggerExit";
						Send(a.gameObject, message, b);
						Send(b.gameObject, message, a);
					}
				}
			}
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 d = a.transform.position + a.center - (b.transform.position + b.center);
			return Math.Abs(d.x) * 2f < a.size.x + b.size.x && Math.Abs(d.y) * 2f < a.size.y + b.size.y && Math.Abs(d.z) * 2f < a.size.z + b.size.z;
		}

		static void Send(GameObject go, string message, Collider other)
		{
			foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (script.enabled)
					Call(script, message, other);
			}
		}
	}
}
