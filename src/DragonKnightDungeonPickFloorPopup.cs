/*
 * Lets the player choose which floor to start a new run on. OnShow stores the highest reached
 * level and a callback, works out how many starting floors to offer, and builds one pooled row per
 * floor. Rows report picks through onDungeonFloorPicked. The enter button stays disabled until a
 * floor is held, and pressing it closes the popup before passing that floor to the callback.
 */
#region

using System;

#endregion

using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;

public class DragonKnightDungeonPickFloorPopup : Popup {
    public UIButton dungeonEnterButton;
    //
    public UIScrollView scrollView;
    public UITable table;
    public GameObject itemPrefab;
    public GameObject itemRoot;
    //
    private int _pickedDungeonFloor;
    private long _currentDungeonLevel;
    private long _ablePickDungeonCount;
    private System.Action<int> _onPickButtonPressed;
    private readonly Dictionary<int, DungeonFloorPickItemRenderer> _itemDict = new Dictionary<int, DungeonFloorPickItemRenderer>();
    private readonly GameObjectPool _itemPool = new GameObjectPool();

    public override void OnShow(UIControler.UIParameter orgParam) {
        base.OnShow(orgParam);
        var parameter = orgParam as Parameter;
        if (parameter != null) {
            _currentDungeonLevel = parameter.currentDungeonLevel;
            _onPickButtonPressed = parameter.onPickButtonPressed;
        }
        // Gives one choice per started block of ten levels: level 25 gives 24/10 + 1 = 3, level 10
        // gives 1 and level 11 gives 2.
        _ablePickDungeonCount = (_currentDungeonLevel - 1) / 10 + 1;
        _itemPool.Initialize(itemPrefab, itemRoot);
        UpdateUI();
    }

    public void OnCloseBtnPressed() {
       UIManager.inst.ClosePopup(ID, null);
    }

    public void OnEnterBtnPressed() {
        // Closes before invoking the callback, so the callback's request and any mode switch
        // happen with this popup already closed.
        OnCloseBtnPressed();
        if (_onPickButtonPressed != null) {
            _onPickButtonPressed(_pickedDungeonFloor);
        }
    }
    
    private void UpdateUI() {
        ClearData();
        
        for (int index = 1; index <= _ablePickDungeonCount; index++) {
            // The offered floors are 1, 11, 21 and so on, because (index - 1) * 9 + index equals
            // 10 * index - 9.
            int dungeonFloor = (index - 1) * 9 + index;
            var dungeonFloorPickRenderer = CreateItemRenderer(dungeonFloor);
            _itemDict.Add(index, dungeonFloorPickRenderer);
        }
        
        Reposition();
        UpdateEnterButtonStatus();
    }

    private void UpdateEnterButtonStatus() {
        // _pickedDungeonFloor starts at 0, so the button is disabled until some row reports a
        // pick.
        dungeonEnterButton.isEnabled = _pickedDungeonFloor > 0;
    }
    
    private void CheckFloorPickedStatus() {
        foreach (var floorPair in _itemDict) {
            floorPair.Value.UpdateFloorPickStatus(false);
        }
    }

    /// <summary>
    /// Every row is first told to show unpicked; a pick then stores its floor number, which the
    /// callback later sends as the level.
    /// </summary>
    private void OnDungeonFloorPicked(int dungeonFloor, bool picked) {
        CheckFloorPickedStatus();
        if (picked) {
            _pickedDungeonFloor = dungeonFloor;
        } else if (_pickedDungeonFloor == dungeonFloor) {
            _pickedDungeonFloor = 0;
        }
        UpdateEnterButtonStatus();
    }

    private DungeonFloorPickItemRenderer CreateItemRenderer(int dungeonFloor) {
        var mGo = _itemPool.AddChild(table.gameObject);
        mGo.SetActive(true);
        var item = mGo.GetComponent<DungeonFloorPickItemRenderer>();
        item.SetData(dungeonFloor);
        item.onDungeonFloorPicked += OnDungeonFloorPicked;
        return item;
    }
    
    /// <summary>
    /// Each row is unsubscribed before it is pooled, so a reused row does not report to this popup
    /// twice.
    /// </summary>
    private void ClearData() {
        foreach (var data in _itemDict) {
            data.Value.onDungeonFloorPicked -= OnDungeonFloorPicked;
            var mGo = data.Value.gameObject;
            mGo.SetActive(false);
            _itemPool.Release(mGo);
        }
        _itemDict.Clear();
        _itemPool.Clear();
    }
    
    private void Reposition() {
        table.repositionNow = true;
        table.Reposition();
        scrollView.ResetPosition();
        scrollView.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(true);
    }

    public class Parameter : PopupParameter {
        public long currentDungeonLevel;
        public System.Action<int> onPickButtonPressed;
    }
}
