/*
 * Drives the emblem list and enhance controls of the compose dialog. UpdateContent returns old
 * rows to a pool and builds one DragonEmblemComponent per data entry. It then reselects the row
 * matching the manager's pending enhance target, or else the first row, shows its details in the
 * info panel and scrolls it into view. Selection changes go through OnSelectedHandler, which
 * decides whether the enhance button, the max label or the not-enough label is shown. After a
 * successful enhance, the target moves to the next level and the list is rebuilt, so the upgraded
 * emblem stays selected. Init must run before use, and Dispose on hide.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class DragonEmblemComposeContent : MonoBehaviour
{
    public GameObject empty;
    public GameObject template;
    public UIGrid grid;
    public UIScrollView scrollView;

    public DragonEmblemComposeInfo info;
    public UIButton buttonEnhance;
    public UILabel labelEnhanceDisable;
    public UILabel labelEnhanceMax;

    /// <summary>
    /// Created on the first UpdateContent call and cleared in Dispose.
    /// </summary>
    GameObjectPool poolContent;
    List<DragonEmblemComponentData> dataList;
    List<DragonEmblemComponent> componentList = new List<DragonEmblemComponent>();

    [HideInInspector]
    public long currentSelectInfoID;
    /// <summary>
    /// The slot whose emblems are listed, kept so that the list can be rebuilt after an enhance.
    /// </summary>
    [HideInInspector]
    public int currentSelectSlotIndex;
    [HideInInspector]
    public DragonEmblemComponent current;

    public void Init()
    {
        UIEventListener.Get(buttonEnhance.gameObject).onClick = OnEnhanceClick;
    }

    public void Dispose()
    {
        if (poolContent != null)
        {
            poolContent.Clear();
        }

        UIEventListener.Get(buttonEnhance.gameObject).onClick = null;
        info.Dispose();
    }

    public void UpdateContent(List<DragonEmblemComponentData> dataList, int targetEmblemSlotIndex = -1)
    {
        this.dataList = dataList;
        empty.SetActive(dataList.Count == 0);

        // -1 keeps the slot from the previous call.
        if(targetEmblemSlotIndex != -1)
        {
            currentSelectSlotIndex = targetEmblemSlotIndex;
        }

        // Cleared so that a selection left over from the old rows is never reused.
        current = null;

        if(poolContent == null)
        {
            poolContent = new GameObjectPool();
            poolContent.Initialize(template, grid.gameObject);
        }

        // Rows from the last call go back to the pool before new ones are taken, so repeated
        // updates reuse objects.
        for(int i = 0;i<componentList.Count;i++)
        {
            DragonEmblemComponent comp = componentList[i];
            poolContent.Release(comp.gameObject);
        }
        componentList = new List<DragonEmblemComponent>();

        for(int i = 0;i<dataList.Count;i++)
        {
            GameObject go = poolContent.AddChild(grid.gameObject);
            Utils.SetActive(go, true);
            DragonEmblemComponent comp = go.GetComponent<DragonEmblemComponent>();
            // Every row reports its clicks here, which makes that row the current one.
            comp.OnSelectedHandler = OnSelectedHandler;
            componentList.Add(comp);

            DragonEmblemComponentData data = dataList[i];
            comp.FeedData(data);

            // Select Current
            var toEnhanceData = DragonEmblemManager.Instance.ToEnhanceEmblemData;
            if (toEnhanceData != null)
            {
                // Matches by emblem ID and slot index, so after an enhance the copy in the right
                // slot is selected.
                if (toEnhanceData.IsEnhancedOne(comp.componentData))
                {
                    current = comp;
                }
            }
        }

        // Hidden so the template never shows beside the cloned rows.
        Utils.SetActive(template, false);

        if (componentList.Count > 0)
        {
            if (current == null)
            {
                current = componentList[0];
            }

            // Runs the row's click path, which highlights the row and calls OnSelectedHandler.
            // With no rows, the info panel gets 0 and shows its empty background.
            current.OnItemClick(null);
            info.Init(current.componentData.EmblemID);
        }
        else
        {
            info.Init(0);
        }

        // Layout and scroll reset come before centering, because centering reads the rows' final
        // positions.
        grid.Reposition();
        scrollView.ResetPosition();

        if (current != null)
        {
            CenterOn(current.transform);
        }

        // Called even when current is null, which puts an empty list into the disabled-button
        // state.
        OnSelectedHandler(current);
    }

    void OnSelectedHandler(DragonEmblemComponent selected)
    {
        if (selected != null)
        {
            current = selected;
            info.Init(current.componentData.EmblemID);

            buttonEnhance.isEnabled = true;

            // All three controls are hidden first so that exactly one is shown afterwards.
            Utils.SetActive(labelEnhanceMax.gameObject, false);
            Utils.SetActive(labelEnhanceDisable.gameObject, false);
            Utils.SetActive(buttonEnhance.gameObject, false);

            // Max
            bool isMax = DragonEmblemManager.Instance.IsEnhancedToMax(current.componentData.EmblemID);
            if (isMax)
            {
                Utils.SetActive(labelEnhanceMax.gameObject, true);
            }
            else
            {
                // Essence Enough
                bool isEssenceEnough = PlayerData.inst.userData.EmblemEssence >= current.componentData.emblemInfo.essenceReqToNext;
                if (!isEssenceEnough)
                {
                    Utils.SetActive(labelEnhanceDisable.gameObject, true);
                }
                else
                {
                    Utils.SetActive(buttonEnhance.gameObject, true);
                }
            }
        }
        else
        {
            // Init to final display state
            Utils.SetActive(labelEnhanceMax.gameObject, false);
            Utils.SetActive(labelEnhanceDisable.gameObject, false);
            Utils.SetActive(buttonEnhance.gameObject, true);
            buttonEnhance.isEnabled = false;
        }
    }

    void OnEnhanceClick(GameObject go)
    {
        if (current == null)
            return;

        // Repeats the checks behind the visible controls, so a click never sends a request for a
        // maxed or unaffordable emblem.
        bool isMax = DragonEmblemManager.Instance.IsEnhancedToMax(current.componentData.EmblemID);
        if (isMax)
        {
            return;
        }

        long essenceNeeded = current.componentData.emblemInfo.essenceReqToNext;
        bool isEssenceEnough = PlayerData.inst.userData.EmblemEssence >= essenceNeeded;
        if (!isEssenceEnough)
        {
            return;
        }

        DragonEmblemManager.Instance.RequestEnhance(current.componentData, () =>
        {
            var toEnhanceData = DragonEmblemManager.Instance.ToEnhanceEmblemData;
            // Points the pending target at the next-level emblem in the same slot, so the rebuilt
            // list selects the upgraded copy.
            var emblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfo(toEnhanceData.emblemInfo.nextLevelID);
            if (emblemInfo != null)
            {
                var newData = new DragonEmblemComponentData(emblemInfo.internalId, toEnhanceData.slotIndex);
                DragonEmblemManager.Instance.ToEnhanceEmblemData = newData;
            }

            var contentList = DragonEmblemManager.Instance.GetComponentDataList(currentSelectSlotIndex);
            UpdateContent(contentList, currentSelectSlotIndex);
            UIManager.inst.OpenPopup("DragonEmblem/DragonEmblemEnhanceSuccessPopup", new DragonEmblemEnhanceSuccessPopup.Parameter()
            {
                emblemInfo = emblemInfo
            });
        });
    }

    public void CenterOn(Transform target)
    {
        if (scrollView != null && scrollView.panel != null)
        {
            Vector3[] corners = scrollView.panel.worldCorners;
            // Midpoint of world corners 1 and 2. In NGUI's corner order (bottom-left, top-left,
            // top-right, bottom-right), this is the middle of the top edge.
            Vector3 panelBottom = (corners[1] + corners[2]) * 0.5f;
            CenterOn(target, panelBottom);
        }
    }

    void CenterOn(Transform target, Vector3 panelBottom)
    {
        if (target != null && scrollView != null && scrollView.panel != null)
        {
            Transform panelTrans = scrollView.panel.cachedTransform;
            // Skipped while the list still has momentum, so a scroll in motion is not snapped.
            if (scrollView.currentMomentum == Vector3.zero)
            {
                Vector3 localTargetPos = panelTrans.InverseTransformPoint(target.position);
                Vector3 localBottomPos = panelTrans.InverseTransformPoint(panelBottom);
    
                Vector3 diff = localTargetPos - localBottomPos;
    
                if (!scrollView.canMoveHorizontally)
                {
                    diff.x = 0f;
                }
    
                if (!scrollView.canMoveVertically)
                {
                    diff.y = 0f;
                }
    
                diff.z = 0f;
                // Adding half a cell places the target's centre that far below the reference
                // point. With a 120-unit cell, the centre ends 60 units below the top edge.
                diff.y += grid.cellHeight / 2f;
    
                // Moving the panel by -diff and its clip offset by +diff keeps the visible window
                // still while shifting the content. RestrictWithinBounds then pulls the content
                // back if this overshoots the list's ends.
                panelTrans.localPosition -= diff;
                Vector4 clip = scrollView.panel.clipOffset;
                clip.x += diff.x;
                clip.y += diff.y;
                scrollView.panel.clipOffset = clip;
                scrollView.RestrictWithinBounds(true);
            }
        }
    }
}
