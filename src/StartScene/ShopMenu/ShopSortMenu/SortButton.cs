using UnityEngine;

namespace StartScene.ShopMenu.ShopSortMenu
{
    /// <summary>
    /// The shop's sort button: each tap sorts the elf goods by the next order.
    /// </summary>
    public class SortButton : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().shopSortMenu.SortNext();
        }
    }
}
