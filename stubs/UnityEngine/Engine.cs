// The host side of the engine stand-in: it keeps the scene's objects, sends Unity's messages by
// name and runs frames on a fixed game-time step. Unity does this part itself; here the tests and
// the example call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		public const float STEP = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static double gameTime;
		private static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();

		/// <summary>Physics steps that the stand-in's physics registers; run once a frame after FixedUpdate.</summary>
		public static event Action<float> physicsStep;

		/// <summary>Empties the scene and sets game time back to zero.</summary>
		public static void reset() {
			foreach (GameObject go in objects.ToArray()) {
				destroyNow(go);
			}
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			destroys.Clear();
			gameTime = 0;
			Time.timeScale = 1f;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			Input.reset();
			Physics2D.reset();
		}

		/// <summary>Runs one frame: Start, FixedUpdate and a physics step, Update, due invokes and coroutines, LateUpdate, then destroys.</summary>
		public static void runFrame() {
			float dt = STEP * Time.timeScale;
			gameTime += dt;
			Time.deltaTime = dt;
			Time.frameCount++;
			Input.newFrame();
			foreach (MonoBehaviour mb in live()) {
				if (!mb.started && mb.isActiveAndEnabled) {
					mb.started = true;
					send(mb, "Start");
				}
			}
			if (dt > 0) {
				broadcast("FixedUpdate");
				physicsStep?.Invoke(dt);
			}
			broadcast("Update");
			runInvokes();
			runCoroutines();
			broadcast("LateUpdate");
			foreach (var d in destroys.Where(d => d.due <= gameTime + 1e-6).ToArray()) {
				destroys.Remove(d);
				destroyNow(d.target);
			}
		}

		public static void runFrames(int count) {
			for (int n = 0; n < count; n++) {
				runFrame();
			}
		}

		/// <summary>Runs frames until this much game time has passed.</summary>
		public static void runFor(float seconds) {
			double until = gameTime + seconds - 1e-6;
			while (gameTime < until) {
				runFrame();
			}
		}

		/// <summary>Loads a new scene: every object not kept by DontDestroyOnLoad goes, the rest get OnLevelWasLoaded.</summary>
		public static void loadScene(int level = 0) {
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keptOnLoad).ToArray()) {
				destroyNow(go);
			}
			foreach (MonoBehaviour mb in live()) {
				send(mb, "OnLevelWasLoaded", level);
			}
		}

		/// <summary>Sends a message to every live script, as Unity sends OnApplicationFocus and OnApplicationPause.</summary>
		public static void broadcast(string message, params object[] args) {
			foreach (MonoBehaviour mb in live()) {
				if (mb.isActiveAndEnabled || message.StartsWith("OnApplication")) {
					send(mb, message, args);
				}
			}
		}

		private static IEnumerable<MonoBehaviour> live() {
			return objects.ToArray().Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray())
				.Where(mb => !mb.destroyed);
		}

		internal static object send(MonoBehaviour mb, string message, params object[] args) {
			if (mb.destroyed) {
				return null;
			}
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(mi => mi.Name == message && mi.GetParameters().Length == args.Length);
				if (m != null) {
					try {
						object result = m.Invoke(mb, args);
						if (result is IEnumerator routine) {
							startCoroutine(mb, routine);
						}
						return result;
					} catch (TargetInvocationException e) {
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
				}
			}
			return null;
		}

		/// <summary>Sends Awake, OnEnable and OnDisable to the scripts whose object or enabled state changed.</summary>
		internal static void refresh(GameObject go) {
			if (go.destroyed) {
				return;
			}
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour mb) {
					update(mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				refresh(child.gameObject);
			}
		}

		private static void update(MonoBehaviour mb) {
			if (mb.gameObject.activeInHierarchy && !mb.awoken) {
				mb.awoken = true;
				send(mb, "Awake");
			}
			if (mb.isActiveAndEnabled && mb.awoken && !mb.enableSent) {
				mb.enableSent = true;
				send(mb, "OnEnable");
			} else if (!mb.isActiveAndEnabled && mb.enableSent) {
				mb.enableSent = false;
				if (!mb.gameObject.activeInHierarchy) {
					coroutines.RemoveAll(c => c.owner == mb);
				}
				send(mb, "OnDisable");
			}
		}

		internal static void added(Component c) {
			if (c is MonoBehaviour mb) {
				update(mb);
			}
		}

		internal static void scheduleDestroy(Object obj, float delay) {
			destroys.Add((obj, gameTime + delay));
		}

		private static void destroyNow(Object obj) {
			if (obj.destroyed) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform.children.ToArray()) {
					destroyNow(child.gameObject);
				}
				foreach (Component c in go.components.ToArray()) {
					destroyNow(c);
				}
				go.transform.parent?.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			if (obj is MonoBehaviour mb) {
				if (mb.enableSent) {
					mb.enableSent = false;
					send(mb, "OnDisable");
				}
				if (mb.awoken) {
					send(mb, "OnDestroy");
				}
				invokes.RemoveAll(i => i.target == mb);
				coroutines.RemoveAll(r => r.owner == mb);
			}
			obj.destroyed = true;
		}

		internal static void invoke(MonoBehaviour mb, string method, float delay) {
			invokes.Add((mb, method, gameTime + delay));
		}

		internal static void cancelInvoke(MonoBehaviour mb, string method) {
			invokes.RemoveAll(i => i.target == mb && i.method == method);
		}

		private static void runInvokes() {
			foreach (var due in invokes.Where(i => i.due <= gameTime + 1e-6).OrderBy(i => i.due).ToArray()) {
				if (invokes.Remove(due)) {
					send(due.target, due.method);
				}
			}
		}

		internal static Coroutine startCoroutine(MonoBehaviour mb, IEnumerator routine) {
			Coroutine c = new Coroutine { owner = mb };
			c.stack.Push(routine);
			coroutines.Add(c);
			step(c);
			return c;
		}

		private static void runCoroutines() {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || c.owner.destroyed) {
					coroutines.Remove(c);
				} else if (Time.frameCount >= c.resumeFrame && gameTime + 1e-6 >= c.resumeAt && (c.waitFor == null || c.waitFor.done)) {
					step(c);
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		/// <summary>Runs a coroutine to its next yield: null waits a frame, WaitForSeconds waits game time, a Coroutine waits for its end.</summary>
		private static void step(Coroutine c) {
			c.waitFor = null;
			c.resumeFrame = Time.frameCount + 1;
			c.resumeAt = 0;
			while (!c.done) {
				IEnumerator top = c.stack.Peek();
				if (!top.MoveNext()) {
					c.stack.Pop();
					continue;
				}
				switch (top.Current) {
					case IEnumerator nested:
						c.stack.Push(nested);
						continue;
					case WaitForSeconds wait:
						c.resumeAt = gameTime + wait.seconds;
						return;
					case Coroutine other:
						c.waitFor = other;
						return;
					default:
						return;
				}
			}
		}
	}
}
