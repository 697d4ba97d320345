/*
 * Turns a duration into text by choosing a format string according to its size. With units it
 * picks seconds, minutes, hours or days wording; without units it prints colon-separated fields.
 * getStringFromSecs converts seconds to ticks and hands them to getStringFromTicks.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TimespanFormatter {

	public string underMinuteFormat = "{0:d} sec";
	public string underFewMinutesFormat = "{0:d} min {1:d} sec";
	public string underHourFormat = "{0:d} min {1:d} sec";
	public string evenMinuteFormat = "{0:d} min";
	public string underDayFormat = "{0:d}h {1:d}min";
	public string overDayFormat = "{0:d}days {1:d}h";
	public string withoutUnitUnderHourFormat = "{0:d}:{1:d}";
	public string withoutUnitUnderDayFormat = "{0:d}:{1:d}:{2:d}";
	public string withoutUnitOverDayFormat = "{0:d}:{1:d}:{2:d}:{3:d}";

	public int fewMinutesIs = 5;

	public string getStringFromSecs(double forSecs, bool includeUnit=true) {
		return getStringFromTicks((long)(forSecs*TimeTools.SECOND), includeUnit);
	}

	public string getStringFromTicks(long forTicks, bool includeUnit=true) {

		System.TimeSpan timeSpan = new System.TimeSpan(forTicks);

		string result = string.Empty;

		if (includeUnit) {

			// The seconds format covers everything just under 61 s, so 60.5 s prints "60 sec".
			// Durations up to fewMinutesIs minutes, inclusive, use the few-minutes format, and
			// longer ones under an hour use the hour format.
			if (forTicks < TimeTools.MINUTE + TimeTools.SECOND) {
				result = string.Format (underMinuteFormat, (int)timeSpan.TotalSeconds);
			} else if (forTicks <= TimeTools.MINUTE * fewMinutesIs) {
				result = formatUnderHour (timeSpan, underFewMinutesFormat);
			} else if (forTicks < TimeTools.HOUR) {
				result = formatUnderHour (timeSpan, underHourFormat);
			} else if (forTicks < TimeTools.DAY) {
				// From one hour on seconds are dropped, and from one day on minutes are dropped
				// too.
				result = string.Format (underDayFormat, timeSpan.Hours, timeSpan.Minutes);
			} else {
				result = string.Format (overDayFormat, timeSpan.Days, timeSpan.Hours);
			}

		} else {

			if (forTicks < TimeTools.HOUR) {
				result = string.Format (withoutUnitUnderHourFormat, timeSpan.Minutes, timeSpan.Seconds);
			} else if (forTicks < TimeTools.DAY) {
				// The default "{0:d}" formats add no padding, so 3,725 s gives "1:2:5".
				result = string.Format (withoutUnitUnderDayFormat, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			} else {
				result = string.Format (withoutUnitOverDayFormat, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			}

		}

		return result;
	}

	public string formatUnderHour(TimeSpan span, string format) {
		int min  = span.Minutes;
		int sec = span.Seconds;
		// A whole number of minutes, such as 180 s, uses evenMinuteFormat and gives "3 min".
		if (sec == 0) {
			return string.Format (evenMinuteFormat, min);
		} else {
			return string.Format (format, span.Minutes, span.Seconds);
		}
	}
}
