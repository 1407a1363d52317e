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

	/// <summary>
	/// Loads the texture at path and puts it on the widget, then calls callback with whether it
	/// loaded and the texture. clearFirst takes the old texture off while the new one loads;
	/// pixelPerfect makes the widget pixel-perfect once it shows the texture; a path that does not
	/// load is replaced by defaultPath when one is given.
	/// </summary>
	public void HandyBuild(UITexture texture, string path, Action<bool, object> callback = null, bool clearFirst = true, bool pixelPerfect = false, string defaultPath = "")
	{
		if (clearFirst)
		{
			texture.mainTexture = null;
		}
		AssetManager.Instance.LoadAsync(path, (UnityEngine.Object obj, bool ret) =>
		{
			Texture loaded = obj as Texture;
			if (ret && loaded != null)
			{
				texture.mainTexture = loaded;
				if (pixelPerfect)
				{
					texture.MakePixelPerfect();
				}
				if (callback != null)
				{
					callback(true, loaded);
				}
			}
			else if (!string.IsNullOrEmpty(defaultPath))
			{
				HandyBuild(texture, defaultPath, callback, clearFirst, pixelPerfect);
			}
			else if (callback != null)
			{
				callback(false, null);
			}
		}, typeof(Texture));
	}
}
