using UnityEngine;

/// <summary>
/// Tells how much the player still lacks for the first of its sinks that they can't afford.
/// </summary>
public class CommoditySinksMissingValueText : MonoBehaviour {

	public CommoditySink[] sinks;
	public string text = "{missing} more for {sink}";

	public bool isEnough(out CommoditySink missingSink) {
		missingSink = System.Array.Find(sinks, sink => !sink.price.canBeDecFromTarget(false));
		return missingSink == null;
	}

	/// <summary>
	/// The amount lacking for the first sink that can't be afforded, or null when none.
	/// </summary>
	public CommodityValue getMissingValue(out CommoditySink missingSink) {
		if (isEnough(out missingSink)) {
			return null;
		}
		Commodity commodity = missingSink.price._commodity;
		return new CommodityValue(commodity, missingSink.price._amount - commodity._amount);
	}

	public string getText() {
		CommoditySink sink;
		CommodityValue missing = getMissingValue(out sink);
		if (missing == null) {
			return string.Empty;
		}
		StringTemplate.Replaces replaces = new StringTemplate.Replaces();
		replaces.Add("missing", missing.getAmountString(true));
		replaces.Add("sink", sink.name);
		return StringTemplate.fill(text, replaces);
	}
}
