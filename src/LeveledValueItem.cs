/*
 * Gives a named value one entry per level; the item's current level picks the entry.
 */
using System;
using UnityEngine;

/// <summary>
/// An item whose values grow with its level.
/// </summary>
public class LeveledValueItem : Item {

	[Serializable]
	public class LeveledValue {
		public string name;
		public float[] valuesPerLevel = new float[0];
		[NonSerialized] public int level;

		public float _value {
			// Levels past the end use the last entry: with 3 values, level 5 gives index min(5, 2)
			// = 2.
			get { return valuesPerLevel[Mathf.Min(level, valuesPerLevel.Length - 1)]; }
		}
	}

	public int level;
	public LeveledValue[] leveledValues = new LeveledValue[0];

	public LeveledValue getLeveledValue(string name) {
		LeveledValue value = Array.Find(leveledValues, v => v.name == name);
		// The item's level is written into the found value each time, before it is returned.
		value.level = level;
		return value;
	}
}
