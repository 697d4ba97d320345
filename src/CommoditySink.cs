using System;

/// <summary>
/// Something the player spends a commodity on, at its price.
/// </summary>
[Serializable]
public class CommoditySink {

	public string name;
	public CommodityValue price;
}
