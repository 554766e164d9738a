/*
 * Keeps the friend list and lineup helpers used by the friend menus, working directly on the
 * shared DatacacheController's gameData and battleData. GetInstance lazily creates one static
 * instance and attaches the datacache whenever it is missing. Friend rows are identified by mid.
 * The player's own row uses the mid "self" and is refreshed from the user's level, score and
 * nickname before the list is sorted for display. Most list methods expect allFriend and its list
 * to exist; only GetFriendDataList and MakeFakeFriendData create them when null.
 */
using System.Collections.Generic;
using UnityEngine;
using Common.Datacache;
using Common.Elf_Chess;
using Common.Level;

namespace StartScene.FriendMenu
{
    [System.Serializable]
    public class DataController
    {
        /// <summary>
        /// Shared cache that owns the friend list and battle data; filled in by GetInstance.
        /// </summary>
        public DatacacheController datacache;

        private static DataController instance;

        /// <summary>
        /// Returns the single instance, refilling datacache from DatacacheController.GetInstance
        /// whenever it is null, so a cleared reference is restored on the next call.
        /// </summary>
        public static DataController GetInstance()
        {
            if(instance == null)
            {
                instance = new DataController();
            }

            if(instance.datacache == null)
            {
                instance.datacache = Common.Datacache.DatacacheController.GetInstance();
            }

            return instance;
        }

        /// <summary>
        /// Fills an empty friend list with 50 generated rows: mids "0" to "49", levels 1 to 15 and
        /// scores 1 to 99, since Random.Range on ints excludes the upper bound. It then adds the
        /// self row and sorts. It returns at once if the list already has any entry.
        /// </summary>
        public void MakeFakeFriendData()
        {
            if(datacache.gameData.allFriend == null)
            {
                datacache.gameData.allFriend = new AllFriendData();
            }

            if(datacache.gameData.allFriend.allFriendData == null)
            {
                datacache.gameData.allFriend.allFriendData = new List<FriendData>();
            }

            if(datacache.gameData.allFriend.allFriendData.Count > 0)
            {
                return;
            }

            for(int i = 0; i < 50; i++)
            {
                FriendData friendData = new FriendData();
                friendData.mid = i.ToString();
                friendData.name = "TestName_" + i.ToString();
                friendData.level = UnityEngine.Random.Range(1, 16);
                friendData.score = UnityEngine.Random.Range(1, 100);

                datacache.gameData.allFriend.allFriendData.Add(friendData);
            }

            ResetAndAddSelfToFriendList();
            SortFriendListByLevelAndScore();
        }

        public List<FriendData> GetFriendDataList()
        {
            if(datacache.gameData.allFriend == null)
            {
                datacache.gameData.allFriend = new AllFriendData();
            }

            if(datacache.gameData.allFriend.allFriendData == null)
            {
                datacache.gameData.allFriend.allFriendData = new List<FriendData>();
            }

            return datacache.gameData.allFriend.allFriendData;
        }

        public void SortFriendListByLevelAndScore()
        {
            // Orders rows by level descending, then by score descending. For example, (5, 10), (5,
            // 40), (7, 1) sorts to (7, 1), (5, 40), (5, 10). List.Sort is unstable, so rows equal
            // in both keys keep no fixed order.
            datacache.gameData.allFriend.allFriendData.Sort(delegate(FriendData x, FriendData y)
            {
                int xLevel = x.level;
                int yLevel = y.level;

                int levelCompare = yLevel.CompareTo(xLevel);

                if(levelCompare == 0)
                {
                    int xScore = x.score;
                    int yScore = y.score;

                    levelCompare = yScore.CompareTo(xScore);
                }

                return levelCompare;
            });
        }

