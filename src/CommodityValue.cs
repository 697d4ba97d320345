using System;
using UnityEngine;

/// <summary>
/// An amount of one commodity.
/// </summary>
[Serializable]
public class CommodityValue : CommonValue {

	[SerializeField] private Commodity commodity;
	[SerializeField] private float amount;

	public CommodityValue(Commodity commodity, float amount) {
		this.commodity = commodity;
		this.amount = amount;
	}

	public Commodity _commodity {
		get { return commodity; }
	}

	public float _amount {
		get { return amount; }
	}

	/// <summary>
	/// The amount, followed by the unit's name or plural name when withUnit is set.
	/// </summary>
	public string getAmountString(bool withUnit) {
		string text = amount.ToString();
		if (withUnit) {
			text += " " + (amount == 1 ? commodity._unit.getName() : commodity._unit.getNamePlural());
		}
		return text;
	}

	public override bool hasSameTarget(CommonValue v) {
		CommodityValue other = v as CommodityValue;
		return other != null && other.commodity == commodity;
	}

	public override void add(CommonValue v) {
		amount += ((CommodityValue)v).amount;
	}

	public override bool canBeAddToTarget(bool triggerDialogs) {
		return commodity != null;
	}

	public override void addToTarget(bool triggerDialogs) {
		commodity.add(amount);
	}

	/// <summary>
	/// The commodity must hold at least the amount: nothing goes below zero.
	/// </summary>
	public override bool canBeDecFromTarget(bool triggerDialogs) {
		return commodity != null && commodity._amount >= amount;
	}

	public override void decFromTarget(bool triggerDialogs, string itemType, string itemId) {
		commodity.dec(amount);
	}
}
