// Stand-in for the Unity engine's components, written for this project's scripts: not the engine.
// Nothing is rendered and there is no physics beyond the box overlap that fires triggers (Engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		internal override bool alive => gameObject.alive;

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual Component CopyTo(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void Invoke(string methodName, float time)
		{
			StartCoroutine(InvokeLater(methodName, time));
		}

		IEnumerator InvokeLater(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Engine.Call(this, methodName);
		}
	}

	/// <summary>
	/// Position only: the world position is the parents' positions plus the local one; there is no
	/// rotation or scale.
	/// </summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }

		public Vector3 localEulerAngles { get; set; }

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		/// <summary>
		/// World angles are the parents' angles added axis by axis and turn nothing, while Unity
		/// composes rotations and turns child positions with them.
		/// </summary>
		public Vector3 eulerAngles
		{
			get => parentTransform == null ? localEulerAngles : parentTransform.eulerAngles + localEulerAngles;
			set => localEulerAngles = parentTransform == null ? value : value - parentTransform.eulerAngles;
		}

		public Transform parent => parentTransform;

		public int childCount => children.Count;

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// The world position stays, as in the engine.
		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			position = world;
		}

		/// <summary>
		/// relativeTo is ignored, so the move is always along world axes, while Unity's Space.Self
		/// follows the object's own rotation.
		/// </summary>
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += translation;
		}

		internal void TakeOver(Transform old)
		{
			localPosition = old.localPosition;
			localEulerAngles = old.localEulerAngles;
			parentTransform = old.parentTransform;
			if (parentTransform != null)
				parentTransform.children[parentTransform.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform child in children)
				child.parentTransform = this;
		}
	}

	public class RectTransform : Transform
	{
	}

	public class Material : Object
	{
		public Color color { get; set; } = new Color(1f, 1f, 1f);

		/// <summary>
		/// Only "_Color" is kept, as material.color; any other property name is dropped in this
		/// stub, while Unity sets that property on the material.
		/// </summary>
		public void SetColor(string name, Color value)
		{
			if (name == "_Color")
				color = value;
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;

		public Material[] materials { get; private set; } = { new Material() };

		public Material material => materials[0];

		internal override Component CopyTo(GameObject owner)
		{
			Renderer copy = (Renderer)base.CopyTo(owner);
			copy.materials = Array.ConvertAll(materials, m => new Material { color = m.color });
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
	}

	public class Rigidbody : Component
	{
		public float mass { get; set; } = 1f;
	}

	public class AudioClip : Object
	{
	}

	/// <summary>
	/// Stands in for the sound device: a clip played is printed.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public class Sprite : Object
	{
	}
}
