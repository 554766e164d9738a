/*
 * Singleton facade over DatacacheController that the home menu uses to read and change the cached
 * user, money, reward, preference and battle data. Most methods reach straight into
 * datacache.gameData or datacache.battleData, and several create a missing sub-object before
 * writing to it. File access here goes only through the preference save and the unlock-PvP marker
 * calls. The Record... methods build the ChessBattleData for a battle from the user profile and
 * the elf play list, so what they store is the profile as it was at the moment of the call.
 */
using System.Collections.Generic;
using Common.Datacache;
using Common.Tool;
using Common.Elf_Chess;
using Common.Level;
using Base;

namespace StartScene.HomeMenu
{
    [System.Serializable]
    public class DataController
    {
        /// <summary>
        /// Filled by GetInstance from DatacacheController.GetInstance; every other member
        /// dereferences it, so it must be set before they run.
        /// </summary>
        public DatacacheController datacache;

        private static DataController instance = null;

        public DataController()
        {

        }

        /// <summary>
        /// The instance is created on the first call, and datacache is checked on every call. A
        /// DataController whose datacache is null is therefore reconnected to the shared cache
        /// before it is returned.
        /// </summary>
        public static DataController GetInstance()
        {
            if(instance == null)
            {
                instance = new DataController();
            }
            if(instance.datacache == null)
            {
                instance.datacache = DatacacheController.GetInstance();
            }
            return instance;
        }

        public string GetName()
        {
            return datacache.gameData.user.name;
        }

        public int GetScore()
        {
            return datacache.gameData.user.score;
        }

        public LevelType GetLevel()
        {
            return (LevelType)datacache.gameData.user.level;
        }

        /// <summary>
        /// Points for a loss are 13 plus the Elo gap divided by 10, with integer truncation toward
        /// zero. Example: self 1250 against opponent 1100 gives 150 / 10 = 15, so 28; self 1100
        /// against 1250 gives -15, so -2. Any gap from -9 to 9 gives exactly 13. An opponent 130 to
        /// 139 above gives 0, and one 140 or more above gives a negative value.
        /// </summary>
        public int GetLoseEloAdjust(int opponentElo)
        {
            int selfElo = GetSelfElo();
            int interval = (selfElo - opponentElo) / 10;
            int eloAdjust = 13 + interval;
            return eloAdjust;
        }

        /// <summary>
        /// Elo is derived, not stored: level times 100 plus score. Level 3 with score 45 gives 345.
        /// A score of 100 or more gives the same value as a lower score at the next level: level 3
        /// with score 100 equals level 4 with score 0, which is 400.
        /// </summary>
        public int GetSelfElo()
        {
            int level = datacache.gameData.user.level;
            int score = datacache.gameData.user.score;
            return level * 100 + score;
        }

        public int GetLastBattleOpponentElo()
        {
            return datacache.gameData.user.lastBattleOpponentElo;
        }

        public void clearLastBattleOpponentElo()
        {
            datacache.gameData.user.lastBattleOpponentElo = 0;
        }

        /// <summary>
        /// When the flashing record is missing, it is created with playingPvE false. The first call
        /// on fresh data therefore returns false and leaves a non-null record behind instead of
        /// throwing.
        /// </summary>
        public bool GetIsPlayPvE()
        {
            if(datacache.gameData.flashing == null)
            {
                datacache.gameData.flashing = new FlashingData();
                datacache.gameData.flashing.playingPvE = false;
            }
            return datacache.gameData.flashing.playingPvE;
        }

        /// <summary>
        /// Returns false when no battle data exists yet, so it can be called before any battle mode
        /// is set.
        /// </summary>
        public bool IsPlayFriendPvP()
        {
            if(datacache.battleData == null)
            {
                return false;
            }
            if(datacache.battleData.battleMode == BattleMode.FriendPvP)
            {
                return true;
            }
            return false;
        }

        public bool IsPvPCasualMode()
        {
            return datacache.gameData.preference.isCasualPvP;
        }

        public void SetGold(int gold)
        {
            datacache.gameData.money.gold = gold;
        }

        public void SetLevelandScore(int level, int score)
        {
            datacache.gameData.user.level = level;
            datacache.gameData.user.score = score;
        }

        /// <summary>
        /// The reward record is created when missing, so setting the count works on fresh data.
        /// </summary>
        public void SetRewardTimes(int times)
        {
            if (datacache.gameData.reward == null)
            {
                datacache.gameData.reward = new BattleRewardData();
            }
            datacache.gameData.reward.rewardTimes = times;
        }

        /// <summary>
        /// This is the only setter here that saves to file right away. SetGold, SetLevelandScore
        /// and SetRewardTimes change only the in-memory cache.
        /// </summary>
        public void SetPvPCasualMode(bool setting)
        {
            datacache.gameData.preference.isCasualPvP = setting;
            datacache.SavePreferenceToFile();
        }

