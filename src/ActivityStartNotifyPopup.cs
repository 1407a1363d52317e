/*
 * Start notice popup for an event. The parameter's isKnight flag chooses between the fallen knight
 * text and the gold event text. The main button closes the popup and puts a hint on the scene
 * object named "activity".
 */
using I2.Loc;
using UnityEngine;
using UI;

public class ActivityStartNotifyPopup : Popup
{
    [SerializeField] private Panel panel;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        var param = orgParam as Parameter;
        // Without a Parameter the labels keep whatever text they already had.
        if (param != null)
        {
            if (param.isKnight)
            {
                panel.title.text = Utils.XLAT("event_fallen_knight_name");
                panel.description.text = Utils.XLAT("event_fallen_knight_description");
            }
            else
            {
                panel.title.text = Utils.XLAT("event_gold_event_name");
                panel.description.text = Utils.XLAT("event_gold_event_description");
            }
        }
    }

    public void OnButtonClick()
    {
        UIManager.inst.ClosePopup(ID);

        // The hint is mounted only if an object with that exact name is currently found in the
        // scene.
        var go = GameObject.Find("activity");

        if (go != null)
        {
            LinkerHub.Instance.MountHint(go.transform, 0);
        }
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset. It wires the labels
    /// from these child paths, and it throws if either child is missing.
    /// </summary>
    public void Reset()
    {
        var t = transform.Find("LittleTitle/rewards");
        panel.title = t.GetComponent<UILabel>();
        t = transform.Find("DiscriptionLabel");
        panel.description = t.GetComponent<UILabel>();
    }

    [System.Serializable]
    public class Panel
    {
        public UILabel title;
        public UILabel description;
    }

    public class Parameter : Popup.PopupParameter
    {
        public long activityId;
        public bool isKnight;
    }
}
