/*
 * Shows a personal honor count as a label next to the alliance honor texture, both redrawn each
 * time FeedData is called.
 */
using UnityEngine;

public class PersonalHonorRender : MonoBehaviour {
    public UITexture honorImage;
    public UILabel honorCount;

    private int count;
   
    public void FeedData(int count)
    {
        this.count = count;
        UpdateUI();
    }

    void UpdateUI()
    {
        BuilderFactory.Instance.HandyBuild(honorImage, "Texture/Alliance/alliance_honor");
        honorCount.text = count.ToString();
    }

}
