// Part of the engine stand-in: Object.Instantiate copies a GameObject with its children and
// components, as Unity does; references inside the copied hierarchy point at the copies.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public partial class Object {

		public static T Instantiate<T>(T original) where T : Object {
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = copyTree(source, copies);
			foreach (KeyValuePair<Object, Object> pair in copies) {
				if (pair.Key is Component from && !(from is Transform)) {
					copyFields(from, (Component)pair.Value, copies);
				}
			}
			copy.name = source.name + "(Clone)";
			copy.SetActive(source.activeSelf);
			return (T)copies[original];
		}

		private static GameObject copyTree(GameObject source, Dictionary<Object, Object> copies) {
			GameObject copy = new GameObject(source.name, false);
			copy.layer = source.layer;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (!(c is Transform) && !c.destroyed) {
					copies[c] = copy.AddComponent(c.GetType());
				}
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = copyTree(child.gameObject, copies);
				childCopy.transform.SetParent(copy.transform, false);
				childCopy.SetActive(child.gameObject.activeSelf);
			}
			return copy;
		}

		private static void copyFields(Component from, Component to, Dictionary<Object, Object> copies) {
			if (from is Behaviour behaviour) {
				((Behaviour)to).enabled = behaviour.enabled;
			}
			for (System.Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
				// Every instance field is copied, private or not, and lists and arrays are shared
				// with the original; Unity copies only serialized fields and gives each clone its
				// own lists.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(from);
					if (value is Object o && copies.TryGetValue(o, out Object mapped)) {
						value = mapped;
					}
					f.SetValue(to, value);
				}
			}
		}
	}
}
