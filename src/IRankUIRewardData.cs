/*
 * Rank reward data: top-one items, a long-to-long reward map and requirement texts.
 */
using System.Collections.Generic;

public interface IRankUIRewardData
{
    List<long> GetRankTopOneItems();

    Dictionary<long, long> GetRankTopOneRewardItems();

    List<string> GetRequirementDesc();
}
