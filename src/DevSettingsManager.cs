/*
 * Finds every field marked DevSetting in the executing assembly by reflection, wraps each one in a
 * typed Entry, and groups the entries by category and then by field name. Entries hold values as
 * text for a JSON file and copy them into their static fields. When a val setter accepts a new
 * value, the entry pushes it into the field, fires the named callback, then rewrites the whole
 * file. The singleton builds its table on first access. PopulateValues must run afterwards to load
 * saved values and put them into the static fields.
 */
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System;
using System.Globalization;

public class DevSettingsManager {

    /// <summary>
    /// A relative path, resolved against the process working directory by StreamWriter and
    /// StreamReader. It is used whenever a null path is passed.
    /// </summary>
    private const string defaultDataPath = "Assets/__RawArtData/TextAsset/DevSettings.json";

    /// <summary>
    /// Maps category name to field name to entry. The category defaults to the declaring type's
    /// short name, so two types with the same name share a category.
    /// </summary>
    public Dictionary<string, Dictionary<string, Entry>> entryTable;
    private static DevSettingsManager inst = null;
    private bool loading = false;

    /// <summary>
    /// The first read constructs the manager, and the constructor scans the whole assembly.
    /// </summary>
    public static DevSettingsManager Instance
    {
        get
        {
            if (inst == null)
            {
                inst = new DevSettingsManager();
            }
            return inst;
        }

        private set
        {
            inst = value;
        }

    }

    #region API

    /// <summary>
    /// Loads the file unless told not to, then pushes every entry's value into its static field.
    /// The full push is needed because loading only pushes values that differ from the entry's
    /// current value. Entries start at their type's default (false, 0, 0, null), not at the field
    /// initializer. So a setting absent from the file sets its field to that default; for example,
    /// testIntVal becomes 0.
    /// </summary>
    public void PopulateValues(bool readFromDefaultFile = true)
    {
        if (readFromDefaultFile)
        {
            ReadFromFile();
        }

        foreach (KeyValuePair<string, Dictionary<string, Entry>> p in entryTable)
        {
            foreach (KeyValuePair<string, Entry> e in p.Value)
            {
                e.Value.PokeStaticValue();
            }
        }
    }

    /// <summary>
    /// Discards all entries and any loaded values, then rescans the assembly. Entries come back at
    /// their defaults and no file is read.
    /// </summary>
    public void Reset()
    {
        BuildEntryTable();
    }

    /// <summary>
    /// Saves every value as a string under its category and name, giving the shape {category:
    /// {name: value}}. The file is overwritten whole each time.
    /// </summary>
    public void WriteToFile(string path = null)
    {
        if (path == null)
        {
            path = defaultDataPath;
        }

        Dictionary<string, Dictionary<string, string>> dict = new Dictionary<string, Dictionary<string, string>>();
        foreach (KeyValuePair<string, Dictionary<string, Entry>> p in entryTable)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            dict[p.Key] = d;
            foreach (KeyValuePair<string, Entry> e in p.Value)
            {
                d[e.Key] = e.Value.WriteToString();
            }
        }

        string storeString = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(dict);