        public void RecordUserPlayPvEToFlash(bool play)
        {
            datacache.RecordUserPlayPvEToFlash(play);
        }

        /// <summary>
        /// The reward count for the user's current level comes from LevelDataController. Unlike
        /// SetRewardTimes, this method does not create gameData.reward, so the reward record must
        /// already exist.
        /// </summary>
        public void ResetRewardTimesByLevel()
        {
            LevelType level = (LevelType)datacache.gameData.user.level;
            int times = LevelDataController.GetInstance().GetLevelRewardTimes(level);
            datacache.gameData.reward.rewardTimes = times;
        }

        /// <summary>
        /// Counts filled slots in the elf play list, treating both -1 and 0 as empty. For example,
        /// {3, -1, 7, 0, 2} gives 3.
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
        /// Sums the consume cost of each slot with a positive type id. Ids that ElfDataController
        /// does not know are skipped rather than failing. Example: ids 4 and 9 with costs 2 and 3,
        /// plus a -1 slot, give 5.
        /// </summary>
        public int GetPlayElfConsume()
        {
            int[] elfPlayList = datacache.GetElfPlayList();
            int total = 0;
            for(int i = 0; i < elfPlayList.Length; i++)
            {
                int typeId = elfPlayList[i];
                if(typeId <= 0)
                {
                    continue;
                }
                Common.Elf_Chess.ElfData elfData = ElfDataController.GetInstance().GetElfData(typeId);
                if(elfData == null)
                {
                    continue;
                }
                total += elfData.consume;
            }
            return total;
        }

        public int GetStage()
        {
            return datacache.gameData.user.stage;
        }

        public int GetChapter()
        {
            return datacache.gameData.user.chapter;
        }

        /// <summary>
        /// One-shot check. It returns true only when the cached marker is exactly "unlock PvP" and
        /// then clears the marker, so later calls return false until RecordUnlockPvP writes it
        /// again.
        /// </summary>
        public bool IsShowUnLockPvP()
        {
            string opion = datacache.GetUnlockPvPCacheFromFile();
            if(opion == "unlock PvP")
            {
                datacache.ClearUnlockPvPCacheFromFile();
                return true;
            }
            else
            {
                return false;
            }
        }

        public ChessBattleData GetBattleData()
        {
            return datacache.battleData;
        }

        public void RecordUnlockPvP()
        {
            datacache.SaveUnlockPvPCacheToFile();
        }

        /// <summary>
        /// Replaces the battle data with a new ChessBattleData, dropping any mode, teams or elves
        /// recorded before.
        /// </summary>
        public void ResetBattleData()
        {
            datacache.battleData = new ChessBattleData();
        }

        /// <summary>
        /// Creates battle data when missing; otherwise it keeps the existing teams and elves and
        /// changes only the mode. SetBattleToPvE works the same way.
        /// </summary>
        public void SetBattleToPvP()
        {
            if(datacache.battleData == null)
            {
                datacache.battleData = new ChessBattleData();
            }
            datacache.battleData.battleMode = BattleMode.PvP;
        }

        public void SetBattleToPvE()
        {
            if(datacache.battleData == null)
            {
                datacache.battleData = new ChessBattleData();
            }
            datacache.battleData.battleMode = BattleMode.PvE;
        }

        /// <summary>
        /// Replaces all battle data for an AI challenge. The mode is PvE, with the chapter and
        /// stage codes from Config. The blue team gets the user's name, level and score. The red
        /// team is a fixed opponent named "AI" at BronzeLv3 with score 88.
        /// </summary>
        public void RecordChallengeAIBattle()
        {
            datacache.battleData = new ChessBattleData();
            datacache.battleData.battleMode = BattleMode.PvE;
            datacache.battleData.pveBattleData = new PvEBattleData();
            datacache.battleData.pveBattleData.chapter = Config.aiChallengeChapterCode;
            datacache.battleData.pveBattleData.stage = Config.aiChallengeStageCode;
            datacache.battleData.blueTeamUserData = new UserData();
            datacache.battleData.blueTeamUserData.name = datacache.gameData.user.name;
            datacache.battleData.blueTeamUserData.level = datacache.gameData.user.level;
            datacache.battleData.blueTeamUserData.score = datacache.gameData.user.score;
            datacache.battleData.redTeamUserData = new UserData();
            datacache.battleData.redTeamUserData.name = "AI";
            datacache.battleData.redTeamUserData.level = (int)LevelType.BronzeLv3;
            datacache.battleData.redTeamUserData.score = 88;
        }

