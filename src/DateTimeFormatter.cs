/*
 * Turns a DateTime into text by collecting named parts into a StringTemplate.Replaces set and
 * filling one of three serialized template strings with it. The date-time variant adds both the
 * date and the time parts, so its template may use all seven keys.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class DateTimeFormatter {

    [SerializeField] private string formatTimeString;
    [SerializeField] private string formatDateString;
    [SerializeField] private string formatDateTimeString;

    public string getTimeString(DateTime from, bool abbreviated = false) {
        StringTemplate.Replaces replaces = new StringTemplate.Replaces();
        addTimeValues(replaces, from);
        return StringTemplate.fill( formatTimeString, replaces );
    }
    
    public string getDateString(DateTime from, bool abbreviated = false) {
        StringTemplate.Replaces replaces = new StringTemplate.Replaces();
        addDateValues(replaces, from);
        return StringTemplate.fill( formatDateString, replaces );
    }

    public string getDateTimeString(DateTime from, bool abbreviated = false) {
        StringTemplate.Replaces replaces = new StringTemplate.Replaces();
        addDateValues(replaces, from);
        addTimeValues(replaces, from);
        return StringTemplate.fill( formatDateTimeString, replaces );
    }

    private void addDateValues(StringTemplate.Replaces to, DateTime from) {
        // DayOfWeek counts from Sunday as 0, which matches the order of the culture's abbreviated
        // day names; day and month names follow CultureInfo.CurrentCulture.
        to.Add("dayOfWeek",   System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames[ (int)from.DayOfWeek ]);
        to.Add("day",         from.getSuffixedDay());
        to.Add("month",       System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName( from.Month ));
        to.Add("year",        from.Year.ToString());
    }

    private void addTimeValues(StringTemplate.Replaces to, DateTime from) {
        // Hour runs 0–23 and no value is zero-padded, so 09:05:07 gives "9", "5" and "7".
        to.Add("hour",         from.Hour.ToString());
        to.Add("minute",       from.Minute.ToString());
        to.Add("second",       from.Second.ToString());
    }
}
