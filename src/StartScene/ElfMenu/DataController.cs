/*
 * Holds the elf menu's working state: a list of play slots and a list of rest slots, built from
 * the datacache and written back to it. LoadData must run before any method that reads playSlots
 * or restSlots, which start null. Play slots follow the cached play list in order, with empty
 * placeholder slots (typeId -1) for ids that match no owned elf; rest slots hold every owned elf
 * not in play. The menu edits these lists in place, and SaveData copies them back as the cached
 * elf list and a three-entry play list. GetInstance creates the shared instance lazily.
 */
using System.Collections.Generic;
using UnityEngine;
using Common.Datacache;
using Common.Elf_Chess;

namespace StartScene.ElfMenu{
    public class DataController
    {
        private DatacacheController datacache = null;
        private List<SlotData> playSlots = null;
        private List<SlotData> restSlots = null;
        // Singleton instance
        private static DataController instance = null;

        public static DataController GetInstance()
        {
            if(instance == null)
            {
                instance = new DataController();
                
            }
            // Checked on every call, not only at creation, so a null datacache reference is filled
            // in the next time the instance is fetched.
            if(instance.datacache == null)
            {
                instance.datacache = DatacacheController.GetInstance();
            }
            
            return instance;
        }

        public void LoadData()
        {
            Common.Datacache.AllElfData allElf = datacache.gameData.allElf;
            int[] playList = datacache.GetElfPlayList();

            playSlots = new List<SlotData>();
            restSlots = new List<SlotData>();
            // Maps typeId to slot; if two elves share a typeId, the later one wins.
            Dictionary<int, SlotData> dic = new Dictionary<int, SlotData>();
            for(int i = 0 ; i < allElf.allElfData.Count ; i++)
            {
                SlotData s = new SlotData(allElf.allElfData[i]);
                dic[s.typeId] = s;
            }
            // Build playSlots
            for(int i = 0 ; i < playList.Length ; i++)
            {
                int targetTypeId = playList[i];
                if(!dic.ContainsKey(targetTypeId))
                {
                    // Ids with no owned elf, including -1 placeholders, become empty slots so each
                    // play position keeps its index.
                    playSlots.Add(GetEmptySlot());
                }else
                {
                    // Play slots reuse the SlotData instances from dic, while rest slots below are
                    // built fresh.
                    playSlots.Add(dic[targetTypeId]);
                }
            }

            // build restSlots
            for(int i = 0 ; i < allElf.allElfData.Count ; i++)
            {
                SlotData s = new SlotData(allElf.allElfData[i]);
                // Any elf whose typeId appears in playSlots is skipped; e.g. owned ids 3, 5, 7
                // with play list {5, -1, 9} give playSlots [5, empty, empty] and restSlots [3, 7].
                if(IsSlotTypeIdInList(playSlots,s.typeId))
                {
                    continue;
                }else
                {
                    restSlots.Add(s);
                }
            }
        }

        /// <summary>
        /// Called from CloseElfMenu in MenuButtonController before the elf menu is deactivated.
        /// </summary>
        public void SaveData()
        {
            SaveAllElfData();
            SavePlayListData();
        }

        public void SaveAllElfData()
        {
            // Rest slots come before play slots, so the cached elf list is rebuilt in that order,
            // with empty slots dropped.
            List<SlotData> list = GetAllSlotList();
            List<Common.Datacache.ElfData> elfDataList = new List<Common.Datacache.ElfData>();
            for(int i = 0 ; i < list.Count ; i++)
            {
                if(list[i].isEmpty)
                {
                    continue;
                }else
                {
                    Common.Datacache.ElfData e = new Common.Datacache.ElfData(list[i]);
                    elfDataList.Add(e);
                }
            }
            // save elfDataList to datacache
            datacache.gameData.allElf.allElfData = new List<Common.Datacache.ElfData>(elfDataList);
        }

