using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The player's dragon as a model in the UI.
/// </summary>
public class DragonView : SpriteView
{
	public void LoadAsync(DragonViewData data, bool replace, Action<bool, Object> callback)
	{
		LoadAsync(data.AssetPath, replace, callback);
	}

	/// <summary>
	/// Plays the animation state on the animator layer of the loaded model; nothing before a
	/// model is loaded.
	/// </summary>
	public void PlayAnimation(string name, int layer)
	{
		if (Model == null)
			return;
		Animator animator = Model.GetComponentInChildren<Animator>();
		if (animator != null)
			animator.Play(name, layer, 0f);
	}
}
