// Stand-in for the Unity engine's Object, written for this project's scripts: not the engine.
namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
	public class Object
	{
		internal bool isDestroyed;

		public virtual string name { get; set; }

		internal virtual bool alive => !isDestroyed;

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || !a.alive;
			bool bNull = b is null || !b.alive;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}

		public static GameObject Instantiate(GameObject original, Transform parent)
		{
			GameObject copy = original.Copy(parent);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static void Destroy(Object obj)
		{
			obj.isDestroyed = true;
			if (obj is GameObject go)
			{
				Engine.objects.Remove(go);
				foreach (Transform child in go.transform.children)
					Destroy(child.gameObject);
			}
		}
	}
}
