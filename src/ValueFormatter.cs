/*
 * Component holding one time-span, one number and one date formatter for setup in the inspector.
 */
using UnityEngine;

public class ValueFormatter : MonoBehaviour {

	[SerializeField] public TimespanFormatter timespanFormat;
	[SerializeField] public NumberFormatter numberFormat;
	[SerializeField] public DateTimeFormatter dateTimeFormat;

}
