using UnityEngine;

/// <summary>
/// A trigger area whose events another script listens to.
/// </summary>
public class Trigger2DEventForwarder : MonoBehaviour {
}
