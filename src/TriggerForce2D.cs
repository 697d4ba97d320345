using UnityEngine;

/// <summary>
/// A trigger area's push: the force it gives a body inside it.
/// </summary>
public class TriggerForce2D : MonoBehaviour {

	public float amount;
}
