using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ring of action buttons shown over the building the player tapped in the city: the buttons
/// its AddActionButton gathers, each a child named by its OperationTrace id ("CircleMenu_info" for
/// the button labelled "id_info"). A tap on a button takes the ring away and runs the button.
/// </summary>
public class CityTouchCircle : MonoBehaviour
{
	/// <summary>The ring shown now; null while none is.</summary>
	public static CityTouchCircle Instance { get; private set; }

	public BuildingControllerNew Building { get; private set; }

	/// <summary>Shows the building's ring, or takes it away when it is the one shown.</summary>
	public static void Toggle(BuildingControllerNew building)
	{
		bool shown = Instance != null && Instance.Building == building;
		Close();
		if (!shown)
		{
			Open(building);
		}
	}

	public static void Open(BuildingControllerNew building)
	{
		Close();
		List<CityCircleBtnPara> buttons = new List<CityCircleBtnPara>();
		building.AddActionButton(ref buttons);
		GameObject go = new GameObject("CityTouchCircle");
		go.transform.parent = building.transform;
		go.transform.localPosition = Vector3.zero;
		Instance = go.AddComponent<CityTouchCircle>();
		Instance.Building = building;
		for (int i = 0; i < buttons.Count; i++)
		{
			Instance.AddButton(buttons[i]);
		}
	}

	public static void Close()
	{
		if (Instance != null)
		{
			// Hidden and detached at once, as Destroy takes effect only at the frame's end.
			Instance.gameObject.SetActive(false);
			Instance.transform.parent = null;
			Destroy(Instance.gameObject);
			Instance = null;
		}
	}

	private void AddButton(CityCircleBtnPara para)
	{
		string key = para.locKey.StartsWith("id_") ? para.locKey.Substring(3) : para.locKey;
		GameObject go = new GameObject(ClickArea.ClickCircleMenuPrefix + key);
		go.transform.parent = transform;
		go.AddComponent<UISprite>().spriteName = para.spriteName;
		GameObject label = new GameObject("Label");
		label.transform.parent = go.transform;
		label.AddComponent<UILabel>().text = Utils.XLAT(para.locKey);
		UIButton button = go.AddComponent<UIButton>();
		button.isEnabled = para.isEnabled;
		button.onClick.Add(new EventDelegate(() =>
		{
			OperationTrace.TraceClickCircleMenu(key);
			Close();
			para.onClick.Execute();
		}));
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
