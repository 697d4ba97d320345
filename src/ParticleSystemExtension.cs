using UnityEngine;

/// <summary>
/// Helpers for particle effects.
/// </summary>
public static class ParticleSystemExtension {

	/// <summary>
	/// Emits amount particles at the point.
	/// </summary>
	public static void EmitFrom(this ParticleSystem particles, Vector3 point, int amount) {
		particles.transform.position = point;
		particles.Emit(amount);
	}
}
