using UnityEngine;

/// <summary>
/// Base of the scene's managers: the one instance in the scene is reached as T.i.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {

	private static T instance;

	public static T i {
		get {
			if (instance == null) {
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}

	public static bool hasInstance() {
		return i != null;
	}
}
