using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A model shown in the UI: Mount makes its root under a parent, LoadAsync puts the loaded
/// prefab's instance under the root, Dispose removes both. OnStateChange gets the old and the new
/// state: Initialized until a model is loaded, Loaded after, Disposed at the end.
/// </summary>
public class SpriteView
{
	public enum State
	{
		Initialized,
		Loaded,
		Disposed
	}

	public event Action<State, State> OnStateChange;

	private GameObject _root;
	private GameObject _model;
	private State _state = State.Initialized;

	protected GameObject Model
	{
		get { return _model; }
	}

	public void Mount(Transform parent)
	{
		_root = new GameObject(GetType().Name);
		_root.transform.SetParent(parent, false);
		_root.transform.localPosition = Vector3.zero;
		_root.transform.localRotation = Quaternion.identity;
		_root.transform.localScale = Vector3.one;
	}

	public void Mount(Transform parent, Vector3 position, Quaternion rotation, Vector3 scale)
	{
		Mount(parent);
		SetPosition(position);
		SetRotation(rotation);
		SetScale(scale);
	}

	public void SetPosition(Vector3 position)
	{
		_root.transform.localPosition = position;
	}

	public void SetRotation(Quaternion rotation)
	{
		_root.transform.localRotation = rotation;
	}

	public void SetScale(Vector3 scale)
	{
		_root.transform.localScale = scale;
	}

	/// <summary>
	/// Puts the root and everything under it (the model too) on the layer.
	/// </summary>
	public void SetRendererLayer(int layer)
	{
		NGUITools.SetLayer(_root, layer);
	}

	/// <summary>
	/// Loads the prefab at path and shows an instance of it; with replace the model shown so far
	/// goes first. callback gets whether a model came and the loaded asset. Nothing is shown when
	/// the view was disposed meanwhile.
	/// </summary>
	protected void LoadAsync(string path, bool replace, Action<bool, Object> callback)
	{
		if (replace)
			DestroyModel();
		AssetManager.Instance.LoadAsync(path, (asset, ok) =>
		{
			if (_state == State.Disposed)
				return;
			bool ret = ok && asset != null;
			if (ret)
			{
				DestroyModel();
				_model = Object.Instantiate(asset) as GameObject;
				_model.transform.SetParent(_root.transform, false);
				_model.transform.localPosition = Vector3.zero;
				_model.transform.localRotation = Quaternion.identity;
				NGUITools.SetLayer(_model, _root.layer);
				SetState(State.Loaded);
			}
			if (callback != null)
				callback(ret, asset);
		});
	}

	public void Dispose()
	{
		DestroyModel();
		if (_root != null)
			Object.Destroy(_root);
		_root = null;
		SetState(State.Disposed);
	}

	private void DestroyModel()
	{
		if (_model != null)
			Object.Destroy(_model);
		_model = null;
	}

	private void SetState(State state)
	{
		State old = _state;
		_state = state;
		if (old != state && OnStateChange != null)
			OnStateChange(old, state);
	}
}
