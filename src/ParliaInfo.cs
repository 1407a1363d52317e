/*
 * Shows one legend card. CreateParliament decodes the hashtable into LegendCardData, instantiates
 * a ParliamentHeroItem under scaleContainer to display it, and fills labels with the hero's name,
 * its score and the name of its parliament position. Reset destroys every such item under
 * scaleContainer.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DB;
using UI;
using I2.Loc;

public class ParliaInfo : MonoBehaviour {
 	public class Data
    {
        public Hashtable myLegend;
    	
    }

    public GameObject parliaContainer;
    public GameObject scaleContainer;
    public UILabel legendname;
    public UILabel level;
    public UILabel username;
    public UILabel score;
    private List<ParliamentHeroItem> _AllParliamentHeroItem = new List<ParliamentHeroItem>();
    public void SeedData(Hashtable myLegend,string _username)
    {
    	CreateParliament(myLegend,_username);
    }
    public void CreateParliament(Hashtable myLegend,string _username)
    {
        // The template is loaded on each call, and each call adds another item, so callers use
        // Reset to remove earlier ones.
        GameObject _HeroBookItemTemplate = AssetManager.Instance.HandyLoad("Prefab/UI/Common/ParliamentHeroItem", null) as GameObject;

        ParliamentHeroItem _Item = CreateHeroBookItem(_HeroBookItemTemplate);
        LegendCardData _LegendCardData = new LegendCardData();
        _LegendCardData.Decode(myLegend, 0);
        _Item.SetData(_LegendCardData);
        
        // The legend's id selects its parliament hero entry, whose position number, as a string,
        // is the key for the parliament entry; if that entry is missing, username keeps its
        // previous text.
        ParliamentHeroInfo _ParliamentHeroInfo = ConfigManager.inst.DB_ParliamentHero.Get(_LegendCardData.LegendId);
        ConfigParliament DB_Parliament = ConfigManager.inst.DB_Parliament;
        ParliamentInfo _ParliamentInfo;
        int i = _ParliamentHeroInfo.ParliamentPosition;
        _ParliamentInfo = DB_Parliament.Get(i.ToString());
        if (_ParliamentInfo != null)
        {
            username.text = _ParliamentInfo.Name;
        }
        legendname.text = _LegendCardData.HeroName;
        score.text = ScriptLocalization.GetWithPara("hero_score_level_num", new Dictionary<string, string> { { "0", _LegendCardData.Score.ToString() } });   
       

        _Item.ShowlabelLevel(true);
    }
     protected ParliamentHeroItem CreateHeroBookItem(GameObject _HeroBookItemTemplate)
        {
                GameObject _go = GameObject.Instantiate(_HeroBookItemTemplate) as GameObject;
                ParliamentHeroItem _HeroBookItem = _go.GetComponent<ParliamentHeroItem>();

                _AllParliamentHeroItem.Add(_HeroBookItem);

                // Parented to scaleContainer with unit scale and zero local position; Reset finds
                // items by searching that container.
                _go.transform.SetParent(scaleContainer.transform);
                _go.transform.localScale = Vector3.one;
                _go.transform.localPosition = Vector3.zero;

                return _HeroBookItem;
        }
    public void Reset()
        {
            // Passing true also includes inactive items.
            ParliamentHeroItem[] _AllHeroBookItem = scaleContainer.GetComponentsInChildren<ParliamentHeroItem>(true);
            foreach (ParliamentHeroItem _HeroBookItem in _AllHeroBookItem)
            {
                // Each item is detached before Destroy, which Unity defers to the end of the
                // frame, so the items leave the container at once.
                _HeroBookItem.transform.parent = null;
                GameObject.Destroy(_HeroBookItem.gameObject);
            }
        }




	
}
