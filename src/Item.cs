using UnityEngine;

/// <summary>
/// Something the player can own or use, such as a character, a trick or a powerup.
/// </summary>
public class Item : MonoBehaviour {

	public string id;
	public ItemData data = new ItemData();

	public ItemData _data {
		get { return data; }
	}
}
