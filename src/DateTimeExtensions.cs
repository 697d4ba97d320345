using System;

/// <summary>
/// Day of the month with its English ordinal suffix: 1st, 2nd, 3rd, 4th, 11th, 21st.
/// </summary>
public static class DateTimeExtensions {

	public static string getSuffixedDay(this DateTime date) {
		int day = date.Day;
		string suffix = "th";
		if (day / 10 != 1) {
			switch (day % 10) {
				case 1: suffix = "st"; break;
				case 2: suffix = "nd"; break;
				case 3: suffix = "rd"; break;
			}
		}
		return day + suffix;
	}
}
