// Stand-in for the Unity engine's Time, Random, PlayerPrefs and LayerMask, written for this project's
// scripts: not the engine. PlayerPrefs are kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		// The frame's seconds, scaled by timeScale; set by Engine.Tick.
		public static float deltaTime { get; internal set; }

		public static float timeScale { get; set; } = 1f;
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		// max is left out; where max is below min the two are swapped.
		public static int Range(int min, int max)
		{
			if (max < min)
				(min, max) = (max, min);
			return min == max ? min : random.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key)
		{
			return ints.TryGetValue(key, out int value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}

		public static void DeleteAll()
		{
			ints.Clear();
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

		// Each name is numbered on first use, after the engine's built-in layers 0 to 7.
		public static int NameToLayer(string layerName)
		{
			if (!layers.TryGetValue(layerName, out int layer))
				layers[layerName] = layer = 8 + layers.Count;
			return layer;
		}
	}
}
