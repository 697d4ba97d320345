// Stand-in for Unity's Object: a destroyed object compares equal to null, as in Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public partial class Object {
		public string name;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object other ? this == other : (o == null && destroyed);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>Takes effect at the end of the frame, or after t seconds of game time.</summary>
		public static void Destroy(Object obj, float t = 0f) {
			if (obj != null) {
				Engine.scheduleDestroy(obj, t);
			}
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		/// <summary>Live components and objects of active GameObjects, as Unity's finds.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.objects.ToArray()) {
				if (!go.destroyed && go.activeInHierarchy) {
					if (go is T t) found.Add(t);
					found.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
				}
			}
			return found.ToArray();
		}

		public override string ToString() => name;
	}
}
