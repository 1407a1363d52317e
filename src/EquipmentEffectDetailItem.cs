/*
 * Shows one equipment effect line in a tinted label, with NGUI colour markup enabled.
 */
using System;
using UnityEngine;

public class EquipmentEffectDetailItem
    : MonoBehaviour
{
    [SerializeField] private UILabel _labelDetail;

    public void SetData(String title, Color color)
    {
        _labelDetail.supportEncoding = true;
        _labelDetail.text = title;
        _labelDetail.color = color;
    }
}
