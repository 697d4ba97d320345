using System;

/// <summary>
/// Marks a class or field whose values are carried over in JSON.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
public class JSONTransferrable : Attribute {
}
