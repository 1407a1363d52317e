using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts textures loaded by path onto widgets, and keeps the names of the open UI screens by type.
/// </summary>
public class BuilderFactory
{
	public enum UIType
	{
		popup
	}

	private static BuilderFactory _instance;

	public static BuilderFactory Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BuilderFactory();
			}
			return _instance;
		}
	}

	private readonly Dictionary<UIType, List<string>> _openUI = new Dictionary<UIType, List<string>>();

	public void Register(string name, UIType type)
	{
		List<string> names;
		if (!_openUI.TryGetValue(type, out names))
		{
			names = new List<string>();
			_openUI.Add(type, names);
		}
		names.Add(name);
	}

	public void Unregister(string name, UIType type)
	{
		List<string> names;
		if (_openUI.TryGetValue(type, out names))
		{
			names.Remove(name);
		}
	}

	/// <summary>The path each widget was last built from, until it is released.</summary>
	private readonly Dictionary<UIWidget, string> _built = new Dictionary<UIWidget, string>();
	private Texture _missingTexture;

	/// <summary>The texture shown where an image could not be loaded.</summary>
	public Texture MissingTexture
	{
		get
		{
			if (_missingTexture == null)
			{
				_missingTexture = new Texture2D();
				_missingTexture.name = "MissingTexture";
			}
			return _missingTexture;
		}
	}

	/// <summary>
	/// Loads the texture at path and puts it on the widget, then calls callback with whether it
	/// loaded and the texture. clearFirst takes the old texture off while the new one loads;
	/// pixelPerfect makes the widget pixel-perfect once it shows the texture; a path that does not
	/// load is replaced by defaultPath when one is given. A widget released or built again before
	/// the load ends keeps what it shows now.
	/// </summary>
	public void HandyBuild(UITexture texture, string path, Action<bool, object> callback = null, bool clearFirst = true, bool pixelPerfect = false, string defaultPath = "")
	{
		HandyBuild((UIWidget)texture, path, callback, clearFirst, pixelPerfect, defaultPath);
	}

	/// <summary>
	/// As above, for callers whose callback also takes the path that was asked for (third
	/// argument). A null callback builds like the other overloads.
	/// </summary>
	public void HandyBuild(UITexture texture, string path, Action<bool, object, object> callback, bool clearFirst)
	{
		Action<bool, object> done = null;
		if (callback != null)
		{
			done = (bool ret, object obj) => callback(ret, obj, path);
		}
		HandyBuild((UIWidget)texture, path, done, clearFirst);
	}

	/// <summary>As for a UITexture; a widget that shows no texture only gets the callback.</summary>
	public void HandyBuild(UIWidget widget, string path, Action<bool, object> callback = null, bool clearFirst = true, bool pixelPerfect = false, string defaultPath = "")
	{
		UITexture texture = widget as UITexture;
		if (clearFirst && texture != null)
		{
			texture.mainTexture = null;
		}
		_built[widget] = path;
		AssetManager.Instance.LoadAsync(path, (UnityEngine.Object obj, bool ret) =>
		{
			string current;
			if (widget == null || !_built.TryGetValue(widget, out current) || current != path)
			{
				return;
			}
			Texture loaded = obj as Texture;
			if (ret && loaded != null)
			{
				Show(widget, loaded, pixelPerfect);
				if (callback != null)
				{
					callback(true, loaded);
				}
			}
			else if (!string.IsNullOrEmpty(defaultPath))
			{
				HandyBuild(widget, defaultPath, callback, clearFirst, pixelPerfect);
			}
			else if (callback != null)
			{
				callback(false, null);
			}
		}, typeof(Texture));
	}

	/// <summary>
	/// Like HandyBuild, but loads the texture at once, before returning. When it does not load, the
	/// widget shows defaultPath's texture if one is given, else MissingTexture if showMissing.
	/// </summary>
	public void Build(UIWidget widget, string path, Action<bool, object> callback = null, bool clearFirst = true, bool pixelPerfect = false, bool showMissing = true, string defaultPath = "")
	{
		UITexture texture = widget as UITexture;
		if (clearFirst && texture != null)
		{
			texture.mainTexture = null;
		}
		_built[widget] = path;
		Texture loaded = AssetManager.Instance.HandyLoad(path, typeof(Texture)) as Texture;
		if (loaded == null && !string.IsNullOrEmpty(defaultPath))
		{
			Build(widget, defaultPath, callback, clearFirst, pixelPerfect, showMissing);
			return;
		}
		if (loaded != null)
		{
			Show(widget, loaded, pixelPerfect);
		}
		else if (showMissing)
		{
			Show(widget, MissingTexture, false);
		}
		if (callback != null)
		{
			callback(loaded != null, loaded);
		}
	}

	/// <summary>
	/// Takes the built texture off the widget. Its asset is unloaded once no other widget shows it.
	/// </summary>
	public void Release(UIWidget widget)
	{
		string path;
		if (widget == null || !_built.TryGetValue(widget, out path))
		{
			return;
		}
		_built.Remove(widget);
		UITexture texture = widget as UITexture;
		if (texture != null)
		{
			texture.mainTexture = null;
		}
		if (!_built.ContainsValue(path))
		{
			AssetManager.Instance.UnLoadAsset(path);
		}
	}

	private static void Show(UIWidget widget, Texture loaded, bool pixelPerfect)
	{
		UITexture texture = widget as UITexture;
		if (texture != null)
		{
			texture.mainTexture = loaded;
		}
		if (pixelPerfect)
		{
			widget.MakePixelPerfect();
		}
	}
}
