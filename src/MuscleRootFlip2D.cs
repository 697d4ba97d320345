using UnityEngine;

/// <summary>
/// The flipping part of a ragdoll's muscle root.
/// </summary>
public class MuscleRootFlip2D : MonoBehaviour {
}
