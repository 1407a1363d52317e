/*
 * Opens HelpPopup with this component's ID when clicked, unless the default click handling is
 * turned off.
 */
using UI;
using UnityEngine;

public class HelpBtnComponent : MonoBehaviour
{
    public string ID = "Default";
    public bool useDefaultClickHandle = true;

    public void OnClick()
    {
        if (useDefaultClickHandle)
        {
            UIManager.inst.OpenPopup("HelpPopup", new HelpPopup.Parameter { id = this.ID });
        }
    }
}