        public void SavePlayListData()
        {
            // Empty play slots become -1, so positions survive: play [5, empty] gives {5, -1} and
            // SetElfPlayList(5, -1, -1).
            List<int> playTypeIdList = GetAllElfTypeIdInPlayGroup(true);
            // save playTypeIdList to datacache
            if(playTypeIdList.Count == 0)
            {
                datacache.SetElfPlayList(-1,-1,-1);
            }else if(playTypeIdList.Count == 1)
            {
                datacache.SetElfPlayList(playTypeIdList[0],-1,-1);
            }else if(playTypeIdList.Count == 2)
            {
                datacache.SetElfPlayList(playTypeIdList[0],playTypeIdList[1],-1);
            }else
            {
                // With more than three entries only the first three are stored.
                datacache.SetElfPlayList(playTypeIdList[0],playTypeIdList[1],playTypeIdList[2]);
            }
        }

        public void SaveElfDataBySlot(SlotData slotData)
        {
            // Only the first cached entry with the slot's typeId is updated; nothing changes when
            // none matches.
            for(int i = 0 ; i < datacache.gameData.allElf.allElfData.Count ; i++)
            {
                if(datacache.gameData.allElf.allElfData[i].typeId == slotData.typeId)
                {
                    datacache.gameData.allElf.allElfData[i].Set(slotData);
                    return;
                }
            }
        }

        public int GetPlayElfConsume()
        {
            // Reads the saved play list from the datacache, not playSlots, so unsaved edits are
            // not counted.
            int[] list = datacache.GetElfPlayList();
            int sum = 0;
            for(int i = 0 ; i < list.Length ; i++)
            {
                int typeId = list[i];
                // Ids of 0 or below and ids unknown to ElfDataController add nothing; e.g. {5, -1,
                // 9} with elf 5 costing 3 and 9 unknown sums to 3.
                if(typeId <= 0)
                {
                    continue;
                }else
                {
                    Common.Elf_Chess.ElfData e = ElfDataController.GetInstance().GetElfData(typeId);
                    if(e == null)
                    {
                        continue;
                    }
                    sum+=e.consume;
                }
            }
            return sum;
        }

        public int GetAllElfNumber()
        {
            // Counts non-empty slots in both lists.
            return GetAllElfTypeId().Count;
        }

        public List<int> GetAllElfTypeId()
        {
            List<int> list = new List<int>();
            for(int i = 0 ; i < restSlots.Count ; i++)
            {
                if(restSlots[i].isEmpty)
                {
                    continue;
                }
                list.Add(restSlots[i].typeId);
            }
            for(int i = 0 ; i < playSlots.Count ; i++)
            {
                if(playSlots[i].isEmpty)
                {
                    continue;
                }
                list.Add(playSlots[i].typeId);
            }
            return list;
        }

        /// <summary>
        /// Returns the slot instances themselves, rest first then play, so changes made through the
        /// result reach the stored slots.
        /// </summary>
        public List<SlotData> GetAllSlotList()
        {
            // Need all playSlots and restSlots
            List<SlotData> list = new List<SlotData>();
            for(int i = 0 ; i < restSlots.Count ; i++)
            {
                if(restSlots[i].isEmpty)
                {
                    continue;
                }
                list.Add(restSlots[i]);
            }
            for(int i = 0 ; i < playSlots.Count ; i++)
            {
                if(playSlots[i].isEmpty)
                {
                    continue;
                }
                list.Add(playSlots[i]);
            }
            return list;
        }

        /// <summary>
        /// With includeEmtpy true, each empty slot adds -1 so list indices match play slot indices;
        /// otherwise empties are skipped.
        /// </summary>
        public List<int> GetAllElfTypeIdInPlayGroup(bool includeEmtpy)
        {
            List<int> list = new List<int>();
            for(int i = 0 ; i < playSlots.Count ; i++)
            {
                if(playSlots[i].isEmpty)
                {
                    if(includeEmtpy)
                    {
                        list.Add(-1);
                    }
                }else
                {
                    list.Add(playSlots[i].typeId);
                }
            }
            return list;
        }

