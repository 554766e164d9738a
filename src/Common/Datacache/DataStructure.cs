/*
 * Serializable data records for the game's cached state: player profile, money, owned elves,
 * friends, preferences, pending purchase receipts, shop listings, and live chess battle state. A
 * typeId of -1 marks an empty elf slot; SlotData and ElfData convert between each other on that
 * basis. Most battle records implement ICloneable by copying their fields into a new instance, so
 * battle snapshots can be duplicated. Inside this namespace, ElfData and AllElfData resolve to the
 * types declared here, not the Common.Elf_Chess types with the same names, because C# prefers a
 * type from the enclosing namespace over one brought in by a using directive.
 */
using System;
using System.Collections.Generic;
using Common.Elf_Chess;
namespace Common.Datacache
{
    /// <summary>
    /// Top-level cache object. Its fields have no initializers, so each section stays null until
    /// some code assigns it. DatacacheController fills preference, user, money, reward, allElf and
    /// allFriend at separate times.
    /// </summary>
    [Serializable]
    public class GameData
    {
        public UserData user;
        public MoneyData money;
        public AllElfData allElf;
        public BattleRewardData reward;
        public AllFriendData allFriend;
        public PreferenceData preference;
        public FlashingData flashing;
    }

    [Serializable]
    public class UserData
    {
        public string name;
        public int score;
        public int level;
        public int maxScore;
        public int maxLevel;
        public int chapter;
        public int stage;
        public bool isCheckTerms;
        public int lastBattleOpponentElo;
    }

    [Serializable]
    public class MoneyData
    {
        public int gold;
        public int diamond;
    }

    [Serializable]
    public class ElfData
    {
        public int typeId;
        public string name;

        public ElfData(){}

        /// <summary>
        /// Copies only typeId and name. isEmpty is dropped, so a slot emptied by Clear becomes an
        /// ElfData with typeId -1.
        /// </summary>
        public ElfData(SlotData slotData)
        {
            this.typeId = slotData.typeId;
            this.name = slotData.name;
        }

        /// <summary>
        /// Same copy as the SlotData constructor, but it overwrites this existing instance instead
        /// of creating a new one.
        /// </summary>
        public void Set(SlotData slotData) {
            this.typeId = slotData.typeId;
            this.name = slotData.name;
        }
    }

    [Serializable]
    public class FriendData
    {
        public string mid;
        public string name;
        public int level;
        public int score;
    }

    [Serializable]
    public class PreferenceData
    {
        public bool isMusicOn;
        public bool isSoundOn;
        public int[] elfPlayList;
        public int elfSortType;
        /// <summary>
        /// The initializer makes a newly constructed PreferenceData default to casual PvP.
        /// </summary>
        public bool isCasualPvP = true;
    }

    [Serializable]
    public class FlashingData
    {
        public bool playingPvE;
    }

    [Serializable]
    public class AllPendingReceiptsData
    {
        public PendingReceiptData[] receipts;
    }

    /// <summary>
    /// storeType holds "GooglePlay" or "AppStore" when written by
    /// DatacacheController.WriteNewPendingReceiptsToFile.
    /// </summary>
    [Serializable]
    public class PendingReceiptData
    {
        public string storeType;
        public string productType; //商品類型: "Diamond", "Gift", "Elf"
        public string receipt;
    }

    [Serializable]
    public class BattleRewardData // 戰鬥獎勵數值
    {
        public int rewardTimes;
    }

    [Serializable]
    public class AllElfData // 精靈倉庫資料
    {
        public List<ElfData> allElfData;
    }

    [Serializable]
    public class AllFriendData
    {
        public List<FriendData> allFriendData;
    }

    /// <summary>
    /// One deck slot. typeId -1 together with isEmpty true means the slot holds no elf.
    /// </summary>
    [Serializable]
    public class SlotData : ICloneable
    {
        public bool isEmpty;
        public int typeId;
        public string name;
        public SlotData() {}
        /// <summary>
        /// isEmpty is derived only from typeId. For example, typeId -1 gives an empty slot, while
        /// any other value, including 0, gives a filled slot.
        /// </summary>
        public SlotData(ElfData elfData)
        {
            this.typeId = elfData.typeId;
            this.name = elfData.name;
            if(this.typeId != -1)
            {
                this.isEmpty = false;
            }
            else
            {
                this.isEmpty = true;
            }
        }

        /// <summary>
        /// Resets the slot to the empty convention (typeId -1, empty name) that the ElfData-based
        /// constructor also checks for.
        /// </summary>
        public void Clear()
        {
            this.isEmpty = true;
            this.typeId = -1;
            this.name = string.Empty;
        }

        public object Clone()
        {
            return new SlotData() {
                isEmpty = this.isEmpty,
                typeId = this.typeId,
                name = this.name
            };
        }
    }

