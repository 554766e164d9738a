using UnityEngine;
using Common.Datacache;

namespace StartScene.ElfMenu.SlotMenu
{
    /// <summary>
    /// The reserve's sort button: each tap sorts the reserve by the next of the six orders
    /// (consume, life, attack; descending then ascending), which is kept as the sort preference.
    /// </summary>
    public class SortButton : MonoBehaviour
    {
        public void OnClicked()
        {
            PreferenceData preference = DatacacheController.GetInstance().gameData.preference;
            preference.elfSortType = preference.elfSortType % 6 + 1;
            DataController.GetInstance().AutoSortRestSlot();
            MainController.GetInstance().slotMenuController.Refresh();
        }
    }
}
