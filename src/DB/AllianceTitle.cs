namespace DB
{
    /// <summary>
    /// The member titles of an alliance: 1 to 4 are the ranks R1 to R4, 6 is the leader (R5)
    /// and 5 the member standing in for the leader.
    /// </summary>
    public static class AllianceTitle
    {
        public const int LEADER = 6;
        /// <summary>
        /// The member standing in for the leader.
        /// </summary>
        public const int TEMP_LEADER = 5;

        /// <summary>
        /// The rank label of a title: "R1".."R4", and "R5" for the leader.
        /// </summary>
        public static string TitleToRank(int title)
        {
            int rank = title == LEADER ? 5 : title;
            return "R" + rank;
        }
    }
}
