// Stand-in for the Unity engine's GameObject, written for this project's scripts: not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }

		public GameObject gameObject => this;

		public int layer { get; set; }

		public bool activeSelf { get; private set; } = true;

		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only the flag changes here, and no OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
			{
				if (component is T found)
					return found;
			}
			return null;
		}

		/// <summary>
		/// A new script's Awake waits for the next Engine.Tick, while Unity runs it at once on an
		/// active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			// A UI object has a RectTransform as its transform.
			if (typeof(T).Namespace == "UnityEngine.UI" && !(transform is RectTransform))
			{
				RectTransform rect = new RectTransform();
				rect.TakeOver(transform);
				components.Remove(transform);
				transform = Attach(rect);
			}
			return Attach(new T());
		}

		T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		// Instantiate's copy: the object with its children and components, each renderer with its
		// own materials.
		internal GameObject Copy(Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.transform.SetParent(parent);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localEulerAngles = transform.localEulerAngles;
			copy.layer = layer;
			copy.activeSelf = activeSelf;
			foreach (Component component in components)
			{
				if (!(component is Transform))
					copy.Attach(component.CopyTo(copy));
			}
			foreach (Transform child in transform.children)
				child.gameObject.Copy(copy.transform);
			return copy;
		}
	}
}
