/*
 * Holds a set of CommonValue entries, merging any entry whose target matches an existing one, and
 * applies them all to their targets together. Add and the + operators build the set. The
 * can-checks run over every entry before any add or dec is applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[JSONTransferrable]
[Serializable]
public class MultiValue : IEnumerable<CommonValue> {

	[JSONTransferrable]
	[SerializeField] private CommonValue[] values;

	public MultiValue() {
	}
	
	public MultiValue(CommonValue v1, CommonValue v2) {
		Add( v1 );
		Add( v2 );
	}

	public void Add(CommonValue v) {

		if (values == null) {
			values = new CommonValue[0];
		}

		foreach ( CommonValue target in values ) {
			if (v.hasSameTarget(target)) {
				target.add(v);
				return;
			}
		}

		CommonValue[] newvalues = new CommonValue[ values.Length + 1];
		values.CopyTo(newvalues, 0); 
		newvalues[values.Length] = v;
		values = newvalues;
	}

	public int Count {
		get {
			return values.Length;
		}
	}

	public CommonValue this[int index] {
		get {
			return values[index];
		}
	}

	public IEnumerator<CommonValue> GetEnumerator() {
		return ((IEnumerable<CommonValue>)values).GetEnumerator();
	}
	
	IEnumerator IEnumerable.GetEnumerator() {
		return values.GetEnumerator();
	}

	public bool canBeAddedToTargets(bool triggerDialogs=false) {
		foreach(CommonValue v in values) {
			if ( ! v.canBeAddToTarget(triggerDialogs) ) {
				return false;
			}
		}
		return true;
	}

	public bool addToTargets(bool triggerDialogs=true) {
		// Every entry is checked first, so if any one cannot be added, none are.
		if ( ! canBeAddedToTargets(triggerDialogs) ) {
			return false;
		}
		foreach (CommonValue v in values) {
			v.addToTarget(triggerDialogs);
		}
		return true;
	}

	public bool canBeDecFromTargets(bool triggerDialogs=false) {
		foreach(CommonValue v in values) {
			if ( ! v.canBeDecFromTarget(triggerDialogs) ) {
				return false;
			}
		}
		return true;
	}

	public bool decFromTargets(bool triggerDialogs=true) {
		if ( ! canBeDecFromTargets(triggerDialogs) ) {
			return false;
		}
		foreach (CommonValue v in values) {
			v.decFromTarget(triggerDialogs, null, null);
		}
		return true;
	}

	/// <summary>
	/// Mutates v1 and returns that same instance rather than a new MultiValue.
	/// </summary>
	public static MultiValue operator + (MultiValue v1, CommonValue v2) {
		v1.Add(v2);
		return v1;
	}
	
	public static MultiValue operator + (CommonValue v1, MultiValue v2) {
		return v2 + v1;
	}
}
