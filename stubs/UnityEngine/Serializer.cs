// Part of the engine stand-in: as Unity's serializer does for a new component, a field it
// serializes (public or [SerializeField]) that is null gets an empty array, an empty string or a
// new instance of its [Serializable] class.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

	internal static class Serializer {

		internal static void fillDefaults(object target, int depth = 0) {
			if (depth > 7) {
				return;
			}
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && f.GetValue(target) == null) {
						object value = create(f.FieldType, depth);
						if (value != null) {
							f.SetValue(target, value);
						}
					}
				}
			}
		}

		private static object create(Type type, int depth) {
			if (type == typeof(string)) {
				return string.Empty;
			}
			if (type.IsArray) {
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (!type.IsClass || type.IsAbstract || typeof(Object).IsAssignableFrom(type) || !type.IsSerializable || typeof(Delegate).IsAssignableFrom(type)) {
				return null;
			}
			object value = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
			fillDefaults(value, depth + 1);
			return value;
		}
	}
}
