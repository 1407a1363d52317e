using UnityEngine;

/// <summary>
/// One wish of CustomIconLoader: put the remote icon Url on a material or a UITexture. When the
/// icon still has to be downloaded, the local icon is shown first; the request waits until that
/// is on (LocalIconSetted). A request stays valid while it is not cancelled, its target lives and
/// the target still shows the icon it was given.
/// </summary>
public class CustomIconLoadRequest
{
	private Texture _texture;

	public Material TargetMaterial { get; private set; }
	public UITexture TargetUITexture { get; private set; }
	public string LocalPath { get; private set; }
	public string Url { get; private set; }
	public bool RequestCanceled { get; set; }
	public bool LocalIconSetted { get; private set; }

	public CustomIconLoadRequest(Material targetMaterial, string localPath, string remoteIcon, bool showLocalIcon)
	{
		TargetMaterial = targetMaterial;
		Init(localPath, remoteIcon, showLocalIcon);
	}

	public CustomIconLoadRequest(UITexture targetUITexture, string localPath, string remoteIcon, bool showLocalIcon)
	{
		TargetUITexture = targetUITexture;
		Init(localPath, remoteIcon, showLocalIcon);
	}

	private void Init(string localPath, string remoteIcon, bool showLocalIcon)
	{
		LocalPath = localPath;
		Url = remoteIcon;
		if (!showLocalIcon || string.IsNullOrEmpty(localPath))
		{
			LocalIconSetted = true;
			return;
		}
		AssetManager.Instance.LoadAsync(localPath, delegate(Object obj, bool ret)
		{
			Texture local = obj as Texture;
			// The remote icon may have come first; it is not covered up.
			if (ret && local != null && _texture == null)
			{
				SetTargetTexture(local);
			}
			LocalIconSetted = true;
		}, typeof(Texture));
	}

	/// <summary>The remote icon; setting it shows it on the target.</summary>
	public Texture texture
	{
		get { return _texture; }
		set
		{
			_texture = value;
			SetTargetTexture(value);
		}
	}

	public bool isRequestValid()
	{
		if (RequestCanceled)
		{
			return false;
		}
		if (TargetMaterial)
		{
			return _texture == null || TargetMaterial.mainTexture == _texture;
		}
		if (TargetUITexture)
		{
			return _texture == null || TargetUITexture.mainTexture == _texture;
		}
		return false;
	}

	public void DebugOutput()
	{
		Debug.Log(string.Format("CustomIconLoadRequest url={0} local={1} target={2} cancelled={3}", Url, LocalPath,
			TargetMaterial ? TargetMaterial.name : (TargetUITexture ? TargetUITexture.name : "none"), RequestCanceled));
	}

	private void SetTargetTexture(Texture value)
	{
		if (TargetMaterial)
		{
			TargetMaterial.mainTexture = value;
		}
		else if (TargetUITexture)
		{
			TargetUITexture.mainTexture = value;
		}
	}
}
