/*
 * Detail panel for one emblem. Init with a nonzero ID fills in the enhance preview, benefit list
 * and essence requirement, then lays out the table again and resets the surrounding scroll view.
 * Init with 0 hides the panel and shows the empty background.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonEmblemComposeInfo : MonoBehaviour
{
    public DragonEmblemEnhanceComponent emblemEnhanceComponent;
    public DragonEmblemEnhanceBenefits benefitContent;
    public UICompnent.RequireComponent require;
    public UITable table;
    public UIScrollView scrollView;
    public GameObject goEmptyBackground;

    DragonEmblemInfo emblemInfo;

    public bool showOwn = true;

    public void Init(long emblemID = 0)
    {
        if(emblemID != 0)
        {
            this.gameObject.SetActive(true);
            goEmptyBackground.SetActive(false);

            emblemInfo = ConfigManager.inst.DB_DragonEmblem.GetInfo(emblemID);
            // Built as a bag entry, because the constructor's default slot index is -1.
            emblemEnhanceComponent.FeedData(new DragonEmblemComponentData(emblemInfo.internalId));
            
            benefitContent.Init(emblemInfo);

            List<RequireComponentData.RequireElement> elements = new List<RequireComponentData.RequireElement>();
            // A cost of 0 adds no requirement and leaves the requirement list empty.
            if (emblemInfo.essenceReqToNext > 0)
            {
                // With showOwn set to false, the requirement is always marked as not enough.
                bool isEnough = ItemBag.Instance.GetItemCount(emblemInfo.itemID) > 0 && showOwn;
                var element = new RequireComponentData.RequireElement(RequireComponentData.Requirement.ESSENCE,
                    emblemInfo.essenceReqToNext, 0, isEnough);

                elements.Add(element);
            }

            require.FeedData(new RequireComponentData(BagType.None, elements));

            // Deferred briefly so the table is repositioned after this frame's changes. The null
            // check covers a table that was destroyed in the meantime.
            Utils.ExecuteInSecs(0.01f, () =>
            {
                if (table != null)
                {
                    table.Reposition();
                }
            });

            scrollView = this.gameObject.GetComponentInParent<UIScrollView>();
            if (scrollView != null)
            {
                scrollView.ResetPosition();
            }
        }
        else
        {
            this.gameObject.SetActive(false);
            goEmptyBackground.SetActive(true);
        }
    }

    public void Dispose()
    {
        emblemEnhanceComponent.Dispose();
        benefitContent.Dispose();
    }
}