    /// <summary>
    /// 商店商品列表 (由Server回傳)
    /// </summary>
    [Serializable]
    public class ShopData
    {
        public bool giftGoodsIsOpen;
        public bool elfGoodsIsOpen;
        public ElfGoodsData[] allElfGoodsData;
        public bool diamondGoodsIsOpen;
        public DiamondGoodsData[] allDiamondGoodsData;
    }

    [Serializable]
    public class DiamondGoodsData : ICloneable
    {
        public int gainDiamond;
        public int currency; //貨幣總類 0:Gold, 1:RMB

        /// <summary>
        /// 回傳目前DataStructure的複製實體
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new DiamondGoodsData()
            {
                gainDiamond = this.gainDiamond,
                currency = this.currency
            };
        }
    }

    [Serializable]
    public class ElfGoodsData : ICloneable
    {
        public int typeId;
        public int gold;
        public int diamond;
        /// <summary>
        /// 回傳目前DataStructure的複製實體
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new ElfGoodsData()
            {
                typeId = this.typeId,
                gold = this.gold,
                diamond = this.diamond
            };
        }
    }

    /// <summary>
    /// With these initializers a fresh instance is a PvE battle with Blue moving first, round 0, 60
    /// on each team's timer, and elf and obstacle arrays of length 0 rather than null.
    /// </summary>
    [Serializable]
    public class ChessBattleData
    {
        public BattleMode battleMode = BattleMode.PvE;
        public PvEBattleData pveBattleData = new PvEBattleData();
        public Team firstTeam = Team.Blue;
        public int round = 0;
        public int redTeamLastTime = 60;
        public int blueTeamLastTime = 60;
        public string selfPvPID;
        public string selfMid;
        public string friendMid;
        public UserData blueTeamUserData = new UserData();
        public UserData redTeamUserData = new UserData();
        public BattleScoreInfo blueTeamScoreInfo = new BattleScoreInfo();
        public BattleScoreInfo redTeamScoreInfo = new BattleScoreInfo();
        public BattleElfData[] blueTeamElf = new BattleElfData[0];
        public BattleElfData[] redTeamElf = new BattleElfData[0];
        public PositionData[] obstaclePosition = new PositionData[0];
    }

    [Serializable]    
    public class PvEBattleData
    {
        public int stage = 0;
        public int chapter = 0;
    }

    [Serializable]    
    public class BattleScoreInfo : ICloneable
    {
        public int winScore = 0;
        public int loseScore = 0;
        public object Clone()
        {
            return new BattleScoreInfo() {
                winScore = this.winScore,
                loseScore = this.loseScore
            };
        }
    }

    [Serializable]    
    public class BattleElfData : ICloneable
    {
        public int index;
        public int typeId;
        public string name;
        public int hpLoss;
        public bool isKonckOut;
        public int deckIndex;
        public PositionData position;
        public BattleElfBuffData[] buff;
        /// <summary>
        /// Value fields are copied and position gets its own PositionData. buff uses Array.Clone,
        /// which is shallow, so the new array holds the same BattleElfBuffData objects.
        /// string.Clone returns the same immutable string. name, position and buff must be
        /// non-null, or this throws NullReferenceException.
        /// </summary>
        public object Clone()
        {
            return new BattleElfData()
            {
                index = this.index,
                typeId = this.typeId,
                name = (string)this.name.Clone(),
                hpLoss = this.hpLoss,
                isKonckOut = this.isKonckOut,
                deckIndex = this.deckIndex,
                position = (PositionData) this.position.Clone(),
                buff = (BattleElfBuffData[]) this.buff.Clone()
            };
        }
    }

    [Serializable]    
    public class BattleElfBuffData : ICloneable
    {
        public string name;
        public int time;
        public Common.Elf_Chess.Attribute attribute;
        public int value;

        /// <summary>
        /// attribute is copied by assignment, so a reference-type Attribute would be shared between
        /// the copies.
        /// </summary>
        public object Clone()
        {
            return new BattleElfBuffData()
            {
                name = this.name,
                time = this.time,
                attribute = this.attribute,
                value = this.value
            };
        }
    }

    [Serializable]    
    public class BattleOpData
    {
        public bool isFinished;
        public int elfIndex;
        public int actionId;
        public PositionData movePosition;
    }

    [Serializable]    
    public class PlayerElfData
    {
        public int typeId;
        public string name;
        public PlayerElfData() {}
        public PlayerElfData(int pTypeId, string pName)
        {
            this.typeId = pTypeId;
            this.name = pName;
        }
    }

    [Serializable]
    public class PositionData : ICloneable
    {
        public int x;
        public int y;
        public PositionData() {}
        public PositionData(int px, int py)
        {
            this.x = px;
            this.y = py;
        }
        /// <summary>
        /// Field-by-field copy, used by BattleElfData.Clone so that a cloned elf does not share its
        /// position object.
        /// </summary>
        public object Clone()
        {
            return new PositionData() {
                x = this.x,
                y = this.y
            };
        }
    }
}
