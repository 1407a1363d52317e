using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The player's bonus on a property (research, items, buildings... added up), as a fraction:
    /// 0.25 is +25%.
    /// </summary>
    public class BenefitData
    {
        public string id;
        public float total;
    }

    /// <summary>
    /// The player's bonuses by property id (table "benefit"). A property the server sent nothing
    /// for has no bonus: Get gives it with a total of 0.
    /// </summary>
    public class LocalBenefitDB
    {
        private Dictionary<string, BenefitData> _datas = new Dictionary<string, BenefitData>();

        public BenefitData Get(string id)
        {
            BenefitData data;
            if (!_datas.TryGetValue(id, out data))
            {
                data = new BenefitData();
                data.id = id;
            }
            return data;
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
                return;
            for (int i = 0; i < rows.Count; i++)
            {
                Hashtable row = rows[i] as Hashtable;
                string id = null;
                if (!DatabaseTools.UpdateData(row, "id", ref id))
                    continue;
                BenefitData data;
                if (!_datas.TryGetValue(id, out data))
                {
                    data = new BenefitData();
                    data.id = id;
                    _datas.Add(id, data);
                }
                // The bonus is the player's as a whole: owner 0, for every owner's cached values.
                if (DatabaseTools.UpdateData(row, "total", ref data.total) && GameEngine.IsAvailable)
                    GameEngine.Instance.events.Publish_onPropertyValueChanged(0, id);
            }
        }
    }
}
