using UI;
using UnityEngine;

/// <summary>
/// The alliance dialog. Its pages are tabs; the parameter picks the one shown on opening (the
/// first without a parameter).
/// </summary>
public class AllianceDlg : Dialog
{
    public class Parameter : DialogParameter
    {
        public int selectedIndex;
    }

    public GameObject[] pages;

    public override void OnShow(UIControler.UIParameter orgParam = null)
    {
        base.OnShow(orgParam);
        Parameter param = orgParam as Parameter;
        SelectPage(param != null ? param.selectedIndex : 0);
    }

    public void SelectPage(int index)
    {
        for (int i = 0; i < pages.Length; i++)
            pages[i].SetActive(i == index);
    }
}