        /// <summary>
        /// Sets up the same fixed AI opponent as RecordChallengeAIBattle, but with the chapter and
        /// stage the caller gives. It writes into blueTeamUserData without creating it, so that
        /// object must come with the new ChessBattleData.
        /// </summary>
        public void RecordPvEBattleChapterAndStage(int chapterIndex, int stageIndex)
        {
            datacache.battleData = new ChessBattleData();
            datacache.battleData.battleMode = BattleMode.PvE;
            datacache.battleData.pveBattleData = new PvEBattleData();
            datacache.battleData.pveBattleData.chapter = chapterIndex;
            datacache.battleData.pveBattleData.stage = stageIndex;
            datacache.battleData.blueTeamUserData.name = datacache.gameData.user.name;
            datacache.battleData.blueTeamUserData.level = datacache.gameData.user.level;
            datacache.battleData.blueTeamUserData.score = datacache.gameData.user.score;
            datacache.battleData.redTeamUserData = new UserData();
            datacache.battleData.redTeamUserData.name = "AI";
            datacache.battleData.redTeamUserData.level = (int)LevelType.BronzeLv3;
            datacache.battleData.redTeamUserData.score = 88;
        }

        /// <summary>
        /// Builds the blue team from the play list. Each used slot i becomes a BattleElfData with
        /// deck index and index i and the blue start position for slot i; a -1 slot stays null. The
        /// king is then written at Config.BattleKingIndex, and the user's profile fields are copied
        /// into blueTeamUserData last.
        /// </summary>
        public void RecordFightElfToBattleData()
        {
            if(datacache.battleData == null)
            {
                datacache.battleData = new ChessBattleData();
            }
            // The array has five entries, so every play-list index and Config.BattleKingIndex must
            // fall between 0 and 4.
            datacache.battleData.blueTeamElf = new BattleElfData[5];
            int[] elfPlayList = datacache.GetElfPlayList();
            List<Common.Datacache.ElfData> list = datacache.gameData.allElf.allElfData;
            // Owned elves are indexed by type id so each slot needs only one lookup. If a typeId
            // appears twice in allElfData, the later entry wins.
            Dictionary<int, Common.Datacache.ElfData> dictionary = new Dictionary<int, Common.Datacache.ElfData>();
            for(int i = 0; i < list.Count; i++)
            {
                int key = list[i].typeId;
                dictionary[key] = list[i];
            }
            for (int i = 0; i < elfPlayList.Length; i++)
            {
                int typeId = elfPlayList[i];
                // Only -1 marks an empty slot here. Any other id, including 0, must belong to an
                // owned elf, or the dictionary indexer throws KeyNotFoundException.
                if(typeId == -1)
                {
                    datacache.battleData.blueTeamElf[i] = null;
                }
                else
                {
                    Common.Datacache.ElfData elfData = dictionary[typeId];
                    BattleElfData battleElfData = new BattleElfData();
                    battleElfData.buff = new BattleElfBuffData[0];
                    battleElfData.deckIndex = i;
                    battleElfData.hpLoss = 0;
                    battleElfData.index = i;
                    battleElfData.isKonckOut = true;
                    battleElfData.position = Common.Tool.PositionTool.GetInstance().GetBattleElfStartPosition(Team.Blue, i, false);
                    battleElfData.name = elfData.name;
                    battleElfData.typeId = elfData.typeId;
                    datacache.battleData.blueTeamElf[i] = battleElfData;
                }
            }
            // The king has no deck slot (-1), an empty name and Config.KingElfId as its type. Its
            // start position is looked up for slot 5 with the king flag set.
            BattleElfData king = new BattleElfData();
            king.buff = new BattleElfBuffData[0];
            king.deckIndex = -1;
            king.hpLoss = 0;
            king.index = Config.BattleKingIndex;
            king.isKonckOut = false;
            king.position = Common.Tool.PositionTool.GetInstance().GetBattleElfStartPosition(Team.Blue, 5, true);
            king.name = string.Empty;
            king.typeId = Config.KingElfId;
            datacache.battleData.blueTeamElf[Config.BattleKingIndex] = king;
            UserData userData = datacache.gameData.user;
            datacache.battleData.blueTeamUserData.chapter = userData.chapter;
            datacache.battleData.blueTeamUserData.level = userData.level;
            datacache.battleData.blueTeamUserData.maxLevel = userData.maxLevel;
            datacache.battleData.blueTeamUserData.maxScore = userData.maxScore;
            datacache.battleData.blueTeamUserData.name = userData.name;
            datacache.battleData.blueTeamUserData.score = userData.score;
            datacache.battleData.blueTeamUserData.stage = userData.stage;
        }

        public void AddUserScore(int value)
        {
            datacache.AddUserScore(value);
        }

        public void SetSelfPvPID(string pPvPID)
        {
            datacache.SetSelfPvPID(pPvPID);
        }
    }
}
