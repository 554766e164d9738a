/*
 * Draws the shop's goods from DataController's lists and plays the panel's MoveIn and MoveOut
 * animations. Refresh can first have DataController rebuild the elf, diamond and gift goods and
 * reset the sort menu's order. It then draws the elf block through RefreshElfBlock, which the sort
 * menu also calls on its own after each re-sort, and draws the diamond and gift blocks directly.
 * Each block is shown or hidden as DataController reports it open. Its group is topped up from a
 * pool, and goods i is handed to child i.
 */
using UnityEngine;
using Common.Datacache;
using Common.Pool;
using Common.Tool;

namespace StartScene.ShopMenu.ShopMainMenu
{
    /// <summary>
    /// The shop's goods list: elf goods (gold and diamond prices), diamond packs and, while no pig is
    /// owned, the pig gift. Child i of a goods group shows goods i.
    /// </summary>
    [System.Serializable]
    public class ShopMainMenuController
    {
        public GameObject self;
        public GameObject elfBlock;
        public GameObject elfGoodsGroup;
        public ObjectPool elfGoodsPool;
        public GameObject diamondBlock;
        public GameObject diamondGoodsGroup;
        public ObjectPool diamondGoodsPool;
        public GameObject giftBlock;

        public void Active()
        {
            self.SetActive(true);
        }

        public void MoveIn()
        {
            self.GetComponent<Animator>().Play("MoveIn");
        }

        public void MoveOut()
        {
            self.GetComponent<Animator>().Play("MoveOut");
        }

        public float GetMoveInTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "MoveIn");
        }

        public float GetMoveOutTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "MoveOut");
        }

        public void Init()
        {
            // Created here so the store is ready before the first purchase.
            IAPController.GetInstance();
            // True here, so the first draw builds the goods lists instead of reading whatever
            // DataController already holds.
            Refresh(true);
        }

        /// <summary>
        /// remakeGoods rebuilds the goods (the default sort, the gift's availability) before drawing.
        /// </summary>
        public void Refresh(bool remakeGoods)
        {
            DataController dataController = DataController.GetInstance();
            if (remakeGoods)
            {
                dataController.MakeElfGoodsData();
                MainController.GetInstance().shopSortMenu.ResetSort();
                dataController.MakeDiamondGoodsData();
                dataController.MakeGiftGoodsData();
            }
            RefreshElfBlock();
            DiamondGoodsData[] diamondGoods = dataController.GetAllDiamondGoodsData();
            diamondBlock.SetActive(dataController.IsDiamondBlockOpen());
            FillGroup(diamondGoodsGroup, diamondGoodsPool, diamondGoods.Length);
            for (int i = 0; i < diamondGoods.Length; i++)
            {
                // GetChild(i) exists because FillGroup has just made at least as many children as
                // there are goods.
                diamondGoodsGroup.transform.GetChild(i).GetComponent<DiamondGoods>().Refresh(diamondGoods[i]);
            }
            giftBlock.SetActive(dataController.IsGiftBlockOpen());
        }

        public void RefreshElfBlock()
        {
            ElfGoodsData[] elfGoods = DataController.GetInstance().GetAllElfGoodsData();
            elfBlock.SetActive(DataController.GetInstance().IsElfBlockOpen());
            FillGroup(elfGoodsGroup, elfGoodsPool, elfGoods.Length);
            for (int i = 0; i < elfGoods.Length; i++)
            {
                elfGoodsGroup.transform.GetChild(i).GetComponent<ElfGoods>().Refresh(elfGoods[i]);
            }
        }

        private void FillGroup(GameObject group, ObjectPool pool, int count)
        {
            // FillGroup only ever adds: with 5 children and 3 goods, createCount is -2, no item is
            // made, and children 3 and 4 are left as they were.
            int createCount = count - group.transform.childCount;
            for (int i = 0; i < createCount; i++)
            {
                // Passing false keeps the item's local position, rotation and scale under its new
                // parent.
                pool.GetObject().transform.SetParent(group.transform, false);
            }
        }
    }
}
