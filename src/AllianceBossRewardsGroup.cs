/*
 * One reward group: the header strings go to an icon with no image, and the icon list data goes to
 * the list component.
 */
using UnityEngine;

public class AllianceBossRewardsGroup : MonoBehaviour
{
    public Icon icon;

    public IconListComponent ilc;

    public void SeedData(Data d)
    {
        icon.SetData(null, d.header);
        ilc.FeedData(d.ilcd);
    }
    
    public class Data
    {
        public string[] header;
        public IconListComponentData ilcd;
    }
}
