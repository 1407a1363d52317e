/*
 * Draws one bonus row: an icon plus the bonus text, formatted by Utils from the property's format
 * and value with positive or negative colours. The row has one label for both value and name, or a
 * separate value label if one is assigned.
 */
using UnityEngine;

public class BenefitItemRenderer : MonoBehaviour
{
    public const string TEXTURE_PATH = "Texture/Benefits/";
    public UITexture m_Icon;
    public UILabel m_Label;

    public UILabel valueLabel;
    private bool useTargetImage = true;

    #region public property
    /// <summary>
    /// Shared colours that callers can pass as the positive, negative or tint colour.
    /// </summary>
    public static Color32 INCR_COLOR = new Color32(75, 155, 23, 255);

    public static Color32 DECR_COLOR = new Color32(255, 0, 0, 255);

    public static Color32 DESC_COLOR = new Color32(152, 152, 152, 152);

    /// <summary>
    /// Chooses the icon source: true loads TEXTURE_PATH plus the property's TargetImage, false
    /// loads the property's own ImagePath.
    /// </summary>
    public bool UseTargetImage
    {
        set
        {
            useTargetImage = value;
        }
    }
    #endregion

    #region public feature
    public void SetData(double value, PropertyDefinition prop, bool reverseColor, Color32 positive, Color32 negative, Color32 tint)
    {
        // With a value label, the value goes there and the tinted name goes in m_Label. Without
        // one, value and name are joined in m_Label and both are tinted.
        if (valueLabel != null)
        {
            valueLabel.text = Utils.GetBenefitDescription(prop.Format, value, reverseColor, positive, negative);
            m_Label.text = Utils.GetColoredString(prop.Name, tint);
        }
        else
        {
            string display = Utils.GetBenefitDescription(prop.Format, value, reverseColor, positive, negative) + " " + prop.Name;
            m_Label.text = Utils.GetColoredString(display, tint);
        }

        if (useTargetImage)
        {
            BuilderFactory.Instance.HandyBuild(m_Icon, BenefitItemRenderer.TEXTURE_PATH + prop.TargetImage, null);
        }
        else
        {
            BuilderFactory.Instance.HandyBuild(m_Icon, prop.ImagePath);
        }
    }
    #endregion


}
