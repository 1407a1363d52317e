/*
 * Shows one alliance-war benefit as a row, writing the property's name and its value, formatted by
 * that property definition, into two labels.
 */
using I2.Loc;
using UnityEngine;
using DB;




public class AllianceWarBenefitItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelPropertyName;
    [SerializeField]
    private UILabel _labelPropertyValue;

    public void SetData(PropertyDefinition benefitDefinination, double benefitValue)
    {
        _labelPropertyName.text = benefitDefinination.Name;
        _labelPropertyValue.text = benefitDefinination.ConvertToDisplayStringValue(benefitValue, true);
    }

}
