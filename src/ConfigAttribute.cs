using System;

/// <summary>
/// Marks an info-class field that ConfigParse fills from a config row. Name is the column in the
/// row; with CustomParse set, the column is handed to a new CustomType (an ICustomParse) instead
/// of being converted to the field's type.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class ConfigAttribute : Attribute
{
    public string Name;
    public bool CustomParse;
    public Type CustomType;
}
