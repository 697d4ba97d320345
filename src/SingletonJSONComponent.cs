/*
 * Subclasses call save and load themselves; both gather the same marked fields by reflection on
 * the runtime type, so each JSON key is a field name and the PlayerPrefs key is T's name.
 */
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A singleton whose [JSONTransferrable] fields are kept as one JSON object in PlayerPrefs, under
/// the class's name.
/// </summary>
public class SingletonJSONComponent<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour {

	private FieldInfo[] transferrableFields() {
		return System.Array.FindAll(
			GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
			f => f.IsDefined(typeof(JSONTransferrable), true));
	}

	protected void save() {
		JObject json = new JObject();
		foreach (FieldInfo field in transferrableFields()) {
			json[field.Name] = JToken.FromObject(field.GetValue(this));
		}
		PlayerPrefs.SetString(typeof(T).Name, json.ToString());
	}

	protected void load() {
		string saved = PlayerPrefs.GetString(typeof(T).Name, null);
		// With nothing stored yet, every field keeps its current value.
		if (saved == null) {
			return;
		}
		JObject json = JObject.Parse(saved);
		foreach (FieldInfo field in transferrableFields()) {
			JToken value;
			// A field absent from the stored object keeps its current value.
			if (json.TryGetValue(field.Name, out value)) {
				field.SetValue(this, value.ToObject(field.FieldType));
			}
		}
	}
}