        /// <summary>
        /// A null list counts as not containing the id.
        /// </summary>
        public bool IsSlotTypeIdInList(List<SlotData> list , int typeId)
        {
            if(list == null)
            {
                return false;
            }
            for(int i = 0 ; i < list.Count ; i++)
            {
                if(list[i].typeId == typeId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Its typeId of -1 matches the placeholder that GetAllElfTypeIdInPlayGroup and
        /// SavePlayListData write for empty slots.
        /// </summary>
        public SlotData GetEmptySlot()
        {
            SlotData s = new SlotData();
            s.isEmpty = true;
            s.typeId = -1;
            s.name = string.Empty;
            return s;
        }
        /// <summary>
        /// ToArray builds a new array, but its elements are the same SlotData objects held in
        /// playSlots.
        /// </summary>
        public SlotData[] GetPlaySlotData()
        {
            return playSlots.ToArray();
        }
        public SlotData[] GetRestSlotData()
        {
            return restSlots.ToArray();
        }
        /// <summary>
        /// Returns null for an out-of-range index instead of throwing.
        /// </summary>
        public SlotData GetPlaySlotData(int index)
        {
            if(index < 0 || index >= playSlots.Count)
            {
                return null;
            }
            return playSlots[index];
        }

        public SlotData GetRestSlotData(int index)
        {
            if(index < 0 || index >= restSlots.Count)
            {
                return null;
            }
            return restSlots[index];
        }

        public void UpdatePlaySlotData(int index , SlotData data)
        {
            if(index < 0 || index >= playSlots.Count)
            {
                return;
            }
            // Stores the result of data.Clone() rather than the caller's object.
            playSlots[index] = (SlotData)data.Clone();
        }

        public void UpdateRestSlotData(int index , SlotData data)
        {
            if(index < 0 || index >= restSlots.Count)
            {
                return;
            }
            // Passing an empty slot removes the entry, which shifts every later rest index down by
            // one.
            if(data.isEmpty)
            {
                restSlots.RemoveAt(index);
            }else{
                restSlots[index] = (SlotData)data.Clone();
            }
        }

        /// <summary>
        /// Out-of-range indices are ignored.
        /// </summary>
        public void RemoveRestSlot(int index)
        {
            if(index < 0 || index >= restSlots.Count)
            {
                return;
            }
            restSlots.RemoveAt(index);
        }

        /// <summary>
        /// Returns -1 when no rest slot matches data under SlotData's == operator.
        /// </summary>
        public int GetIndexOfRestData(SlotData data)
        {
            for(int i = 0 ; i < restSlots.Count ; i++)
            {
                if(data == restSlots[i])
                {
                    return i;
                }
            }
            return -1;
        }

        public void AddRestSlotDataToLast(SlotData data)
        {
            // Adds data itself, without the Clone used by the Update methods.
            restSlots.Add(data);
        }

        public void AddRestSlotDataToFirst(SlotData data)
        {
            restSlots.Insert(0,data);
        }

        /// <summary>
        /// Maps the saved preference code to a sort; 0 or any unknown code falls back to ascending
        /// consume, which then saves code 2.
        /// </summary>
        public void AutoSortRestSlot()
        {
            switch (datacache.gameData.preference.elfSortType)
            {
                case 1: // By consumeDesc
                    SortRestSlotByConsumeDesc();
                    break;
                case 2: // By consumeAsc
                    SortRestSlotByConsumeAsc();
                    break;
                case 3: // By hpDesc
                    SortRestSlotByLifeDesc();
                    break;
                case 4: // By hpAsc
                    SortRestSlotByLifeAsc();
                    break;
                case 5: // By attackDesc
                    SortRestSlotByAttackDesc();
                    break;
                case 6: // By attackAsc
                    SortRestSlotByAttackAsc();
                    break;
                default:
                    SortRestSlotByConsumeAsc();
                    break;
            }
        }

        public void SortRestSlotByConsumeDesc()
        {
            // Descending order comes from comparing y against x. List.Sort is not stable, so slots
            // with equal consume may change order between sorts.
            restSlots.Sort((x , y)=>{
                int xConsume = ElfDataController.GetInstance().GetElfData(x.typeId).consume;
                int yConsume = ElfDataController.GetInstance().GetElfData(y.typeId).consume;
                return yConsume.CompareTo(xConsume);
            });
            // Each sort writes its code back to the preference, so AutoSortRestSlot repeats the
            // last chosen order.
            datacache.gameData.preference.elfSortType = 1;
        }
        public void SortRestSlotByConsumeAsc()
        {
            restSlots.Sort((x , y)=>{
                int xConsume = ElfDataController.GetInstance().GetElfData(x.typeId).consume;
                int yConsume = ElfDataController.GetInstance().GetElfData(y.typeId).consume;
                return xConsume.CompareTo(yConsume);
            });
            datacache.gameData.preference.elfSortType = 2;
        }
        public void SortRestSlotByLifeDesc()
        {
            restSlots.Sort((x , y)=>{
                int xLife = ElfDataController.GetInstance().GetElfData(x.typeId).life;
                int yLife = ElfDataController.GetInstance().GetElfData(y.typeId).life;
                return yLife.CompareTo(xLife);
            });
            datacache.gameData.preference.elfSortType = 3;
        }
        public void SortRestSlotByLifeAsc()
        {
            restSlots.Sort((x , y)=>{
                int xLife = ElfDataController.GetInstance().GetElfData(x.typeId).life;
                int yLife = ElfDataController.GetInstance().GetElfData(y.typeId).life;
                return xLife.CompareTo(yLife);
            });
            datacache.gameData.preference.elfSortType = 4;
        }
        public void SortRestSlotByAttackDesc()
        {
            restSlots.Sort((x , y)=>{
                int xAttack = ElfDataController.GetInstance().GetElfData(x.typeId).attack;
                int yAttack = ElfDataController.GetInstance().GetElfData(y.typeId).attack;
                return yAttack.CompareTo(xAttack);
            });
            datacache.gameData.preference.elfSortType = 5;
        }
        public void SortRestSlotByAttackAsc()
        {
            restSlots.Sort((x , y)=>{
                int xAttack = ElfDataController.GetInstance().GetElfData(x.typeId).attack;
                int yAttack = ElfDataController.GetInstance().GetElfData(y.typeId).attack;
                return xAttack.CompareTo(yAttack);
            });
            datacache.gameData.preference.elfSortType = 6;
        }

        /// <summary>
        /// Renames every slot with this typeId in both lists; the cached elf list picks the name up
        /// only when SaveData runs.
        /// </summary>
        public void UpdateNameByTypeId(string name , int typeId)
        {
            for(int i = 0 ; i < restSlots.Count ; i++)
            {
                if(restSlots[i].typeId == typeId)
                {
                    restSlots[i].name = name;
                }
            }
            for(int i = 0 ; i < playSlots.Count ; i++)
            {
                if(playSlots[i].typeId == typeId)
                {
                    playSlots[i].name = name;
                }
            }
        }

        /// <summary>
        /// Searches rest slots before play slots and returns the first match, or an empty string
        /// when none has this typeId.
        /// </summary>
        public string GetElfNameByTypeId(int typeId)
        {
            for(int i = 0 ; i < restSlots.Count ; i++)
            {
                if(restSlots[i].typeId == typeId)
                {
                    return restSlots[i].name;
                }
            }
            for(int i = 0 ; i < playSlots.Count ; i++)
            {
                if(playSlots[i].typeId == typeId)
                {
                    return playSlots[i].name;
                }
            }
            return string.Empty;
        }
    }
}
