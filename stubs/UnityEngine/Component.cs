// Stand-in for Unity's Component, Behaviour and MonoBehaviour: messages are found by name whatever
// their access; Invoke, CancelInvoke and coroutines run on the engine's game time.
using System.Collections;

namespace UnityEngine {

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public bool CompareTag(string tag) => gameObject.tag == tag;
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

		/// <summary>The first T on this object or a parent's.</summary>
		internal T GetComponentInParent<T>() where T : Component {
			for (Transform t = transform; t != null; t = t.parent) {
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return null;
		}
	}

	public class Behaviour : Component {
		private bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled != value) {
					isEnabled = value;
					Engine.refresh(gameObject);
				}
			}
		}

		public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, enableSent, started;

		public void Invoke(string methodName, float time) => Engine.invoke(this, methodName, time);

		public void CancelInvoke(string methodName) => Engine.cancelInvoke(this, methodName);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.startCoroutine(this, routine);
	}

	/// <summary>A running coroutine; a coroutine may yield one to wait for its end.</summary>
	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal double resumeAt;
		internal int resumeFrame;
		internal Coroutine waitFor;
		internal bool done => stack.Count == 0;
	}

	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
