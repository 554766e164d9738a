/*
 * Holds and shows the pending elf purchase. Refresh stores the goods and the payment choice and
 * shows the elf's name and the matching price. OkButton reads both back through GetGoodsData and
 * IsByGold, so Refresh has to run before the dialog is confirmed.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Datacache;
using Common.Elf_Chess;
using Common.Tool;

namespace StartScene.ShopMenu.PurchaseCheckMenu
{
    /// <summary>
    /// Confirms buying one elf with gold or with diamonds.
    /// </summary>
    [System.Serializable]
    public class PurchaseCheckMenuController
    {
        public GameObject self;
        public GameObject nameText;
        public GameObject priceText;

        /// <summary>
        /// Set only by Refresh, and null until the first call.
        /// </summary>
        private ElfGoodsData goodsData;
        private bool byGold;

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            self.SetActive(false);
        }

        public void ZoomIn()
        {
            self.GetComponent<Animator>().Play("ZoomIn");
        }

        public void ZoomOut()
        {
            self.GetComponent<Animator>().Play("ZoomOut");
        }

        public float GetZoomOutTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "ZoomOut");
        }

        public void Refresh(ElfGoodsData data, bool isByGold)
        {
            goodsData = data;
            byGold = isByGold;
            nameText.GetComponent<Text>().text = ElfDataController.GetInstance().GetElfData(data.typeId).typeName;
            // Gold shows the gold price, otherwise the diamond price is shown; each is followed by
            // its currency label.
            priceText.GetComponent<Text>().text = isByGold ? data.gold + " 丸幣" : data.diamond + " 丸鑽";
        }

        public ElfGoodsData GetGoodsData()
        {
            return goodsData;
        }

        public bool IsByGold()
        {
            return byGold;
        }
    }
}
