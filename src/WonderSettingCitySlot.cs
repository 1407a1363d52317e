/*
 * Drives one city slot button. Setup stores the slot's index and loads its icon, the tick child
 * marks selection, and clicks report the stored index through onButtonClick.
 */
using System;
using UnityEngine;
using DB;


public class WonderSettingCitySlot : MonoBehaviour
{
	public Action<int> onButtonClick;
    public int index;
    public UITexture icon;
    public Transform checker;
    public UIButton BT_checker;

	#region Editor
	/// <summary>
	/// Unity calls Reset in the editor. It wires the fields from the child objects named Building
	/// and Tick and from this object's UIButton.
	/// </summary>
	public void Reset()
	{
        icon = transform.FindChild("Building").GetComponent<UITexture>();
        checker = transform.FindChild("Tick");
        BT_checker = (GetComponent(typeof(UIButton)) as UIButton);
	}
	#endregion

	public void SetEnable(bool flag)
	{
		BT_checker.isEnabled = flag;
	}

	public void Selected(bool flag = true)
	{
        checker.gameObject.SetActive(flag);
	}

    public void Setup(int inIndex, string iconPath)
    {
        index = inIndex;
        BuilderFactory.Instance.HandyBuild(icon , iconPath, null);
    }

	public void OnButtonClick()
	{	
        if (onButtonClick != null)
        {
            onButtonClick(index);
        }
	}
}
