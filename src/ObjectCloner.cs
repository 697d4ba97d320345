using UnityEngine;
using System.Reflection;

public class ObjectCloner {

    /// <summary>
    /// Referenced object must be marked with [Serializable]
    /// </summary>
    public static T cloneSerializableObject<T>(T obj) {
        // Deep copy by a binary serialization round trip. Every object reachable from obj must be
        // serializable or Serialize throws.
        System.IO.MemoryStream memStream = new System.IO.MemoryStream();
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        formatter.Serialize(memStream, obj);
        memStream.Position = 0;

        return (T)formatter.Deserialize(memStream);
    }
    
     /// <summary>
    /// Copies the public and private instance fields declared on T.
    /// </summary>
    public static T cloneWithReflection<T>(T obj)
    {
        // T needs a public parameterless constructor. Field values are copied as they are, so
        // referenced objects end up shared. Private fields of base classes are not returned by
        // GetFields.
        T newOne = System.Activator.CreateInstance<T>();
        FieldInfo[] fields = newOne.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);

        foreach (FieldInfo fi in fields)
        {
            object val = fi.GetValue(obj);
            fi.SetValue(newOne, val);
        }

        return newOne;
    }
}
