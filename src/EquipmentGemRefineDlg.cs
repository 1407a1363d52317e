using System.Collections;
using System.Collections.Generic;
using DB;
using UI;
using UnityEngine;

/// <summary>
/// The refining screen of one of the player's gems (Parameter.gemId, of Parameter.slotType):
/// shows the gem's icon, level and experience towards the next level, and lists the player's other
/// gems of the slot type that are out of a socket; the gems picked there are fed to it (each gives
/// its expContain and the experience it holds), which the server turns into the gem's experience
/// and levels.
/// </summary>
public class EquipmentGemRefineDlg : Dialog
{
    public class Parameter : Dialog.DialogParameter
    {
        public long gemId;
        public GemConstant.SlotType slotType;
    }

    public UITexture gemIcon;
    public UILabel gemLevel;
    public UIProgressBar expProgress;
    public UILabel expValue;
    public UIGrid grid;
    public GemItemSlot gemSlotTemplate;
    public UILabel gainedExp;
    public UIButton refineButton;

    private Parameter _parameter;
    private List<GemItemSlot> _slots = new List<GemItemSlot>();

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // Shown again on the way back from a screen opened over it, with no parameter: it keeps its own.
        if (orgParam != null)
            _parameter = orgParam as Parameter;
        gemSlotTemplate.gameObject.SetActive(false);
        UpdateUI();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        ClearSlots();
        BuilderFactory.Instance.Release(gemIcon);
        base.OnHide(orgParam);
    }

    private void UpdateUI()
    {
        GemData gem = DBManager.inst.DB_Gems.Get(_parameter.gemId);
        ConfigEquipmentGemInfo config = gem.Config;
        BuilderFactory.Instance.HandyBuild(gemIcon, config.IconPath, null);
        gemLevel.text = Utils.XLAT("id_lv") + " " + config.level;
        // A gem at its last level needs no more experience and shows as maxed.
        if (config.expReqToNext > 0)
        {
            expProgress.value = (float)gem.Exp / config.expReqToNext;
            expValue.text = string.Format("{0}/{1}", gem.Exp, config.expReqToNext);
        }
        else
        {
            expProgress.value = 1f;
            expValue.text = Utils.XLAT("id_uppercase_maxed");
        }
        UpdateSlots();
    }

    private void UpdateSlots()
    {
        ClearSlots();
        List<GemData> gems = DBManager.inst.DB_Gems.GetGemsBySlotType(_parameter.slotType);
        for (int i = 0; i < gems.Count; i++)
        {
            if (gems[i].Inlaid || gems[i].ID == _parameter.gemId)
                continue;
            GameObject go = NGUITools.AddChild(grid.gameObject, gemSlotTemplate.gameObject);
            go.SetActive(true);
            GemItemSlot slot = go.GetComponent<GemItemSlot>();
            slot.SetData(gems[i], OnSlotSelected);
            EventDelegate.Add(slot.m_Toggle.onChange, UpdateGainedExp);
            _slots.Add(slot);
        }
        grid.Reposition();
        UpdateGainedExp();
    }

    private void ClearSlots()
    {
        for (int i = 0; i < _slots.Count; i++)
        {
            _slots[i].transform.parent = null;
            Destroy(_slots[i].gameObject);
        }
        _slots.Clear();
    }

    private void OnSlotSelected(GemItemSlot slot)
    {
        UpdateGainedExp();
    }

    private void UpdateGainedExp()
    {
        long exp = 0;
        for (int i = 0; i < _slots.Count; i++)
        {
            if (_slots[i].Selected)
                exp += _slots[i].GemConfig.expContain + _slots[i].GemData.Exp;
        }
        gainedExp.text = "+" + exp;
        refineButton.isEnabled = exp > 0 && !GemManager.Instance.IsGemMaxLevel(DBManager.inst.DB_Gems.Get(_parameter.gemId).ConfigId);
    }

    public void OnRefineClick()
    {
        ArrayList fed = new ArrayList();
        for (int i = 0; i < _slots.Count; i++)
        {
            if (_slots[i].Selected)
                fed.Add(_slots[i].GemData.ID);
        }
        if (fed.Count == 0)
            return;
        int level = DBManager.inst.DB_Gems.Get(_parameter.gemId).Level;
        RequestManager.inst.SendRequest(ServerConst.str_blacksmith_method_combineGem, Utils.Hash(ServerConst.str_blacksmith_param_gem_item_id, _parameter.gemId, ServerConst.str_blacksmith_param_items, fed), delegate (bool ret, object data)
        {
            if (!ret)
                return;
            GemData gem = DBManager.inst.DB_Gems.Get(_parameter.gemId);
            if (gem.Level > level)
                ToastManager.Instance.AddBasicToast(gem.Config.IconPath, "toast_forge_gemstone_refine_title", "toast_forge_gemstone_level_up");
            UpdateUI();
        }, true);
    }
}
