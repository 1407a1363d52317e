using UnityEngine;

/// <summary>
/// A tappable marker floating over a city building (for now the idle hint: the building-idle
/// effect). A tap runs the button's action and takes the marker away.
/// </summary>
public class CollectionUI : MonoBehaviour
{
	public enum CollectionType
	{
		IdleHint
	}

	public CollectionType Type { get; private set; }

	private CityCircleBtnPara _para;

	public void Setup(CityCircleBtnPara para, CollectionType type)
	{
		_para = para;
		Type = type;
		if (type == CollectionType.IdleHint && CitadelSystem.inst.idleEffectGOB != null)
		{
			GameObject effect = Object.Instantiate(CitadelSystem.inst.idleEffectGOB) as GameObject;
			effect.transform.parent = transform;
			effect.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>NGUI sends the tap here.</summary>
	public void OnClick()
	{
		CityCircleBtnPara para = _para;
		CollectionUIManager.Instance.CloseCollectionUI(this);
		if (para != null && para.isEnabled && para.onClick != null)
		{
			para.onClick.Execute();
		}
	}
}
