using UnityEngine;

namespace StartScene.ShopMenu.ShopSortMenu
{
    /// <summary>
    /// Sorting of the elf goods: each SortNext applies the next of the eight orders (consume, price,
    /// attack, life; ascending then descending) and redraws the elf block.
    /// </summary>
    [System.Serializable]
    public class ShopSortMenuController
    {
        public GameObject self;

        // MakeElfGoodsData sorts by ascending consume, order 0.
        private int sortType;

        public void Deactive()
        {
            self.SetActive(false);
        }

        /// <summary>
        /// The goods were remade in consume order, so the orders start over.
        /// </summary>
        public void ResetSort()
        {
            sortType = 0;
        }

        public void SortNext()
        {
            sortType = (sortType + 1) % 8;
            DataController dataController = DataController.GetInstance();
            switch (sortType)
            {
                case 0: dataController.SortElfGoodsByConsumeAsc(); break;
                case 1: dataController.SortElfGoodsByConsumeDesc(); break;
                case 2: dataController.SortElfGoodsByPriceAsc(); break;
                case 3: dataController.SortElfGoodsByPriceDesc(); break;
                case 4: dataController.SortElfGoodsByAttackAsc(); break;
                case 5: dataController.SortElfGoodsByAttackDesc(); break;
                case 6: dataController.SortElfGoodsByLifekAsc(); break;
                case 7: dataController.SortElfGoodsByLifekDesc(); break;
            }
            MainController.GetInstance().shopMainMenu.RefreshElfBlock();
        }
    }
}
