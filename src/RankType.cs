    /// <summary>
    /// Week covers the current week, while History covers all time.
    /// </summary>
    public enum RankType
    {
        Week,//本周排名
        History //历史排名
    }
