// Stand-in for Unity's GameObject, written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		private bool active = true;

		public Transform transform { get; }
		public int layer;
		public string tag = "Untagged";

		/// <summary>A new object is active; the host may pass active false to set fields before Awake, as a scene does.</summary>
		public GameObject(string name = "GameObject", bool active = true) {
			this.name = name;
			this.active = active;
			transform = new Transform();
			attach(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public GameObject gameObject => this;

		public void SetActive(bool value) {
			if (active == value) {
				return;
			}
			active = value;
			Engine.refresh(this);
		}

		private void attach(Component c) {
			c.gameObject = this;
			// The name is copied once, so renaming the object later leaves its components' names
			// as they were, where in Unity a component's name is always its object's.
			c.name = name;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			Serializer.fillDefaults(c);
			attach(c);
			Engine.added(c);
			return c;
		}

		public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		/// <summary>This object's and its active children's, as Unity's default.</summary>
		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>(components.Where(c => !c.destroyed).OfType<T>());
			foreach (Transform child in transform.children.Where(child => child.gameObject.activeSelf)) {
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}
	}
}
