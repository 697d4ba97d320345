using System;
using System.Collections.Generic;

/// <summary>
/// Global table of message listeners, by message name.
/// </summary>
public static class Messenger {

	public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	/// <summary>
	/// Removes every listener; MessengerHelper calls it after each scene load.
	/// </summary>
	public static void Cleanup() {
		eventTable.Clear();
	}
}
