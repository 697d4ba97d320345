using System;

/// <summary>
/// Lengths of time in ticks.
/// </summary>
public static class TimeTools {

	public const long SECOND = TimeSpan.TicksPerSecond;
	public const long MINUTE = TimeSpan.TicksPerMinute;
	public const long HOUR = TimeSpan.TicksPerHour;
	public const long DAY = TimeSpan.TicksPerDay;
}
