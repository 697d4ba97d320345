using System;
using UnityEngine;

/// <summary>
/// Something the player holds an amount of. Values add to the amount and take from it.
/// </summary>
public class Commodity : MonoBehaviour {

	[Serializable]
	public class Unit {
		public string name;
		public string namePlural;

		public string getName() {
			return name;
		}

		public string getNamePlural() {
			return namePlural;
		}
	}

	[SerializeField] private Unit unit = new Unit();
	[SerializeField] private float amount;

	public Unit _unit {
		get { return unit; }
	}

	public float _amount {
		get { return amount; }
	}

	public void add(float value) {
		amount += value;
	}

	public void dec(float value) {
		amount -= value;
	}
}
