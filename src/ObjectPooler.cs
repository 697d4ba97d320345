using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the objects made from its prototypes for reuse: an inactive one is free to be handed out
/// again.
/// </summary>
public class ObjectPooler : SingletonMonoBehaviour<ObjectPooler> {

	public GameObject[] prototypes;

	private List<GameObject> pool = new List<GameObject>();

	/// <summary>
	/// A free object of that name, or a new one from the prototype of that name; null when there
	/// is no such prototype.
	/// </summary>
	public static GameObject getObject(string objectName) {
		GameObject go = i.pool.Find(pooled => pooled != null && !pooled.activeSelf && pooled.name == objectName);
		if (go == null) {
			GameObject proto = Array.Find(i.prototypes, p => p.name == objectName);
			if (proto == null) {
				return null;
			}
			go = Instantiate(proto);
			go.name = objectName;
			i.pool.Add(go);
		}
		go.SetActive(true);
		return go;
	}
}
