// Stand-in for UnityEngine.Events: listeners called in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events {

	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent<T0> {
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		/// <summary>
		/// Unlike Unity's UnityEvent, there is no RemoveListener here, so listeners can only be
		/// cleared all at once.
		/// </summary>
		public void RemoveAllListeners() => listeners.Clear();

		public void Invoke(T0 arg0) {
			foreach (UnityAction<T0> call in listeners.ToArray()) {
				call(arg0);
			}
		}
	}

	public class UnityEvent<T0, T1> {
		private readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();

		public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);

		public void Invoke(T0 arg0, T1 arg1) {
			foreach (UnityAction<T0, T1> call in listeners.ToArray()) {
				call(arg0, arg1);
			}
		}
	}
}
