/*
 * Defines the attribute that marks a field as a developer setting. It carries an optional
 * description, a category and the name of a change callback, all stored as plain strings for
 * DevSettingsManager to read.
 */
using System;

/// <summary>
/// A settings attribute.
/// By applying this attribute to a field, DevSettingsManager registers it as a setting
/// whose value can be modified and stored.
/// 
/// The member must be static.
/// 
/// Only fields can have DevSettings attributes, not properties.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class DevSetting : System.Attribute
{
    public string description;
    public string category;         // You can use different categories for the same class to split things up a bit
    public string onChangedFuncName;        // On changed callback - static void FieldNameOnChangedCB(string) { }

    /// <summary>
    /// Every argument defaults to null, so the attribute can be applied bare, as [DevSetting].
    /// </summary>
    public DevSetting(string desc = null, string cat = null, string changedFn = null) {
        description = desc;
        category = cat;
        onChangedFuncName = changedFn;
    }
}
