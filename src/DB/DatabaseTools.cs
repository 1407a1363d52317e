using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace DB
{
    /// <summary>
    /// Reads values out of server data (Hashtables and ArrayLists from the JSON reply) into typed
    /// fields. Each UpdateData leaves the field as it was when the key is missing, the value is
    /// null or cannot be read, and returns true only when the field changed.
    /// </summary>
    public class DatabaseTools
    {
        protected DatabaseTools()
        {
        }

        public static bool CheckAndParseOrgData(object orgData, out Hashtable data)
        {
            data = orgData as Hashtable;
            return data != null;
        }

        public static bool CheckAndParseOrgData(object orgData, out ArrayList data)
        {
            data = orgData as ArrayList;
            return data != null;
        }

        public static bool UpdateData(Hashtable data, string key, ref long field)
        {
            return data != null && UpdateData(data[key], ref field);
        }

        public static bool UpdateData(Hashtable data, string key, ref int field)
        {
            return data != null && UpdateData(data[key], ref field);
        }

        public static bool UpdateData(Hashtable data, string key, ref float field)
        {
            return data != null && UpdateData(data[key], ref field);
        }

        public static bool UpdateData(Hashtable data, string key, ref double field)
        {
            return data != null && UpdateData(data[key], ref field);
        }

        public static bool UpdateData(Hashtable data, string key, ref bool field)
        {
            return data != null && UpdateData(data[key], ref field);
        }

        /// <summary>
        /// A list value: taken when the key holds one that is not the list already held.
        /// </summary>
        public static bool UpdateData(Hashtable data, string key, ref ArrayList field)
        {
            if (data == null)
                return false;
            ArrayList value = data[key] as ArrayList;
            if (value == null || value == field)
                return false;
            field = value;
            return true;
        }

        public static bool UpdateData(Hashtable data, string key, ref string field)
        {
            if (data == null || data[key] == null)
                return false;
            string value = data[key].ToString();
            if (value == field)
                return false;
            field = value;
            return true;
        }

        public static bool UpdateData(object value, ref long field)
        {
            long result;
            double number;
            if (value is long)
                result = (long)value;
            else if (value == null || !long.TryParse(value.ToString().Trim(), out result))
            {
                // Not a plain integer: "12.0", 1.5e3 and the like.
                if (!ReadNumber(value, out number))
                    return false;
                result = (long)number;
            }
            if (result == field)
                return false;
            field = result;
            return true;
        }

        public static bool UpdateData(object value, ref int field)
        {
            double number;
            if (!ReadNumber(value, out number))
                return false;
            int result = (int)number;
            if (result == field)
                return false;
            field = result;
            return true;
        }

        public static bool UpdateData(object value, ref float field)
        {
            double number;
            if (!ReadNumber(value, out number))
                return false;
            float result = (float)number;
            if (result == field)
                return false;
            field = result;
            return true;
        }

        public static bool UpdateData(object value, ref double field)
        {
            double number;
            if (!ReadNumber(value, out number) || number == field)
                return false;
            field = number;
            return true;
        }

        /// <summary>
        /// true/false, or a number where anything but 0 is true ("1", 1).
        /// </summary>
        public static bool UpdateData(object value, ref bool field)
        {
            if (value == null)
                return false;
            bool result;
            double number;
            if (value is bool)
                result = (bool)value;
            else if (ReadNumber(value, out number))
                result = number != 0;
            else if (!bool.TryParse(value.ToString(), out result))
                return false;
            if (result == field)
                return false;
            field = result;
            return true;
        }

        /// <summary>
        /// Reads a number written as text (a config column); field is 0 when it cannot be read.
        /// </summary>
        public static bool UpdateData(string value, out long field)
        {
            field = 0;
            return UpdateData((object)value, ref field);
        }

        /// <summary>
        /// A Hashtable of number to number (slot to id and the like) into dict; entries whose key or
        /// value cannot be read are left out. The dictionary takes the table's entries as they are.
        /// </summary>
        public static bool UpdateData(object value, Dictionary<int, long> dict)
        {
            Hashtable data = value as Hashtable;
            if (data == null)
                return false;
            Dictionary<int, long> read = new Dictionary<int, long>();
            foreach (DictionaryEntry entry in data)
            {
                double key;
                double id;
                if (ReadNumber(entry.Key, out key) && ReadNumber(entry.Value, out id))
                    read[(int)key] = (long)id;
            }
            bool changed = read.Count != dict.Count;
            foreach (KeyValuePair<int, long> pair in read)
            {
                long old;
                if (!dict.TryGetValue(pair.Key, out old) || old != pair.Value)
                    changed = true;
            }
            if (!changed)
                return false;
            dict.Clear();
            foreach (KeyValuePair<int, long> pair in read)
                dict.Add(pair.Key, pair.Value);
            return true;
        }

        static bool ReadNumber(object value, out double number)
        {
            number = 0;
            if (value == null)
                return false;
            if (value is long || value is int || value is double || value is float)
            {
                number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return true;
            }
            return double.TryParse(value.ToString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
    }
}
