/*
 * One leaderboard entry as received and shown in a row; sorting compares Rank only, which
 * GetTotalPlayerDataPages relies on.
 */
using System;

namespace LeaderBoardSystem.Models
{
    [Serializable]
    public class LBPlayerData : IComparable<LBPlayerData>
    {
        private string id;
        private string avatarUrl;
        private string name;
        private int rank;
        private long score;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int Rank
        {
            get { return rank; }
            set { rank = value; }
        }

        public long Score
        {
            get { return score; }
            set { score = value; }
        }

        public string AvatarUrl
        {
            get { return avatarUrl; }
            set { avatarUrl = value; }
        }

        public int CompareTo(LBPlayerData other)
        {
            // Sorts by rank ascending, so rank 1 comes first; score and the other fields are
            // ignored, and other must not be null.
            return rank.CompareTo(other.Rank);
        }
    }
}
