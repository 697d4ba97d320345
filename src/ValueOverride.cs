using System;

/// <summary>
/// A factor that scales a setting, 1 unless multiplied.
/// </summary>
[Serializable]
public class ValueOverride {

	public float value = 1f;

	public void multiply(float by) {
		value *= by;
	}
}
