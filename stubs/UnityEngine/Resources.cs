// Stand-in for Unity's Resources and TextAsset. Text assets are files under the game's Resources/
// folder; any other asset gives a blank placeholder: a GameObject carrying the component that the
// path's last part names (or, for a prefab whose script has another name, the components that a file
// <path>.prefab under Resources/ names, one per line, by name or full name, "child: Component" or
// "child/grandchild: Component" for one on a child), with its serialized component and GameObject
// fields filled by blank objects. A line "field = N" of that file gives an array or list field N
// blank elements (an array's entries of a serializable class each under a child field0, field1,
// ...); "field = Name Name2" gives the blank object of a GameObject field those
// components ("child:Name" on its child of that name), and a component field (of an abstract
// class, say) a blank of its subclass Name; "field = Parent/Name" hangs that blank (of a component
// or GameObject field) under the component's child Parent (for code that reads the field's parent;
// a GameObject field named Parent is that child),
// and "field = Parent/child" gives a component field the component of its type that a
// "Parent/child: Component" line put on that child (two fields of one object).
// "Class.field = ..." sets only that class's field, where nested components share a field name, and
// "child.field = ..." only the field of the component on that child (two components of one class).
// An array field's "field = Name Name2" gives it the blanks of those names (the children so named);
// "Class.field = value" or "child.field = value" sets a number, flag or enum field (child: the name
// of the component's object, which goes first).
// "field = ." gives a component field the component of its type on its owner's own object (a
// script's Animator beside it).
// A line "clip Name = Function N" gives the placeholder's Animation a clip Name with an event that
// calls Function with N (with no Animation, its Animator's state Name); "click child = Method" makes
// a tap on the child call Method on its scripts (or, when they have none, on the nearest parent's
// that has it; on an input or a slider, a change of its value calls it, as its onChange would);
// "active child = false" leaves the child (a row template, say) inactive, as the prefab keeps it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(m_Bytes); }
		}
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { "", ".txt", ".json", ".bytes", ".xml", ".csv" };

		public static string Root
		{
			get { return Path.Combine(Application.dataPath, "Resources"); }
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type)
		{
			// Unity finds nothing at no path.
			if (string.IsNullOrEmpty(path))
				return null;
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				foreach (string ext in textExtensions)
				{
					string file = Path.Combine(Root, path + ext);
					if (File.Exists(file))
						return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(path) };
				}
				if (type == typeof(TextAsset))
					return null;
			}
			return Placeholder(path, type);
		}

		/// <summary>Frees the loaded assets nothing refers to; the stand-in holds none, so it is done at once.</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true };
		}

		/// <summary>A blank asset for the path, as described at the top of this file.</summary>
		public static Object Placeholder(string path, Type type)
		{
			string last = path.Substring(path.LastIndexOf('/') + 1);
			if (type != typeof(Object) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
			{
				Object blank = (Object)Activator.CreateInstance(type, true);
				blank.name = last;
				return blank;
			}
			GameObject go = NewAsset(last, null);
			string prefab = Path.Combine(Root, path + ".prefab");
			string[] lines = File.Exists(prefab) ? File.ReadAllLines(prefab) : new string[0];
			string[] names = Array.FindAll(lines, l => l.Trim().Length > 0 && l.IndexOf('=') < 0);
			fieldLines = Array.FindAll(lines, l => l.IndexOf('=') >= 0);
			foreach (string line in names.Length == 0 ? new[] { last } : names)
			{
				// "child: Component" puts the component on the prefab's child of that name.
				int colon = line.IndexOf(':');
				GameObject owner = colon < 0 ? go : Child(go, line.Substring(0, colon).Trim());
				Type named = FindType(line.Substring(colon + 1).Trim());
				if (named != null && typeof(Component).IsAssignableFrom(named))
					Fill(owner.AttachComponent(named, false), owner);
			}
			if (typeof(Component).IsAssignableFrom(type) && go.GetComponent(type) == null)
				Fill(go.AttachComponent(type, false), go);
			foreach (string line in fieldLines)
			{
				// "clip Name = Function N", "click child = Method" and "active child = false" lines; the
				// others name fields.
				int eq = line.IndexOf('=');
				string[] key = line.Substring(0, eq).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				string value = line.Substring(eq + 1).Trim();
				if (key.Length == 2 && key[0] == "clip")
					AddClipEvent(go.GetComponent<Animation>(), go.GetComponent<Animator>(), key[1], value);
				else if (key.Length == 2 && key[0] == "click")
					((ClickMessage)Child(go, key[1]).AttachComponent(typeof(ClickMessage), false)).method = value;
				else if (key.Length == 2 && key[0] == "active")
					Child(go, key[1]).SetActive(value == "true");
			}
			fieldLines = new string[0];
			if (typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return go;
		}

		/// <summary>Adds the event to the clip of that name of the Animation, or, with none, of the Animator's state.</summary>
		static void AddClipEvent(Animation animation, Animator animator, string name, string value)
		{
			string[] call = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			System.Collections.Generic.Dictionary<string, AnimationClip> clips = animation != null ? animation.clips : animator != null ? animator.clips : null;
			if (clips == null || call.Length != 2)
				return;
			AnimationClip asset;
			if (!clips.TryGetValue(name, out asset))
				clips[name] = asset = new AnimationClip { name = name };
			asset.AddEvent(new AnimationEvent { functionName = call[0], intParameter = int.Parse(call[1]) });
		}

		/// <summary>An asset's object: not in the scene, so it gets no messages until it is instantiated.</summary>
		static GameObject NewAsset(string name, GameObject parent)
		{
			GameObject go = new GameObject(name, true, false);
			GameObject.all.Remove(go);
			if (parent != null)
				go.transform.SetParent(parent.transform, false);
			return go;
		}

		/// <summary>The asset's child at that path ("a/b"), made (with its missing parents) when it has none yet.</summary>
		static GameObject Child(GameObject go, string name)
		{
			Transform child = go.transform.Find(name);
			if (child != null)
				return child.gameObject;
			int slash = name.LastIndexOf('/');
			return slash < 0 ? NewAsset(name, go) : NewAsset(name.Substring(slash + 1), Child(go, name.Substring(0, slash)));
		}

		/// <summary>Gives each serialized field that is still null a blank value of its type.</summary>
		static void Fill(object target, GameObject owner)
		{
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Object.IsSerialized(f))
						continue;
					if (f.FieldType.IsPrimitive || f.FieldType.IsEnum)
					{
						string setting = FieldValue(owner.name + "." + f.Name) ?? FieldValue(t.Name + "." + f.Name);
						if (setting != null)
							f.SetValue(target, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, setting) : Convert.ChangeType(setting, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
						continue;
					}
					object value = f.GetValue(target);
					if (value == null)
						f.SetValue(target, Blank(f.FieldType, f.Name, owner, t.Name + "." + f.Name));
					// A serializable class made by its owner's initialiser still gets its own fields filled.
					else if (f.FieldType.IsClass && f.FieldType.IsSerializable && f.FieldType != typeof(string) && !(value is Object) && !(value is Array) && !(value is System.Collections.IEnumerable))
						Fill(value, owner);
					// A list its owner's initialiser made empty gets the elements the prefab gives it.
					if (value is System.Collections.IList && !(value is Array) && ((System.Collections.IList)value).Count == 0 && FieldValue(f.Name) != null)
						f.SetValue(target, Blank(f.FieldType, f.Name, owner));
				}
			}
		}

		/// <summary>The "field = value" lines of the prefab file being placed.</summary>
		static string[] fieldLines = new string[0];

		static string FieldValue(string field)
		{
			foreach (string line in fieldLines)
			{
				int eq = line.IndexOf('=');
				if (line.Substring(0, eq).Trim() == field)
					return line.Substring(eq + 1).Trim();
			}
			return null;
		}

		static object Blank(Type type, string name, GameObject owner, string qualified = null)
		{
			string setting = (qualified == null ? null : FieldValue(owner.name + "." + name) ?? FieldValue(qualified)) ?? FieldValue(name);
			int slash = setting != null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) ? setting.IndexOf('/') : -1;
			if (slash >= 0)
			{
				owner = Child(owner, setting.Substring(0, slash));
				setting = setting.Substring(slash + 1);
			}
			if (type == typeof(GameObject))
			{
				// A child of the field's name that an earlier field's "Parent/Name" made is the field's object.
				Transform made = owner.transform.Find(name);
				GameObject blank = made != null ? made.gameObject : NewAsset(name, owner);
				foreach (string component in (setting ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					// "child:Component" puts the component on the blank's child of that name.
					int colon = component.IndexOf(':');
					GameObject holder = colon < 0 ? blank : Child(blank, component.Substring(0, colon));
					Type named = FindType(component.Substring(colon + 1));
					if (named != null && typeof(Component).IsAssignableFrom(named))
						Fill(holder.AttachComponent(named, false), holder);
				}
				return blank;
			}
			int length;
			if (type.IsArray && setting != null)
			{
				string[] names = int.TryParse(setting, out length) ? null : setting.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				Type element = type.GetElementType();
				Array array = Array.CreateInstance(element, names != null ? names.Length : length);
				// An entry of a serializable class (a row's labels, say) holds its objects under a child of its own.
				bool entries = element.IsClass && element != typeof(string) && !typeof(Object).IsAssignableFrom(element);
				for (int i = 0; i < array.Length; i++)
					array.SetValue(Blank(element, names != null ? names[i] : name + i, entries ? Child(owner, name + i) : owner), i);
				return array;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				// "field = ." is the component of its type on the owner's own object.
				if (setting == ".")
					return owner.GetComponent(type) ?? owner.AttachComponent(type, false);
				Type named = setting != null ? FindType(setting) : null;
				if (named != null && type.IsAssignableFrom(named))
					type = named;
				// A child of the field's name that a "child: Component" line made is the field's object, as
				// is the child that "field = Parent/child" names (two fields on one object).
				Transform made = owner.transform.Find(name) ?? (setting != null && named == null ? owner.transform.Find(setting) : null);
				if (made != null && made.GetComponent(type) != null)
					return made.GetComponent(type);
				if (type.IsAbstract)
					return null;
				Component c = NewAsset(name, owner).AttachComponent(type, false);
				Fill(c, c.gameObject);
				return c;
			}
			if (type.IsArray)
				return Array.CreateInstance(type.GetElementType(), 0);
			if (type == typeof(string))
				return "";
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
			{
				System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
				for (int i = 0; setting != null && int.TryParse(setting, out length) && i < length; i++)
					list.Add(Blank(type.GetGenericArguments()[0], name + i, owner));
				return list;
			}
			if (type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object value = Activator.CreateInstance(type);
				Fill(value, owner);
				return value;
			}
			return null;
		}

		/// <summary>The game's component classes by name, for the assemblies counted in indexedAssemblies.</summary>
		static readonly System.Collections.Generic.Dictionary<string, Type> types = new System.Collections.Generic.Dictionary<string, Type>();
		static int indexedAssemblies = -1;

		/// <summary>Loads the game's scripts, Assembly-CSharp, as the player does at start.</summary>
		static void LoadGameAssembly()
		{
			try
			{
				Assembly.Load("Assembly-CSharp");
			}
			catch (System.IO.FileNotFoundException)
			{
			}
		}

		/// <summary>The component class of that name, in whichever namespace of the game it stands.</summary>
		static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found))
				return found;
			LoadGameAssembly();
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			if (assemblies.Length != indexedAssemblies)
			{
				IndexTypes(assemblies);
				types.TryGetValue(name, out found);
			}
			return found;
		}

		/// <summary>
		/// Files every component class of the loaded assemblies by name, the first of a name kept; the
		/// engine's own (BoxCollider, ...) come after the game's.
		/// </summary>
		static void IndexTypes(Assembly[] assemblies)
		{
			indexedAssemblies = assemblies.Length;
			types.Clear();
			Assembly engine = typeof(Object).Assembly;
			foreach (Assembly a in Array.FindAll(assemblies, x => x != engine).Concat(new[] { engine }))
			{
				if (a.GlobalAssemblyCache)
					continue;
				Type[] all;
				try
				{
					all = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					all = Array.FindAll(e.Types, t => t != null);
				}
				foreach (Type t in all)
				{
					if (t.IsNested || t.IsAbstract || !typeof(Component).IsAssignableFrom(t))
						continue;
					if (!types.ContainsKey(t.Name))
						types.Add(t.Name, t);
					// A prefab file may name a class by its full name, where two share a name.
					if (t.Namespace != null)
						types[t.FullName] = t;
				}
			}
		}
	}
}
