using System;

/// <summary>
/// An amount of something that belongs to a target, such as a currency, and can be added to it or
/// taken from it.
/// </summary>
[Serializable]
public abstract class CommonValue {

	public abstract bool hasSameTarget(CommonValue v);

	/// <summary>
	/// Adds the amount of v, which has the same target, to this value.
	/// </summary>
	public abstract void add(CommonValue v);

	public abstract bool canBeAddToTarget(bool triggerDialogs);

	public abstract void addToTarget(bool triggerDialogs);

	public abstract bool canBeDecFromTarget(bool triggerDialogs);

	public abstract void decFromTarget(bool triggerDialogs, string itemType, string itemId);
}
