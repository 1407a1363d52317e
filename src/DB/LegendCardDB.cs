using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The legend cards of the players the client knows, keyed by card_id.
    /// </summary>
    public class LegendCardDB : BaseDB<LegendCardData>
    {
        protected override string KeyName
        {
            get { return "card_id"; }
        }

        /// <summary>
        /// The cards of that player, in card id order.
        /// </summary>
        public List<LegendCardData> GetLegendCardDataListByUid(long uid)
        {
            List<LegendCardData> list = new List<LegendCardData>();
            foreach (LegendCardData data in _datas.Values)
            {
                if (data.uid == uid)
                    list.Add(data);
            }
            list.Sort((a, b) => a.cardId.CompareTo(b.cardId));
            return list;
        }
    }
}
