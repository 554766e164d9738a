using UnityEngine;
using UnityEngine.UI;
using Common.Datacache;
using Common.Pool;

namespace StartScene.ElfMenu.SlotMenu
{
    /// <summary>
    /// The three team slots and the reserve. Child i of playSlotGroup shows team slot i, child i of
    /// restSlotGroup shows reserve slot i; each slot object carries a Slot.
    /// </summary>
    [System.Serializable]
    public class SlotMenuController
    {
        public GameObject playSlotGroup;
        public GameObject restSlotGroup;
        public ObjectPool slotPool;
        public GameObject consumeText;

        /// <summary>
        /// Rebuilds the lists from the data cache (after a purchase or at start), then redraws.
        /// </summary>
        public void Reload()
        {
            DataController.GetInstance().LoadData();
            DataController.GetInstance().AutoSortRestSlot();
            Refresh();
        }

        public void Refresh()
        {
            DataController dataController = DataController.GetInstance();
            FillGroup(playSlotGroup, dataController.GetPlaySlotData());
            FillGroup(restSlotGroup, dataController.GetRestSlotData());
            // The consume is read from the cached team, so the team is written there first.
            dataController.SavePlayListData();
            consumeText.GetComponent<Text>().text = dataController.GetPlayElfConsume().ToString();
        }

        private void FillGroup(GameObject group, SlotData[] slots)
        {
            int createCount = slots.Length - group.transform.childCount;
            for (int i = 0; i < createCount; i++)
            {
                slotPool.GetObject().transform.SetParent(group.transform, false);
            }
            for (int i = 0; i < group.transform.childCount; i++)
            {
                GameObject obj = group.transform.GetChild(i).gameObject;
                obj.SetActive(i < slots.Length);
                if (i < slots.Length)
                {
                    obj.GetComponent<Slot>().Refresh(slots[i]);
                }
            }
        }

        public SlotData GetSlotDataByObject(GameObject slotObj)
        {
            int index = slotObj.transform.GetSiblingIndex();
            if (IsSlotInPlayGroup(slotObj))
            {
                return DataController.GetInstance().GetPlaySlotData(index);
            }
            if (IsChildOf(restSlotGroup, slotObj))
            {
                return DataController.GetInstance().GetRestSlotData(index);
            }
            return null;
        }

        public bool IsSlotInPlayGroup(GameObject slotObj)
        {
            return IsChildOf(playSlotGroup, slotObj);
        }

        private bool IsChildOf(GameObject group, GameObject slotObj)
        {
            for (int i = 0; i < group.transform.childCount; i++)
            {
                if (group.transform.GetChild(i).gameObject == slotObj)
                {
                    return true;
                }
            }
            return false;
        }

        public void RefreshSlotByTypeId(int typeId)
        {
            foreach (GameObject group in new GameObject[] { playSlotGroup, restSlotGroup })
            {
                for (int i = 0; i < group.transform.childCount; i++)
                {
                    GameObject obj = group.transform.GetChild(i).gameObject;
                    SlotData data = GetSlotDataByObject(obj);
                    if (data != null && data.typeId == typeId)
                    {
                        obj.GetComponent<Slot>().Refresh(data);
                    }
                }
            }
        }

        /// <summary>
        /// A team piece goes to the front of the reserve; a reserve piece goes to the first empty team
        /// slot (nothing happens while the team is full).
        /// </summary>
        public void MoveSlot(GameObject slotObj)
        {
            DataController dataController = DataController.GetInstance();
            SlotData data = GetSlotDataByObject(slotObj);
            if (data == null || data.isEmpty)
            {
                return;
            }
            if (IsSlotInPlayGroup(slotObj))
            {
                dataController.UpdatePlaySlotData(slotObj.transform.GetSiblingIndex(), dataController.GetEmptySlot());
                dataController.AddRestSlotDataToFirst(data);
            }
            else
            {
                int emptyIndex = dataController.GetAllElfTypeIdInPlayGroup(true).IndexOf(-1);
                if (emptyIndex < 0)
                {
                    return;
                }
                dataController.UpdatePlaySlotData(emptyIndex, data);
                dataController.RemoveRestSlot(dataController.GetIndexOfRestData(data));
            }
            Refresh();
        }
    }
}
