using System.Collections.Generic;

/// <summary>
/// The powerups activated for the current round.
/// </summary>
public class Powerups : SingletonMonoBehaviour<Powerups> {

	public List<Item> activatedPowerups = new List<Item>();

	/// <summary>
	/// The activated powerup with that id, or null when it is not active.
	/// </summary>
	public Item isPowerupActivated(string id) {
		return activatedPowerups.Find(powerup => powerup.id == id);
	}
}
