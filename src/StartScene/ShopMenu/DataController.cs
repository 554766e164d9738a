/*
 * Holds the shop's catalogue state and carries out purchases against the player's cached game
 * data. One lazily created instance owns a ShopData, which the Make…GoodsData methods fill with
 * elf, diamond and gift goods and their open flags, and which the Is…Open and GetAll… accessors
 * then expose. Purchase methods read and change money and the owned elf list in
 * DatacacheController's gameData, then ask the currency block, the shop's elf block and the elf
 * menu's slot list to refresh. The Sort… methods swap in a reordered elf goods array, so
 * MakeElfGoodsData has to run before any sort or elf goods read.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using Base;
using Common.Datacache;
using Common.Elf_Chess;
using PrepareScene;
using StartScene.ElfMenu;

namespace StartScene.ShopMenu
{
    /// <summary>
    /// Not a MonoBehaviour. Instances built with the public constructor start with no ShopData, and
    /// only GetInstance creates one.
    /// </summary>
    public class DataController
    {
        /// <summary>
        /// Catalogue and open flags for the elf, diamond and gift blocks. The Make… methods and
        /// every sort assign new arrays here, so an array obtained earlier keeps its old contents
        /// and order.
        /// </summary>
        private ShopData shopData;

        private static DataController instance;
        public DataController()
        {
        }

        /// <summary>
        /// Creates the shared instance on first use, and separately creates a ShopData whenever it
        /// is missing, so shopData is non-null after this returns.
        /// </summary>
        public static DataController GetInstance()
        {
            if (instance == null)
            {
                instance = new DataController();
            }

            if (instance.shopData == null)
            {
                instance.shopData = new ShopData();
            }
                
            return instance;
        }

        public void SaveDataToFile()
        {
        }

        /// <summary>
        /// Reads the flag that MakeElfGoodsData sets to true once the elf goods array has been
        /// built.
        /// </summary>
        public bool IsElfBlockOpen()
        {
            return shopData.elfGoodsIsOpen;
        }

        /// <summary>
        /// Returns the stored array itself, not a copy. A later sort replaces it with a new array
        /// instead of reordering this one.
        /// </summary>
        public ElfGoodsData[] GetAllElfGoodsData()
        {
            return shopData.allElfGoodsData;
        }

        public bool IsDiamondBlockOpen()
        {
            return shopData.diamondGoodsIsOpen;
        }

        public DiamondGoodsData[] GetAllDiamondGoodsData()
        {
            return shopData.allDiamondGoodsData;
        }

        public bool IsGiftBlockOpen()
        {
            return shopData.giftGoodsIsOpen;
        }

        /*
         * 取得玩家擁有的精灵數量
         */
        public int GetPlayerAllElfNumber()
        {
            // Counts entries in the owned list, so a typeId stored twice counts twice.
            return DatacacheController.GetInstance().gameData.allElf.allElfData.Count;
        }

        /*
         * 刷新玩家擁有的精靈的Data
         */
        public void RefreshAllElfByAllTypeId(int[] allElfTypeId)
        {
            // Replaces the owned elf list with exactly one entry per given typeId, in the given
            // order. A name already stored for a typeId is kept.
            List<Common.Datacache.ElfData> originalAllElfData = DatacacheController.GetInstance().gameData.allElf.allElfData;

            //有效资料
            Dictionary<int, string> validElfData = new Dictionary<int, string>();
            // If the old list holds a typeId twice, the later entry's name wins because the
            // indexer overwrites the earlier one.
            for (int i = 0; i < originalAllElfData.Count; i++)
            {
                validElfData[originalAllElfData[i].typeId] = originalAllElfData[i].name;
            }

            List<Common.Datacache.ElfData> newAllElfData = new List<Common.Datacache.ElfData>();
            // Example: an old list of {3,"A"} and {5,"B"} with input [5,7] becomes {5,"B"} and
            // {7,""}, and typeId 3 is dropped. Repeated typeIds in the input each get their own
            // entry.
            for (int i = 0; i < allElfTypeId.Length; i++)
            {
                Common.Datacache.ElfData data = new Common.Datacache.ElfData();
                data.typeId = allElfTypeId[i];
                data.name = String.Empty;

                if (validElfData.ContainsKey(data.typeId))
                {
                    data.name = validElfData[data.typeId];
                }

                newAllElfData.Add(data);
            }

            // Assigns a new list object, so any reference to the old list held elsewhere stops
            // reflecting the owned elves.
            DatacacheController.GetInstance().gameData.allElf.allElfData = newAllElfData;

            // Reloads after the swap so the slot menu is rebuilt from the new list.
            ElfMenu.MainController.GetInstance().slotMenuController.Reload();
        }

        /// <summary>
        /// Overwrites the balance instead of adding to it, and unlike the purchase methods it does
        /// not call SaveDataToFile.
        /// </summary>
        public void SetGold(int gold)
        {
            DatacacheController.GetInstance().gameData.money.gold = gold;
            BaseUI.MainController.GetInstance().currencyBlock.RefreshGold();
        }

        public void SetDiamond(int diamond)
        {
            DatacacheController.GetInstance().gameData.money.diamond = diamond;
            BaseUI.MainController.GetInstance().currencyBlock.RefreshDiamond();
        }

        /// <summary>
        /// Passes straight through to the data cache and leaves the shop state untouched.
        /// </summary>
        public void WriteNewPendingReceiptsToFile(string productType, string receipt)
        {
            DatacacheController.GetInstance().WriteNewPendingReceiptsToFile(productType, receipt);
        }

        /*
         * 鑽石購買精靈
         */
        public void PurchaseElfByDiamond(ElfGoodsData data)
        {
            // A zero price marks the elf as not sold for diamonds. Without this check a zero price
            // would pass the balance test and hand the elf out for nothing.
            int consume = data.diamond;
            if (consume == 0)
            {
                //此精靈無法使用此方式購買
                return;
            }

            // A balance equal to the price is enough, and it leaves a balance of zero after the
            // deduction.
            if (DatacacheController.GetInstance().gameData.money.diamond < consume)
            {
                //鑽石不足
                return;
            }

            // Every early return happens before money changes, so a refused purchase leaves the
            // balance untouched.
            if (CheckElfExist(data))
            {
                //精靈已擁有，不可購買
                return;
            }

            //扣錢
            DatacacheController.GetInstance().gameData.money.diamond -= consume;
            // Refresh follows the deduction so the currency bar shows the new balance.
            BaseUI.MainController.GetInstance().currencyBlock.RefreshDiamond();

            // The new entry gets an empty name, the same value RefreshAllElfByAllTypeId gives to
            // typeIds it has no name for.
            Common.Datacache.ElfData elfData = new Common.Datacache.ElfData();
            elfData.typeId = data.typeId;
            elfData.name = String.Empty;

            DatacacheController.GetInstance().gameData.allElf.allElfData.Add(elfData);
            // Runs after the Add so the elf block sees the new elf as owned.
            MainController.GetInstance().shopMainMenu.RefreshElfBlock();

            SaveDataToFile();

            // Keeps the elf menu's slot list in step with the elf just added.
            ElfMenu.MainController.GetInstance().slotMenuController.Reload();
        }

        /*
         * 金幣購買精靈
         */
        public void PurchaseElfByGold(ElfGoodsData data)
        {
            // Follows the same steps as PurchaseElfByDiamond, using the gold price and balance. A
            // zero gold price turns off only this route, and the diamond route still works.
            int consume = data.gold;
            if (consume == 0)
            {
                //此精靈無法使用此方式購買
                return;
            }

            if (DatacacheController.GetInstance().gameData.money.gold < consume)
            {
                //金幣不足
                return;
            }

            if (CheckElfExist(data))
            {
                //精靈已擁有，不可購買
                return;
            }

            //扣錢
            DatacacheController.GetInstance().gameData.money.gold -= consume;
            BaseUI.MainController.GetInstance().currencyBlock.RefreshGold();

            Common.Datacache.ElfData elfData = new Common.Datacache.ElfData();
            elfData.typeId = data.typeId;
            elfData.name = String.Empty;

            DatacacheController.GetInstance().gameData.allElf.allElfData.Add(elfData);
            MainController.GetInstance().shopMainMenu.RefreshElfBlock();

            SaveDataToFile();

            ElfMenu.MainController.GetInstance().slotMenuController.Reload();
        }
        /*
         * 購買 100 鑽石
         */
        public void Purchase100Diamond()
        {
            // Adds the amount with no checks. 100 matches gainDiamond of the first entry built by
            // MakeDiamondGoodsData.
            DatacacheController.GetInstance().gameData.money.diamond += 100;
            BaseUI.MainController.GetInstance().currencyBlock.RefreshDiamond();
            SaveDataToFile();
        }

        /*
         * 購買 550 鑽石
         */
        public void Purchase550Diamond()
        {
            // 550 matches gainDiamond of the second diamond goods entry.
            DatacacheController.GetInstance().gameData.money.diamond += 550;
            BaseUI.MainController.GetInstance().currencyBlock.RefreshDiamond();
            SaveDataToFile();
        }

        /*
         * 購買 2500 鑽石
         */
        public void Purchase2500Diamond()
        {
            // 2500 matches gainDiamond of the third diamond goods entry.
            DatacacheController.GetInstance().gameData.money.diamond += 2500;
            BaseUI.MainController.GetInstance().currencyBlock.RefreshDiamond();
            SaveDataToFile();
        }

        /*
         * 購買 小猪猪Gift
         */
        public void PurchaseThreePigGift()
        {
            // 檢查沒有三隻豬一起的時候才能購買
            Common.Datacache.AllElfData gameAllElf = DatacacheController.GetInstance().gameData.allElf;
            // Owning any one of the Config.ThreePigElfId typeIds blocks the gift, not just owning
            // all of them. The return comes before any diamonds are granted.
            for (int elfIndex = 0; elfIndex < gameAllElf.allElfData.Count; elfIndex++)
            {
                for (int threePigIndex = 0; threePigIndex < Config.ThreePigElfId.Length; threePigIndex++)
                {
                    if (gameAllElf.allElfData[elfIndex].typeId == Config.ThreePigElfId[threePigIndex])
                    {
                        return;
                    }
                }
            }

            // 給鑽石
            DatacacheController.GetInstance().gameData.money.diamond += 888;
            // The diamond display refreshes as soon as the 888 is added, before the pigs join the
            // owned list.
            BaseUI.MainController.GetInstance().currencyBlock.RefreshDiamond();

            // 給小豬豬
            for (int i = 0; i < Config.ThreePigElfId.Length; i++)
            {
                // Adds each pig typeId once, in Config order. The check above ensures none of them
                // was owned before.
                Common.Datacache.ElfData elfData = new Common.Datacache.ElfData();
                elfData.typeId = Config.ThreePigElfId[i];
                elfData.name = String.Empty;

                DatacacheController.GetInstance().gameData.allElf.allElfData.Add(elfData);
            }
            // A single elf block refresh covers all the pigs added.
            MainController.GetInstance().shopMainMenu.RefreshElfBlock();
            SaveDataToFile();

            ElfMenu.MainController.GetInstance().slotMenuController.Reload();
        }

        /*
         * 確認精靈是否已經存在
         */
        public bool CheckElfExist(ElfGoodsData data)
        {
            // Does a linear scan that matches on typeId alone and ignores names. An empty owned
            // list returns false.
            List<Common.Datacache.ElfData> allElfData = DatacacheController.GetInstance().gameData.allElf.allElfData;

            for (int i = 0; i < allElfData.Count; i++)
            {
                int allElfTypeId = allElfData[i].typeId;

                if (allElfTypeId == data.typeId)
                {
                    return true;
                }
            }

            return false;
        }

        /*
         * 產生 精灵商品的內容
         */
        public void MakeElfGoodsData()
        {
            // Collects goods tier by tier with fixed prices: low costs 19 diamonds or 400 gold,
            // mid costs 49 or 1800, and high costs 99 or 3200.
            List<ElfGoodsData> allElfGoodsDataList = new List<ElfGoodsData>();

            // Low 精靈
            int[] allLowPriceElfTypeId = Config.LowPriceElfId;
            // The per-tier arrays only stage items, and only the list is stored. A tier with an
            // empty Config list adds nothing.
            ElfGoodsData[] allLowPriceGoodsData = new ElfGoodsData[allLowPriceElfTypeId.Length];
            for (int i = 0; i < allLowPriceElfTypeId.Length; i++)
            {
                allLowPriceGoodsData[i] = new ElfGoodsData();
                allLowPriceGoodsData[i].diamond = 19;
                allLowPriceGoodsData[i].gold = 400;
                allLowPriceGoodsData[i].typeId = allLowPriceElfTypeId[i];
                allElfGoodsDataList.Add(allLowPriceGoodsData[i]);
            }

            // Mid 精靈
            int[] allMidPriceElfTypeId = Config.MidPriceElfId;
            ElfGoodsData[] allMidPriceGoodsData = new ElfGoodsData[allMidPriceElfTypeId.Length];
            for (int i = 0; i < allMidPriceElfTypeId.Length; i++)
            {
                allMidPriceGoodsData[i] = new ElfGoodsData();
                allMidPriceGoodsData[i].diamond = 49;
                allMidPriceGoodsData[i].gold = 1800;
                allMidPriceGoodsData[i].typeId = allMidPriceElfTypeId[i];
                allElfGoodsDataList.Add(allMidPriceGoodsData[i]);
            }

            // High 精靈
            int[] allHighPriceElfTypeId = Config.HighPriceElfId;
            ElfGoodsData[] allHighPriceGoodsData = new ElfGoodsData[allHighPriceElfTypeId.Length];
            for (int i = 0; i < allHighPriceElfTypeId.Length; i++)
            {
                allHighPriceGoodsData[i] = new ElfGoodsData();
                allHighPriceGoodsData[i].diamond = 99;
                allHighPriceGoodsData[i].gold = 3200;
                allHighPriceGoodsData[i].typeId = allHighPriceElfTypeId[i];
                allElfGoodsDataList.Add(allHighPriceGoodsData[i]);
            }


            int totalSize = allLowPriceGoodsData.Length + allMidPriceGoodsData.Length + allHighPriceGoodsData.Length;
            // The tier order of this array is lost when the sort below replaces it.
            shopData.allElfGoodsData = allElfGoodsDataList.ToArray();

            // 預設用消耗順序得升方式排列
            SortElfGoodsByConsumeAsc();

            // Set only after the array exists, so an open elf block always has an array to read.
            shopData.elfGoodsIsOpen = true;
        }

        /*
         * 產生 钻石商品的內容
         */
        public void MakeDiamondGoodsData()
        {
            Debug.Log("Make Diamond Goods");
            // Always builds three goods. The loop index picks each currency and gainDiamond pair,
            // so index 1 gives currency 450 for 550 diamonds.
            DiamondGoodsData[] allGoodsData = new DiamondGoodsData[3];
            for (int i = 0; i < 3; i++)
            {
                DiamondGoodsData data = new DiamondGoodsData();

                switch (i)
                {
                    case 0:
                        data.currency = 90;
                        data.gainDiamond = 100;
                        break;
                    case 1:
                        data.currency = 450;
                        data.gainDiamond = 550;
                        break;
                    case 2:
                        data.currency = 1790;
                        data.gainDiamond = 2500;
                        break;
                }

                allGoodsData[i] = data;
            }
            shopData.allDiamondGoodsData = allGoodsData;

            // Opened only after the array is stored, as with the elf block.
            shopData.diamondGoodsIsOpen = true;
        }

        /*
         * 產生 礼物 商品的內容
         */
        public void MakeGiftGoodsData()
        {
            // Starts closed and opens only if the loop finds no pig typeId owned. This is the same
            // rule PurchaseThreePigGift uses to refuse the gift.
            shopData.giftGoodsIsOpen = false;

            // 检查有可能已经購買，连续三隻豬在一起的时候才适用
            Common.Datacache.AllElfData gameAllElf = DatacacheController.GetInstance().gameData.allElf;
            for (int elfIndex = 0; elfIndex < gameAllElf.allElfData.Count; elfIndex++)
            {
                for (int threePigIndex = 0; threePigIndex < Config.ThreePigElfId.Length; threePigIndex++)
                {
                    if (gameAllElf.allElfData[elfIndex].typeId == Config.ThreePigElfId[threePigIndex])
                    {
                        return;
                    }
                }
            }

            shopData.giftGoodsIsOpen = true;
        }
        /*
        * ---------以下工具-----------
        */

        public void SortElfGoodsByConsumeDesc()
        {
            // Copies the array into a list, sorts it, and stores a new array. The comparator
            // fetches both elves' data from ElfDataController on every comparison.
            List<ElfGoodsData> retList = new List<ElfGoodsData>(shopData.allElfGoodsData);

            retList.Sort((x, y) =>
            {
                int xConsume = ElfDataController.GetInstance().GetElfData(x.typeId).consume;
                int yConsume = ElfDataController.GetInstance().GetElfData(y.typeId).consume;

                if (xConsume == yConsume)
                {
                    // Equal consume falls back to typeId descending. For example, consume 2 with
                    // typeIds 4 and 9 puts 9 first.
                    return y.typeId.CompareTo(x.typeId);
                }

                // With yConsume compared first the order reverses, so the higher consume comes
                // first.
                return yConsume.CompareTo(xConsume);
            });

            shopData.allElfGoodsData = retList.ToArray();
        }

        /// <summary>
        /// Same as the descending sort except for the final comparison. The typeId tie-break is
        /// still descending.
        /// </summary>
        public void SortElfGoodsByConsumeAsc()
        {
            List<ElfGoodsData> retList = new List<ElfGoodsData>(shopData.allElfGoodsData);

            retList.Sort((x, y) =>
            {
                int xConsume = ElfDataController.GetInstance().GetElfData(x.typeId).consume;
                int yConsume = ElfDataController.GetInstance().GetElfData(y.typeId).consume;

                if (xConsume == yConsume)
                {
                    return y.typeId.CompareTo(x.typeId);
                }

                return xConsume.CompareTo(yConsume);
            });

            shopData.allElfGoodsData = retList.ToArray();
        }

        /// <summary>
        /// Price here means the diamond price only, and gold is never compared. Equal prices fall
        /// back to consume ascending and then typeId descending, even though this main order is
        /// descending. Example: 99 sorts before 49, and two 49-diamond elves with consume 3 and 5
        /// put consume 3 first.
        /// </summary>
        public void SortElfGoodsByPriceDesc()
        {
            List<ElfGoodsData> retList = new List<ElfGoodsData>(shopData.allElfGoodsData);

            retList.Sort((x, y) =>
            {
                int xPrice = x.diamond;
                int yPrice = y.diamond;

                if (xPrice == yPrice)
                {
                    int xConsume = ElfDataController.GetInstance().GetElfData(x.typeId).consume;
                    int yConsume = ElfDataController.GetInstance().GetElfData(y.typeId).consume;

                    if (xConsume == yConsume)
                    {
                        return y.typeId.CompareTo(x.typeId);
                    }

                    return xConsume.CompareTo(yConsume);
                }

                return yPrice.CompareTo(xPrice);
            });

            shopData.allElfGoodsData = retList.ToArray();
        }

        /// <summary>
        /// Ascending version of the price sort, with the same fallbacks. Only the final comparison
        /// is reversed.
        /// </summary>
        public void SortElfGoodsByPriceAsc()
        {
            List<ElfGoodsData> retList = new List<ElfGoodsData>(shopData.allElfGoodsData);

            retList.Sort((x, y) =>
            {
                int xPrice = x.diamond;
                int yPrice = y.diamond;

                if (xPrice == yPrice)
                {
                    int xConsume = ElfDataController.GetInstance().GetElfData(x.typeId).consume;
                    int yConsume = ElfDataController.GetInstance().GetElfData(y.typeId).consume;

                    if (xConsume == yConsume)
                    {
                        return y.typeId.CompareTo(x.typeId);
                    }

                    return xConsume.CompareTo(yConsume);
                }

                return xPrice.CompareTo(yPrice);
            });

            shopData.allElfGoodsData = retList.ToArray();
        }

        /// <summary>
        /// Sorts by attack ascending. Ties fall back to consume ascending, then typeId descending.
        /// </summary>
        public void SortElfGoodsByAttackAsc()
        {
            List<ElfGoodsData> retList = new List<ElfGoodsData>(shopData.allElfGoodsData);

            retList.Sort((x, y) =>
            {
                Common.Elf_Chess.ElfData xElfData = ElfDataController.GetInstance().GetElfData(x.typeId);
                Common.Elf_Chess.ElfData yElfData = ElfDataController.GetInstance().GetElfData(y.typeId);

                int xAttack = xElfData.attack;
                int yAttack = yElfData.attack;

                if (xAttack == yAttack)
                {
                    int xConsume = ElfDataController.GetInstance().GetElfData(x.typeId).consume;
                    int yConsume = ElfDataController.GetInstance().GetElfData(y.typeId).consume;

                    if (xConsume == yConsume)
                    {
                        return y.typeId.CompareTo(x.typeId);
                    }

                    return xConsume.CompareTo(yConsume);
                }

                return xAttack.CompareTo(yAttack);
            });

            shopData.allElfGoodsData = retList.ToArray();
        }

        /// <summary>
        /// Puts the higher attack first. The consume and typeId fallbacks keep their directions.
        /// </summary>
        public void SortElfGoodsByAttackDesc()
        {
            List<ElfGoodsData> retList = new List<ElfGoodsData>(shopData.allElfGoodsData);

            retList.Sort((x, y) =>
            {
                Common.Elf_Chess.ElfData xElfData = ElfDataController.GetInstance().GetElfData(x.typeId);
                Common.Elf_Chess.ElfData yElfData = ElfDataController.GetInstance().GetElfData(y.typeId);

                int xAttack = xElfData.attack;
                int yAttack = yElfData.attack;

                if (xAttack == yAttack)
                {
                    int xConsume = ElfDataController.GetInstance().GetElfData(x.typeId).consume;
                    int yConsume = ElfDataController.GetInstance().GetElfData(y.typeId).consume;

                    if (xConsume == yConsume)
                    {
                        return y.typeId.CompareTo(x.typeId);
                    }

                    return xConsume.CompareTo(yConsume);
                }

                return yAttack.CompareTo(xAttack);
            });

            shopData.allElfGoodsData = retList.ToArray();
        }

        /// <summary>
        /// Sorts by life ascending, with the same consume and typeId fallbacks as the attack sorts.
        /// </summary>
        public void SortElfGoodsByLifekAsc()
        {
            List<ElfGoodsData> retList = new List<ElfGoodsData>(shopData.allElfGoodsData);

            retList.Sort((x, y) =>
            {
                Common.Elf_Chess.ElfData xElfData = ElfDataController.GetInstance().GetElfData(x.typeId);
                Common.Elf_Chess.ElfData yElfData = ElfDataController.GetInstance().GetElfData(y.typeId);

                int xLife = xElfData.life;
                int yLife = yElfData.life;

                if (xLife == yLife)
                {
                    int xConsume = ElfDataController.GetInstance().GetElfData(x.typeId).consume;
                    int yConsume = ElfDataController.GetInstance().GetElfData(y.typeId).consume;

                    if (xConsume == yConsume)
                    {
                        return y.typeId.CompareTo(x.typeId);
                    }

                    return xConsume.CompareTo(yConsume);
                }

                return xLife.CompareTo(yLife);
            });

            shopData.allElfGoodsData = retList.ToArray();
        }

        /// <summary>
        /// Puts the higher life first. Ties still go to the lower consume, then the higher typeId.
        /// </summary>
        public void SortElfGoodsByLifekDesc()
        {
            List<ElfGoodsData> retList = new List<ElfGoodsData>(shopData.allElfGoodsData);

            retList.Sort((x, y) =>
            {
                Common.Elf_Chess.ElfData xElfData = ElfDataController.GetInstance().GetElfData(x.typeId);
                Common.Elf_Chess.ElfData yElfData = ElfDataController.GetInstance().GetElfData(y.typeId);

                int xLife = xElfData.life;
                int yLife = yElfData.life;

                if (xLife == yLife)
                {
                    int xConsume = ElfDataController.GetInstance().GetElfData(x.typeId).consume;
                    int yConsume = ElfDataController.GetInstance().GetElfData(y.typeId).consume;

                    if (xConsume == yConsume)
                    {
                        return y.typeId.CompareTo(x.typeId);
                    }

                    return xConsume.CompareTo(yConsume);
                }

                return yLife.CompareTo(xLife);
            });

            shopData.allElfGoodsData = retList.ToArray();
        }
    }
}
