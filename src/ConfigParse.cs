using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Turns a parsed config file into info objects. A config file is a JSON object whose keys are
/// the rows' internal ids and whose values are the rows, each an object of column name to value:
/// { "1001": { "id": "gold_small", "value": "5" }, ... }.
/// Each row becomes one T: the fields marked [Config] are filled from their columns, and the
/// internal id goes into the long field called internalId (any casing, with or without an
/// underscore, e.g. Internal_ID).
/// </summary>
public class ConfigParse
{
    public void Parse<T, K>(Hashtable res, string idName, out Dictionary<K, T> dataByID, out Dictionary<long, T> dataByInternalID) where T : new()
    {
        dataByID = new Dictionary<K, T>();
        dataByInternalID = new Dictionary<long, T>();
        if (res == null)
            return;

        RowReader reader = RowReader.Get(typeof(T));
        foreach (DictionaryEntry entry in res)
        {
            Hashtable row = entry.Value as Hashtable;
            long internalId;
            if (row == null || !long.TryParse(entry.Key.ToString(), out internalId))
                continue;

            T info = new T();
            reader.Fill(info, row, internalId);
            dataByInternalID[internalId] = info;

            // Rows without an id column are reachable by internal id only.
            object id = row[idName];
            if (id != null)
                dataByID[(K)ConvertValue(id, typeof(K))] = info;
        }
    }

    /// <summary>
    /// Converts a JSON value (string, long, double, bool, Hashtable, ArrayList) to the field type.
    /// Numbers may arrive as text and text as numbers; an empty or unreadable number gives 0.
    /// </summary>
    public static object ConvertValue(object value, Type type)
    {
        if (value == null)
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type.IsInstanceOfType(value))
            return value;
        if (type == typeof(string))
            return value.ToString();
        if (type == typeof(bool))
        {
            string text = value.ToString();
            double number;
            if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                return number != 0;
            return text.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
        if (type.IsEnum)
        {
            long number;
            if (long.TryParse(value.ToString(), out number))
                return Enum.ToObject(type, number);
            return Enum.Parse(type, value.ToString(), true);
        }
        if (type.IsPrimitive || type == typeof(decimal))
        {
            double number;
            if (!double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                number = 0;
            return Convert.ChangeType(number, type, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            Hashtable table = value as Hashtable;
            Type[] args = type.GetGenericArguments();
            IDictionary dict = (IDictionary)Activator.CreateInstance(type);
            if (table != null)
            {
                foreach (DictionaryEntry e in table)
                    dict[ConvertValue(e.Key, args[0])] = ConvertValue(e.Value, args[1]);
            }
            return dict;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            ArrayList array = value as ArrayList;
            Type arg = type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(type);
            if (array != null)
            {
                for (int i = 0; i < array.Count; i++)
                    list.Add(ConvertValue(array[i], arg));
            }
            return list;
        }
        return null;
    }

    /// <summary>
    /// The [Config] fields of one info class, looked up once per class.
    /// </summary>
    class RowReader
    {
        static Dictionary<Type, RowReader> _readers = new Dictionary<Type, RowReader>();

        FieldInfo _internalId;
        List<KeyValuePair<FieldInfo, ConfigAttribute>> _fields = new List<KeyValuePair<FieldInfo, ConfigAttribute>>();

        public static RowReader Get(Type type)
        {
            RowReader reader;
            if (!_readers.TryGetValue(type, out reader))
            {
                reader = new RowReader(type);
                _readers.Add(type, reader);
            }
            return reader;
        }

        RowReader(Type type)
        {
            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < fields.Length; i++)
            {
                FieldInfo field = fields[i];
                ConfigAttribute attr = (ConfigAttribute)Attribute.GetCustomAttribute(field, typeof(ConfigAttribute));
                if (attr != null)
                    _fields.Add(new KeyValuePair<FieldInfo, ConfigAttribute>(field, attr));
                else if (field.FieldType == typeof(long) && field.Name.Replace("_", string.Empty).Equals("internalid", StringComparison.OrdinalIgnoreCase))
                    _internalId = field;
            }
        }

        public void Fill(object info, Hashtable row, long internalId)
        {
            if (_internalId != null)
                _internalId.SetValue(info, internalId);

            for (int i = 0; i < _fields.Count; i++)
            {
                FieldInfo field = _fields[i].Key;
                ConfigAttribute attr = _fields[i].Value;
                if (!row.ContainsKey(attr.Name))
                    continue;
                object value = row[attr.Name];
                if (attr.CustomParse)
                {
                    ICustomParse custom = (ICustomParse)Activator.CreateInstance(attr.CustomType);
                    custom.Parse(value);
                    field.SetValue(info, custom);
                }
                else
                {
                    field.SetValue(info, ConvertValue(value, field.FieldType));
                }
            }
        }
    }
}
