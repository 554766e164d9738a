/*
 * Keeps the game's in-memory state in a lazily created shared instance and persists parts of it
 * through FileController under fixed relative paths. Preferences are loaded on first access;
 * missing data is replaced by defaults and written back. Profile, money, elf and friend sections
 * are replaced wholesale from server payloads by the LoadDataFrom methods. Getters and setters
 * then read and modify gameData directly; apart from the music and sound toggles, they assume
 * those loaders have already run. A separate file-backed list of pending purchase receipts can be
 * read, appended to without duplicates, overwritten or cleared. battleData holds per-match
 * identifiers and is created on demand by its setters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Common.FileIO;
using Common.Api;
using Base;

namespace Common.Datacache
{
    public class DatacacheController
    {
        private static DatacacheController instance;

        /// <summary>
        /// Built in pieces: preference from file, and user, money, reward, allElf and allFriend
        /// from the LoadDataFrom methods. Any section not yet loaded is null.
        /// </summary>
        public GameData gameData;
        //場上對戰資料
        public ChessBattleData battleData;

        /// <summary>
        /// Paths are relative and are resolved by FileController's persistent-data methods.
        /// </summary>
        private static string preferenceFilePath = "Data/Preference/data.json";
        private static string unlockPvPFilePath = "Data/cache/unlockPvP.json";
        private static string pendingReceiptsFilePath = "Data/cache/pendingReceipts.json";

        public DatacacheController() {}

        /// <summary>
        /// 取得 DatacacheController 實體
        /// </summary>
        /// <returns>DatacacheController</returns>
        public static DatacacheController GetInstance()
        {
            //宣告一個 DatacacheController 型別的物件,將其 舊有或新建 的實體位址指派給它
            if(instance == null)
            {
                //如果 instance 為 null 則表示之前沒有建立 DatacacheController
                instance = new DatacacheController();
                // The first creation also loads preferences, so gameData is non-null once
                // GetInstance returns.
                instance.LoadPreferenceFromFile();
            }
            //回傳 DatacacheController 物件
            return instance;
        }

        public void LoadPreferenceFromFile()
        {
            string rawData = FileController.GetInstance().LoadJsonFromPersistentData(preferenceFilePath);
            // An empty read is treated as no saved preference. Defaults are built and saved
            // immediately, so the next launch finds a file.
            if(rawData == string.Empty)
            {
                LoadPreferenceWithOrigin();
                SavePreferenceToFile();
            }
            else
            {
                // The constructor sets nothing, so on the first load gameData can still be null
                // here.
                if(gameData == null)
                {
                    gameData = new GameData();
                }
                gameData.preference = JsonUtility.FromJson<PreferenceData>(rawData);
            }
        }

        public void SavePreferenceToFile()
        {
            string rawData = JsonUtility.ToJson(gameData.preference);
            FileController.GetInstance().WriteJsonToPersistentData(preferenceFilePath, rawData);
        }

        // cache檔案 - 開放PvP模式

        public void SaveUnlockPvPCacheToFile()
        {
            // The content is only a fixed marker text; only the presence of the file's content
            // matters to readers.
            FileController.GetInstance().WriteJsonToPersistentData(unlockPvPFilePath, "unlock PvP");
        }

        public string GetUnlockPvPCacheFromFile()
        {
            return FileController.GetInstance().LoadJsonFromPersistentData(unlockPvPFilePath);
        }

        public void ClearUnlockPvPCacheFromFile()
        {
            // Clearing writes an empty string rather than deleting the file.
            FileController.GetInstance().WriteJsonToPersistentData(unlockPvPFilePath, string.Empty);
        }

        // cache檔案 - IAP Pending收據

        public AllPendingReceiptsData GetPendingReceiptsFromFile()
        {
            // The result is never null and its receipts array is never null. An empty file, or
            // JSON that deserializes to null, yields an empty array.
            AllPendingReceiptsData allReceiptsData;
            string rawData = FileController.GetInstance().LoadJsonFromPersistentData(pendingReceiptsFilePath);
            if(rawData == string.Empty)
            {
                allReceiptsData = new AllPendingReceiptsData();
            }
            else
            {
                allReceiptsData = JsonUtility.FromJson<AllPendingReceiptsData>(rawData);
            }

            if(allReceiptsData == null)
            {
                allReceiptsData = new AllPendingReceiptsData();
            }

            if(allReceiptsData.receipts == null)
            {
                allReceiptsData.receipts = new PendingReceiptData[]{};
            }

            return allReceiptsData;
        }

        public void ClearPendingReceiptsFromFile()
        {   
            FileController.GetInstance().WriteJsonToPersistentData(pendingReceiptsFilePath, string.Empty);
        }

        public void WritePendingReceiptsToFile(AllPendingReceiptsData allPendingData)
        {
            string rawData = JsonUtility.ToJson(allPendingData);
            FileController.GetInstance().WriteJsonToPersistentData(pendingReceiptsFilePath, rawData);
        }

        public void WriteNewPendingReceiptsToFile(string productType, string receipt)
        {
            AllPendingReceiptsData allPendingData = GetPendingReceiptsFromFile();
            // Copied into a List so that a new entry can be appended before converting back to an
            // array.
            List<PendingReceiptData> newReceipts = new List<PendingReceiptData>(allPendingData.receipts);
            // A receipt string that is already stored makes the call return without writing, so
            // repeated reports of one purchase are kept once.
            for(int i = 0;i < newReceipts.Count;i++)
            {
                if(newReceipts[i].receipt == receipt)
                {
                    return;
                }
            }
            PendingReceiptData newReceiptData = new PendingReceiptData();
            newReceiptData.receipt = receipt;
            newReceiptData.productType = productType;
            // Android maps to GooglePlay and iPhone to AppStore. Every other platform, including
            // the editor, also records GooglePlay.
            if(Application.platform == RuntimePlatform.Android)
            {
                newReceiptData.storeType = "GooglePlay";
            }
            else if(Application.platform == RuntimePlatform.IPhonePlayer)
            {
                newReceiptData.storeType = "AppStore";
            }
            else
            {
                newReceiptData.storeType = "GooglePlay";
            }
            newReceipts.Add(newReceiptData);
            allPendingData.receipts = newReceipts.ToArray();
            string rawData = JsonUtility.ToJson(allPendingData);
            FileController.GetInstance().WriteJsonToPersistentData(pendingReceiptsFilePath, rawData);
        }

        /// <summary>
        /// Resets only the elf-related preferences and keeps the music and sound flags. Nothing is
        /// written; SavePreferenceToFile must follow to persist the change.
        /// </summary>
        public void ResetElfPreference()
        {
            if(gameData == null)
            {
                gameData = new GameData();
            }
            gameData.preference.elfSortType = 0;
            gameData.preference.elfPlayList = new int[]{-1,-1,-1};
            gameData.preference.isCasualPvP = true;
        }

        /// <summary>
        /// Replaces the whole PreferenceData with defaults: music and sound on, sort type 0, three
        /// empty slots, casual PvP.
        /// </summary>
        public void LoadPreferenceWithOrigin()
        {
            if(gameData == null)
            {
                gameData = new GameData();
            }
            gameData.preference = new PreferenceData();
            gameData.preference.isMusicOn = true;
            gameData.preference.isSoundOn = true;
            gameData.preference.elfSortType = 0;
            gameData.preference.elfPlayList = new int[]{-1,-1,-1};
            gameData.preference.isCasualPvP = true;
        }

        public void LoadDataFromBasicInfoData(PostBasicInfoData basicInfo)
        {
            if(gameData == null)
            {
                gameData = new GameData();
            }
                
            // All three sections are replaced, so any earlier values are discarded. reward gets a
            // default BattleRewardData with rewardTimes 0.
            gameData.user = new UserData();
            gameData.money = new MoneyData();
            gameData.reward = new BattleRewardData();

            gameData.user.name = basicInfo.Name;
            gameData.user.chapter = basicInfo.Chapter;
            gameData.user.stage = basicInfo.Stage;
            gameData.user.level = basicInfo.Level;
            gameData.user.maxLevel = basicInfo.MaxLevel;
            gameData.user.score = basicInfo.Score;
            gameData.user.maxScore = basicInfo.MaxScore;
            gameData.user.isCheckTerms = basicInfo.AcceptTerms;
            gameData.user.lastBattleOpponentElo = basicInfo.LastBattleOpponentElo;

            gameData.money.diamond = basicInfo.Diamond;
            gameData.money.gold = basicInfo.Gold;
        }

        public void LoadDataFromBasicElfData(PostBasicElfData basicElfData)
        {
            if(gameData == null)
            {
                gameData = new GameData();
            }

            // The owned-elf list is rebuilt from the server payload on every call rather than
            // merged.
            gameData.allElf = new AllElfData();
            gameData.allElf.allElfData = new List<ElfData>();

            for(int i=0; i < basicElfData.AllElfData.Length; i++)
            {
                ElfData elfData = new ElfData();
                elfData.name = basicElfData.AllElfData[i].Name;
                elfData.typeId = basicElfData.AllElfData[i].TypeID;
                gameData.allElf.allElfData.Add(elfData);
            }
        }

        public void LoadDataFromFriendListData(PostFriendListData postFriendListData)
        {
            if(gameData == null)
            {
                gameData = new GameData();
            }

            // Like the elf list, the friend list is rebuilt from scratch on each call.
            gameData.allFriend = new AllFriendData();
            gameData.allFriend.allFriendData = new List<FriendData>();
            for(int i=0; i < postFriendListData.FriendList.Length; i++)
            {
                FriendData fdata = new FriendData();
                fdata.mid = postFriendListData.FriendList[i].MID;
                fdata.name = postFriendListData.FriendList[i].Name;
                fdata.level = postFriendListData.FriendList[i].Level;
                fdata.score = postFriendListData.FriendList[i].Score;
                gameData.allFriend.allFriendData.Add(fdata);
            }
        }

        /* =======================  getter & setter ======================= */

        public void RecordUserPlayPvEToFlash(bool isPlay)
        {
            // This does nothing before any data is loaded, and it creates the flashing section on
            // first use.
            if(gameData == null)
            {
                return;
            }

            if(gameData.flashing == null)
            {
                gameData.flashing = new FlashingData();
            }
            gameData.flashing.playingPvE = isPlay;
        }

        /// <summary>
        /// These accessors dereference gameData.user, money or preference directly, so the matching
        /// loader must have run first.
        /// </summary>
        public bool GetUserCheckTerms()
        {
            return gameData.user.isCheckTerms;
        }

        public void SetUserCheckTerms()
        {
            gameData.user.isCheckTerms = true;
        }

        public string GetUserNickName()
        {
            return gameData.user.name;
        }

        public int GetGold()
        {
            return gameData.money.gold;
        }

        public int GetDiamond()
        {
            return gameData.money.diamond;
        }

        public void SetUserNickName(string nickName)
        {
            gameData.user.name = nickName;
        }

        public bool IsMusicOn()
        {
            return gameData.preference.isMusicOn;
        }

        public bool IsSoundOn()
        {
            return gameData.preference.isSoundOn;
        }

        /// <summary>
        /// Each audio toggle saves the preference file immediately, unlike SetElfPlayList and
        /// ResetElfPreference.
        /// </summary>
        public void TurnOnMusic()
        {
            gameData.preference.isMusicOn = true;
            SavePreferenceToFile();
        }
        public void TurnOffMusic()
        {
            gameData.preference.isMusicOn = false;
            SavePreferenceToFile();
        }
        public void TurnOnSound()
        {
            gameData.preference.isSoundOn = true;
            SavePreferenceToFile();
        }
        public void TurnOffSound()
        {
            gameData.preference.isSoundOn = false;
            SavePreferenceToFile();
        }

        public void SetElfPlayList(int elfId01, int elfId02, int elfId03)
        {
            // Always stores exactly three entries, whatever length the list had before.
            gameData.preference.elfPlayList = new int[]{elfId01, elfId02, elfId03};
        }

        public void RemoveNoExistElfFromPlayList()
        {
            AllElfData allGetElf = gameData.allElf;
            int[] elfPlayList = gameData.preference.elfPlayList;
            
            // A stored list of the wrong length, as after a change to Config.BattleElfNumber, is
            // reset to three empty slots and saved.
            if(elfPlayList.Length != Config.BattleElfNumber)
            {
                SetElfPlayList(-1,-1,-1);
                SavePreferenceToFile();
                return;
            }
            
            List<int> ownedElfTypeIds = new List<int>();
            for(int i=0; i < allGetElf.allElfData.Count; i++)
            {
                ownedElfTypeIds.Add(allGetElf.allElfData[i].typeId);
            }

            for(int i=0; i<elfPlayList.Length; i++)
            {
                // Ids of 0 or below count as empty and are normalized to -1. Ids not owned are
                // also cleared.
                if(elfPlayList[i] <= 0)
                { 
                    elfPlayList[i] = -1;
                }
                else if(!ownedElfTypeIds.Contains(elfPlayList[i]))
                {
                    elfPlayList[i] = -1;
                }                
            }

            // For example, a stored list {5, 0, 9} with owned typeIds {5, 7} becomes {5, -1, -1}
            // and is saved.
            SetElfPlayList(elfPlayList[0],elfPlayList[1],elfPlayList[2]);
            SavePreferenceToFile();
        }

        public int[] GetElfPlayList()
        {
            // Every read prunes the play list against owned elves and rewrites the preference
            // file.
            RemoveNoExistElfFromPlayList();
            return gameData.preference.elfPlayList;
        }

        public int GetUserElo()
        {
            // For example, level 4 with score 15 gives 415.
            return gameData.user.level * 100 + gameData.user.score;
        }

        public int GetUserLevel()
        {
            return gameData.user.level;
        }

        public int GetUserScore()
        {
            return gameData.user.score;
        }

        /// <summary>
        /// 加減分數
        /// </summary>
        /// <param name="value">正分數為增加，負分數為損失</param>
        public void AddUserScore(int value)
        {
            // A positive value is added and rolls over into at most one level, capped at level 15
            // with score 100. A negative value subtracts and can demote one level, but never below
            // level 1.
            if(value == 0)
            {
                return;
            }
            
            //增加分數
            if(value > 0)
            {
                //新增加的分數 加 舊有的分數
                if(gameData.user.score == 100 && gameData.user.level == 15)
                {
                    //若等級已經滿等，就不能增加分數
                    return;
                }

                gameData.user.score += value;

                // For example, level 3 with score 90 plus 25 gives 115, which becomes level 4 with
                // score 15. At level 15 the result is clamped to score 100.
                if(gameData.user.score >= 100)
                {
                    if(gameData.user.level >= 15)
                    {
                        gameData.user.level = 15;
                        gameData.user.score = 100;
                    }
                    else
                    {
                        gameData.user.score = gameData.user.score - 100;
                        gameData.user.level = gameData.user.level + 1;
                    }
                }
            }
            //減少分數
            else if(value < 0)
            {
                // At level 1 losses are ignored entirely, so the score is left unchanged.
                if(gameData.user.level <= 1)
                {
                    //若等級剩1，就不能再減少分數了
                    return;
                }

                if(value < 0)
                {
                    gameData.user.score += value;
                    // For example, level 5 with score 10 minus 35 gives -25, which becomes level 4
                    // with score 80. A score between -19 and -1 stays negative without demotion.
                    if(gameData.user.score <= -20)
                    {
                        gameData.user.score = 80;
                        gameData.user.level --;
                    }
                }
            }
        }

        public void SetFriendMid(string pMid)
        {
            // The battleData setters create it on demand, and the getters return an empty string
            // while it is still null.
            if(battleData == null)
            {
                battleData = new ChessBattleData();
            }
            battleData.friendMid = pMid;
        }

        public string GetFriendMid()
        {
            if(battleData == null)
            {
                return string.Empty;
            }
            return battleData.friendMid;
        }

        public void SetSelfMid(string pMid)
        {
            if(battleData == null)
            {
                battleData = new ChessBattleData();
            }
            battleData.selfMid = pMid;
        }

        public string GetSelfMid()
        {
            if(battleData == null)
            {
                return string.Empty;
            }
            return battleData.selfMid;
        }

        public void SetSelfPvPID(string pPvPID)
        {
            if(battleData == null)
            {
                battleData = new ChessBattleData();
            }
            battleData.selfPvPID = pPvPID;
        }

        public string GetSelfPvPID()
        {
            if(battleData == null)
            {
                return string.Empty;
            }
            return battleData.selfPvPID;
        }

        public List<ElfData> GetPlayElfDataList(bool includeKing)
        {
            List<ElfData> playElfDataList = new List<ElfData>();

            List<ElfData> allElfDataList = gameData.allElf.allElfData;
            int[] playElfTypeIdArray = gameData.preference.elfPlayList;

            // Indexes owned elves by typeId; if a typeId appears twice, the later entry wins.
            Dictionary<int, ElfData> elfDataMap = new Dictionary<int, ElfData>();
            for(int i=0; i<allElfDataList.Count; i++)
            {
                int typeId = allElfDataList[i].typeId;
                elfDataMap[typeId] = allElfDataList[i];
            }

            for(int i=0; i < playElfTypeIdArray.Length; i++)
            {
                int typeId = playElfTypeIdArray[i];

                // A null placeholder keeps each list index aligned with its deck slot.
                if(typeId == -1)
                {
                    //表示精靈槽是空的的
                    playElfDataList.Add(null);
                }
                else
                {
                    // An owned typeId is required here, or the indexer throws
                    // KeyNotFoundException. GetElfPlayList resets unowned ids to -1 beforehand.
                    ElfData playingElfData = elfDataMap[typeId];
                    // A new copy is returned, so callers can change the items without touching the
                    // cached elf list.
                    ElfData item = new ElfData();
                    item.name = playingElfData.name;
                    item.typeId = playingElfData.typeId;
                    playElfDataList.Add(item);
                }
            }

            // The king is appended after the slot entries, with an empty name and
            // Config.KingElfId.
            if(includeKing)
            {
                ElfData kingData = new ElfData();
                kingData.name = string.Empty;
                kingData.typeId = Config.KingElfId;
                playElfDataList.Add(kingData);
            }

            return playElfDataList;
        }
    }
}
