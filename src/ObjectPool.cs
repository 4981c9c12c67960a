using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps copies of a prefab in a list and hands out an inactive one before making another.
/// </summary>
public class ObjectPool
{
	public static readonly ObjectPool Get = new ObjectPool();

	public static void PreloadObjects(int count, GameObject prefab, Transform parent, List<GameObject> list)
	{
		for (int i = 0; i < count; i++)
		{
			Make(prefab, parent, list);
		}
	}

	/// <summary>
	/// Returns an inactive copy of prefab from list, or a new one added to it. A list may hold
	/// copies of several prefabs, as the pin list does in COLOR mode.
	/// </summary>
	public GameObject Object(GameObject prefab, Transform parent, List<GameObject> list)
	{
		foreach (GameObject go in list)
		{
			if (!go.activeSelf && go.name == prefab.name)
				return go;
		}
		return Make(prefab, parent, list);
	}

	static GameObject Make(GameObject prefab, Transform parent, List<GameObject> list)
	{
		GameObject go = GameObject.Instantiate(prefab, parent);
		// Copies carry the prefab's name: End compares a pin's name with the round's colour.
		go.name = prefab.name;
		go.SetActive(false);
		list.Add(go);
		return go;
	}
}
