/*
 * Sets a UILabel to the localized text for the key passed in.
 */
using UnityEngine;
using QuadaNo;
using I2.Loc;

public class TalkMode : MonoBehaviour,INPCMode {
	public UILabel content;

	public void SeedData(object param) {
		if (Localization.Instance.CurrentLanguage == "ar") {
			content.text = ScriptLocalization.Get (param as string, true);
		} else {
			// For languages other than Arabic, the text is wrapped in an NGUI color tag that [-]
			// closes.
			content.text = "[381400]" + ScriptLocalization.Get (param as string, true) + "[-]"; 
		}
	}
}
