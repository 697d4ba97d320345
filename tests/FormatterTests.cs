using System;
using System.Linq;
using Xunit;

public class FormatterTests : SceneTest {

	private static NumberFormatter number(string type, int decimals, bool onlyNonzero = false, bool abbreviate = false) {
		NumberFormatter f = new NumberFormatter();
		set(f, "valueType", Enum.Parse(typeof(NumberFormatter).GetNestedType("ValueType", System.Reflection.BindingFlags.NonPublic), type));
		set(f, "decimalAmount", decimals);
		set(f, "showOnlyNonzeroDecimals", onlyNonzero);
		return set(f, "useLongNumberAbbreviations", abbreviate);
	}

	[Fact]
	public void numbersAndCurrenciesGetTheirDecimals() {
		Assert.Equal("1,234.50", number("NUMBER", 2).getString(1234.5f));
		Assert.Equal("¤1,234.50", number("CURRENCY", 2).getString(1234.5f));
		Assert.Equal("12", number("NUMBER", 0).getString(12));
		NumberFormatter onlyNonzero = number("NUMBER", 2, true);
		Assert.Equal("3", onlyNonzero.getString(3.004f));
		Assert.Equal("3.50", onlyNonzero.getString(3.5f));
	}

	[Fact]
	public void largeNumbersAreAbbreviatedOnlyWhenAsked() {
		Assert.Equal("25,000", number("NUMBER", 0).getString(25000));
		NumberFormatter abbreviated = number("NUMBER", 0, false, true);
		Assert.Equal("5,000", abbreviated.getString(5000));
		Assert.Equal("25K", abbreviated.getString(25000));
		Assert.Equal("250K", abbreviated.getString(250000));
		Assert.Equal("2.5M", abbreviated.getString(2500000));
		Assert.Equal("1.5B", abbreviated.getString(1500000000f));
	}

	[Fact]
	public void timespansPickTheirRange() {
		TimespanFormatter f = new TimespanFormatter();
		Assert.Equal("30 sec", f.getStringFromSecs(30));
		Assert.Equal("60 sec", f.getStringFromSecs(60));
		Assert.Equal("2 min 30 sec", f.getStringFromSecs(150));
		Assert.Equal("3 min", f.getStringFromSecs(180));
		Assert.Equal("20 min 5 sec", f.getStringFromSecs(1205));
		Assert.Equal("1h 0min", f.getStringFromSecs(3600));
		Assert.Equal("1days 0h", f.getStringFromSecs(86400));
		Assert.Equal("1days 1h", f.getStringFromTicks(TimeTools.DAY + TimeTools.HOUR + TimeTools.MINUTE));
	}

	[Fact]
	public void timespansWithoutUnitShowEveryPart() {
		TimespanFormatter f = new TimespanFormatter();
		Assert.Equal("5:3", f.getStringFromSecs(303, false));
		Assert.Equal("1:0:0", f.getStringFromSecs(3600, false));
		Assert.Equal("1:0:0:0", f.getStringFromSecs(86400, false));
	}

	[Fact]
	public void datesAndTimesFillTheirTemplates() {
		DateTimeFormatter f = new DateTimeFormatter();
		set(f, "formatTimeString", "{hour}:{minute}:{second}");
		set(f, "formatDateString", "{dayOfWeek} {day} {month} {year}");
		set(f, "formatDateTimeString", "{day} {month} {hour}:{minute}");
		DateTime at = new DateTime(2026, 3, 2, 9, 5, 7);
		Assert.Equal("9:5:7", f.getTimeString(at));
		Assert.Equal("Mon 2nd Mar 2026", f.getDateString(at));
		Assert.Equal("2nd Mar 9:5", f.getDateTimeString(at));
		Assert.Equal("1st 3rd 4th 11th 12th 13th 21st 22nd", string.Join(" ",
			new[] { 1, 3, 4, 11, 12, 13, 21, 22 }.Select(d => new DateTime(2026, 1, d).getSuffixedDay())));
	}
}
