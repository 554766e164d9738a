// Stand-in for the game's server: one player account as the server keeps it in memory.
using System.Collections.Generic;

namespace GameServer
{
    public class Account
    {
        public string UserID, Secret, Certificate = "", Mail = "", Password = "", Name = "", MID, PvPID = "", ElfSortType = "";
        public bool Confirmed, AcceptTerms;
        public int Level = 1, Score, MaxLevel = 1, MaxScore, Gold, Diamond, Chapter, Stage, LastBattleOpponentElo;
        public int RewardTimes;
        public string RewardDay = "";
        public SortedDictionary<int, string> Elves = new SortedDictionary<int, string>(); // owned type id -> name
        public List<string> Friends = new List<string>();                               // friends' MIDs
        public HashSet<string> OldCertificates = new HashSet<string>();
    }
}