        using (StreamWriter sw = new StreamWriter(path))
        {
            sw.Write(storeString);
        }
    }

    /// <summary>
    /// Applies each value through SetFromString, which sets val. Each value that differs therefore
    /// fires its callback through AlertChanged; the file is not rewritten while loading. Categories and names
    /// not in the table are ignored, and a missing file leaves everything unchanged. A value that
    /// fails to parse throws, and the keys after it are not applied.
    /// </summary>
    public void ReadFromFile(string path = null)
    {
        if (path == null)
        {
            path = defaultDataPath;
        }

        if (!File.Exists(path))
        {
            return;
        }

        string line = null;
        using (StreamReader sr = new StreamReader(path))
        {
            line = sr.ReadToEnd();
        }

        Dictionary<string, Dictionary<string, string>> readDict =
            Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<Dictionary<string, Dictionary<string, string>>>(line);

        loading = true;
        try
        {
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in readDict)
            {
                if (entryTable.ContainsKey(pair.Key))
                {
                    Dictionary<string, Entry> d2 = entryTable[pair.Key];
                    foreach (KeyValuePair<string, string> p2 in pair.Value)
                    {
                        if (d2.ContainsKey(p2.Key))
                        {
                            Entry e = d2[p2.Key];
                            e.SetFromString(p2.Value);
                        }
                    }
                }
            }
        }
        finally
        {
            loading = false;
        }
    }

    #endregion

    #region Static Content

    /// <summary>
    /// Private, so the only instance is the one Instance creates. The table is complete when
    /// construction ends.
    /// </summary>
    private DevSettingsManager()
    {
        Reset();
    }

    private Dictionary<string, Entry> FindOrCreateCategory(string cat)
    {
        if (entryTable.ContainsKey(cat))
        {
            return entryTable[cat];
        }
        Dictionary<string, Entry> newEntries = new Dictionary<string, Entry>();
        entryTable[cat] = newEntries;
        return newEntries;
    }


    /// <summary>
    /// Scans every type, instance fields included, so a DevSetting on a non-static field is
    /// reported and skipped. Only bool, int, float, string and enum fields get an entry; any other
    /// type logs an error. An empty description or category is filled with the field or type name
    /// and written back onto the attribute object.
    /// </summary>
    private void BuildEntryTable()
    {
        entryTable = new Dictionary<string, Dictionary<string, Entry>>();
        Assembly asm = Assembly.GetExecutingAssembly();
        Type[] types = asm.GetTypes();
        
        foreach (Type t in types)
        {
            FieldInfo[] fields = t.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

            foreach (FieldInfo fi in fields)
            {
                object[] atts = fi.GetCustomAttributes(typeof(DevSetting), true);

                if (atts.Length > 0)
                {
                    foreach (object o in atts)
                    {
                        DevSetting s = o as DevSetting;
                        if (fi.IsStatic == false)
                        {
                            UnityEngine.Debug.LogError("DevSettings only apply to static members");
                            continue;
                        }

                        Entry newEntry = null;

                        if (fi.FieldType == typeof(bool))
                        {
                            newEntry = new Entry_Toggle();
                        }
                        else if (fi.FieldType == typeof(int))
                        {
                            newEntry = new Entry_Int();
                        }
                        else if (fi.FieldType == typeof(float))
                        {
                            newEntry = new Entry_Float();
                        }
                        else if (fi.FieldType == typeof(string))
                        {
                            newEntry = new Entry_String();
                        }
                        else if (fi.FieldType.IsEnum)
                        {
                            newEntry = new Entry_Enum(fi.FieldType);
                        }
                        else
                        {
                            UnityEngine.Debug.LogError("DevSetting attribute on invalid type. Field= " + fi.Name);
                            continue;
                        }

                        if (string.IsNullOrEmpty(s.description))
                        {
                            s.description = fi.Name;                       // No description set, use the field name
                        }
                        if (string.IsNullOrEmpty(s.category))
                        {
                            s.category = t.Name;                        // No type set, use the type name
                        }

                        newEntry.description = s.description;
                        newEntry.name = fi.Name;
                        newEntry.field = fi;

                        // Looks the callback up as a static method on the field's own type.
                        // Binding it to ChangedHandler requires a void method taking one string,
                        // like settingsChangedCB. If the name is not found, an error is logged and
                        // the entry is kept without a callback.
                        if (!string.IsNullOrEmpty(s.onChangedFuncName))
                        {
                            MethodInfo m = t.GetMethod(s.onChangedFuncName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                            if (m == null)
                            {
                                UnityEngine.Debug.LogError("On changed callback not found");
                            }
                            else
                            {
                                newEntry.onChanged += (Entry.ChangedHandler)Delegate.CreateDelegate(typeof(Entry.ChangedHandler), m);
                            }
                        }

                        Dictionary<string, Entry> catDict = FindOrCreateCategory(s.category);
                        // A second field with the same name in the same category replaces the
                        // earlier entry.
                        catDict[newEntry.name] = newEntry;
                    }
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Base of the typed entries. Each subclass writes to its static field through the FieldInfo
    /// with a null target, which works because non-static fields were rejected when the table was
    /// built.
    /// </summary>
    public abstract class Entry
	{
		public string description;
		public string name;
        public string category;
		public FieldInfo field;

		// Call when modified
		public delegate void ChangedHandler(string name);
		public event ChangedHandler onChanged;

		/// <summary>
		/// Runs after a val setter accepts a new value. It pushes the value into the field before
		/// calling onChanged, so the callback sees the new static value, and then rewrites the
		/// whole default file unless a file is being loaded.
		/// </summary>
		public void AlertChanged()
		{
			PokeStaticValue();
			if (onChanged != null)
            {
                onChanged(name);
            }

			if (!DevSettingsManager.Instance.loading)
			{
				DevSettingsManager.Instance.WriteToFile();
			}
		}

		public abstract void SetFromString(string s);
        public abstract string WriteToString();
		public abstract void PokeStaticValue();	 // Put the value into the static for field of this entry
	}

	public class Entry_Toggle : Entry
	{
		public bool _val = false;
		/// <summary>
		/// Assigning the current value returns early, so no push, callback or file write happens;
		/// the other entry types follow the same rule.
		/// </summary>
		public bool val { get { return _val; } set 
            {
                if (_val == value)
                {
                    return;
                }
                _val = value;
                AlertChanged(); 
            } 
        }

        public override void PokeStaticValue()
        {
            field.SetValue(null, val);
        }

        /// <summary>
        /// Reads the first non-space character, uppercased: T, Y or 1 mean true and anything else
        /// means false. For example, " yes" gives true and "0" gives false. An empty or all-space
        /// string has no first character and throws.
        /// </summary>
        public override void SetFromString(string s)
        {
            char f = s.Trim().ToUpper()[0];
            if (f == 'T' || f == 'Y' || f == '1')
            {
                this.val = true;
            }
            else
            {
                this.val = false;
            }
        }

        public override string WriteToString()
        {
            return val ? "TRUE" : "FALSE";
        }
	}

	public class Entry_Int : Entry
	{
		public int _val = 0;
		public int val { get { return _val; } set 
            {
                if (_val == value)
                {
                    return;
                }
                _val = value;
                AlertChanged(); 
            } }
		
		public override void PokeStaticValue()
        {
            field.SetValue(null, val);
        }

        /// <summary>
        /// Int32.Parse throws on text that is not a whole number, such as "3.5".
        /// </summary>
        public override void SetFromString(string s)
        {
            val = Int32.Parse(s);
        }

        public override string WriteToString()
        {
            return val.ToString();
        }
	}

	public class Entry_Float : Entry
	{
		public float _val = 0;
		public float val { get { return _val; } set 
            {
                if (_val == value)
                {
                    return;
                }
                _val = value;
                AlertChanged(); 
            } }

		public override void PokeStaticValue()
		{
            field.SetValue(null, val);
        }

        public override void SetFromString(string s)
        {
            // Text in the invariant number format reads the same under any culture; other text,
            // such as ToString below writes under a decimal-comma culture, follows the current one.
            float parsed;
            if (!Single.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
            {
                parsed = Single.Parse(s);
            }
            val = parsed;
        }

        public override string WriteToString()
        {
            return val.ToString();
        }
    }

	public class Entry_String : Entry
	{
		public string _val = null;
		public string val { get { return _val; } set 
            {
                if (_val == value)
                {
                    return;
                }
                _val = value;
                AlertChanged(); 
            } }

        public override void PokeStaticValue()
        {
            field.SetValue(null, val);
        }

        public override void SetFromString(string s)
        {
            val = s;
        }

        public override string WriteToString()
        {
            return _val;
        }
	}

	/// <summary>
	/// Stores the chosen member name, its position in Enum.GetNames and its integer value. Only the
	/// integer is pushed into the field.
	/// </summary>
	public class Entry_Enum : Entry
	{
		public string _val = null;
		public int _valAsInt = 0;
		public int _index = 0;
		public Type enumtype;

		public Entry_Enum(Type t)
		{
			enumtype = t;
		}
		
		public int GetAsInt()
		{
			return _valAsInt;
		}

		public int GetIndex()
		{
			return _index;
		}

        public override void PokeStaticValue()
        {
            field.SetValue(null, _valAsInt);
        }

        /// <summary>
        /// The index is a position in Enum.GetNames. For TestEnumGameType, index 2 gives
        /// "EXCITING", whose integer is 2. An out-of-range index logs an error and changes nothing.
        /// </summary>
        public void SetFromIndex(int index)
		{
			if (index < 0 || index >= Enum.GetNames(enumtype).Length)
			{
				UnityEngine.Debug.LogError("Invalid index for enum");
				return;
			}
			val = Enum.GetNames(enumtype)[index];
		}

		public string val { get { return _val; } set 
            {
                if (_val == value)
                {
                    return;
                }
                // The index and the integer are recomputed from the name on every change.
                // Enum.Parse throws on a name that is not a member.
                int parsedInt = (int)Enum.Parse(enumtype, value);
                _val = value;
                _index = Array.FindIndex<string>(Enum.GetNames(enumtype), delegate(string item) { return item == _val; });
                _valAsInt = parsedInt;
                AlertChanged(); 
            } }

        public override void SetFromString(string s)
        {
            val = s;
        }

        public override string WriteToString()
        {
            return _val;
        }
	}

    #region test stuff
    /// <summary>
    /// The sample settings below register under the category DevSettingsManager, the name of their
    /// declaring type.
    /// </summary>
    public enum TestEnumGameType
    {
        FUN,
        WOW,
        EXCITING,
        FANTASTIC
    }

    [DevSetting("Test boolean toggle", null, "settingsChangedCB")]
    public static bool testBooleanToggle;

    /// <summary>
    /// No description is given, so the field name testIntVal is used.
    /// </summary>
    [DevSetting(null, null, "settingsChangedCB")]
    public static int testIntVal = 10;

    [DevSetting("Test my magic float", null, null)]
    public static float testFloat = 3.14f;

    /// <summary>
    /// A bare attribute, so the description, category and callback all take their defaults.
    /// </summary>
    [DevSetting]
    public static string testString = "Hello! I must be going";

    [DevSetting("Test Enum", null, "settingsChangedCB")]
    public static TestEnumGameType testEnum = TestEnumGameType.FUN;

    /// <summary>
    /// Matches ChangedHandler and receives the entry name; its body is empty.
    /// </summary>
    static void settingsChangedCB(string which)
    {
    }

    #endregion
}