        /// <summary>
        /// Updates the first row with mid "self" in place from the user's current level, score and
        /// nickname. It appends a new self row only when none exists, so repeated calls do not add
        /// a second one.
        /// </summary>
        public void ResetAndAddSelfToFriendList()
        {
            for(int i = 0; i < datacache.gameData.allFriend.allFriendData.Count; i++)
            {
                if(datacache.gameData.allFriend.allFriendData[i].mid == "self")
                {
                    datacache.gameData.allFriend.allFriendData[i].level = datacache.GetUserLevel();
                    datacache.gameData.allFriend.allFriendData[i].score = datacache.GetUserScore();
                    datacache.gameData.allFriend.allFriendData[i].name = datacache.GetUserNickName();
                    return;
                }
            }

            FriendData friendData = new FriendData();
            friendData.mid = "self";
            friendData.level = datacache.GetUserLevel();
            friendData.score = datacache.GetUserScore();
            friendData.name = datacache.GetUserNickName();
            datacache.gameData.allFriend.allFriendData.Add(friendData);
        }

        /// <summary>
        /// Counts every row except the self row; 50 friends plus self gives 50.
        /// </summary>
        public int GetCurrentFriendNumber()
        {
            int number = 0;

            for(int i = 0; i < datacache.gameData.allFriend.allFriendData.Count; i++)
            {
                if(datacache.gameData.allFriend.allFriendData[i].mid != "self")
                {
                    number++;
                }
            }

            return number;
        }

        /// <summary>
        /// Ignores data whose mid is already listed, so adding the same friend twice leaves one
        /// row.
        /// </summary>
        public void AddFriendDataToLocalDatachache(FriendData data)
        {
            for(int i = 0; i < datacache.gameData.allFriend.allFriendData.Count; i++)
            {
                if(datacache.gameData.allFriend.allFriendData[i].mid == data.mid)
                {
                    return;
                }
            }

            datacache.gameData.allFriend.allFriendData.Add(data);
        }

        /// <summary>
        /// Removes only the first row with a matching mid; an unknown mid changes nothing.
        /// </summary>
        public void RemoveFriendDataFromLocalDatachache(string mid)
        {
            for(int i = 0; i < datacache.gameData.allFriend.allFriendData.Count; i++)
            {
                if(datacache.gameData.allFriend.allFriendData[i].mid == mid)
                {
                    datacache.gameData.allFriend.allFriendData.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Counts lineup slots holding an id other than -1 or 0; [3, -1, 0, 5] gives 2.
        /// </summary>
        public int GetCurrentFightElfNumber()
        {
            int number = 0;

            int[] elfPlayList = datacache.GetElfPlayList();

            for(int i = 0; i < elfPlayList.Length; i++)
            {
                if(elfPlayList[i] == -1 || elfPlayList[i] == 0)
                {
                    continue;
                }

                number++;
            }

            return number;
        }

        /// <summary>
        /// Sums the consume of each positive id that ElfDataController resolves; ids with no
        /// ElfData add nothing. For example, [3, -1, 5] with consumes 4 and 6 gives 10.
        /// </summary>
        public int GetPlayElfConsume()
        {
            int[] elfPlayList = datacache.GetElfPlayList();
            int consume = 0;

            for(int i = 0; i < elfPlayList.Length; i++)
            {
                int playElfID = elfPlayList[i];

                if(playElfID <= 0)
                {
                    continue;
                }

                Common.Elf_Chess.ElfData elfData = ElfDataController.GetInstance().GetElfData(playElfID);

                if(elfData == null)
                {
                    continue;
                }

                consume += elfData.consume;
            }

            return consume;
        }

        /// <summary>
        /// Replaces battleData outright, dropping whatever the last battle left in it.
        /// </summary>
        public void ResetBattleData()
        {
            datacache.battleData = new ChessBattleData();
        }

        /// <summary>
        /// Creates battleData if it is missing, so the mode can be set without a prior reset.
        /// </summary>
        public void SetBattleToFriendPvP()
        {
            if(datacache.battleData == null)
            {
                datacache.battleData = new ChessBattleData();
            }

            datacache.battleData.battleMode = BattleMode.FriendPvP;
        }

        public void SetSelfMid(string pMid)
        {
            datacache.SetSelfMid(pMid);
        }

        public void SetFriendMid(string pMid)
        {
            datacache.SetFriendMid(pMid);
        }

        public void SetSelfPvPID(string pPvPID)
        {
            datacache.SetSelfPvPID(pPvPID);
        }
    }
}
