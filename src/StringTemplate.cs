using System.Collections.Generic;

/// <summary>
/// Fills the {key} marks of a template with their values.
/// </summary>
public static class StringTemplate {

	public class Replaces : Dictionary<string, string> {
	}

	public static string fill(string template, Replaces replaces) {
		foreach (KeyValuePair<string, string> replace in replaces) {
			template = template.Replace("{" + replace.Key + "}", replace.Value);
		}
		return template;
	}
}
