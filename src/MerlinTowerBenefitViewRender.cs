/*
 * Shows a benefit's name and value from a BenefitViewData. For MarchCapacity, the name is a
 * localization template filled with the raw value as parameter "0", and the value label is left
 * untouched. Other types put the name and the formatted value in separate labels. Null data is
 * ignored.
 */
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class MerlinTowerBenefitViewRender : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelBenefitName;
    [SerializeField]
    private UILabel _labelBenefitValue;

    private int _benefitId;
    private float _benefitValue;
    private BenefitViewData data;

    public void SetData(BenefitViewData data)
    {
        if (data == null)
        {
            return;
        }

        this.data = data;

        UpdateUI();
    }

    private void UpdateUI()
    {
        if (data.type == (int)MerlinTowerBenefitItemRender.BenefitType.MarchCapacity)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("0", data.benefitValue.ToString());
            _labelBenefitName.text = ScriptLocalization.GetWithPara(data.benefitName, dict);
        }
        else
        {
            _labelBenefitName.text = data.benefitName;
            _labelBenefitValue.text = Utils.GetBenefitValueString(data.format, data.benefitValue);
        }
    }
}
