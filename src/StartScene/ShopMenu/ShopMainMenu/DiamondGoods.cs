using UnityEngine;
using UnityEngine.UI;
using Common.Datacache;

namespace StartScene.ShopMenu.ShopMainMenu
{
    /// <summary>
    /// One diamond pack; tapping it buys the pack from the store.
    /// </summary>
    public class DiamondGoods : MonoBehaviour
    {
        public GameObject gainDiamondText;
        public GameObject priceText;

        private DiamondGoodsData goodsData;

        public void Refresh(DiamondGoodsData data)
        {
            goodsData = data;
            gainDiamondText.GetComponent<Text>().text = data.gainDiamond.ToString();
            // currency holds the pack's price.
            priceText.GetComponent<Text>().text = data.currency.ToString();
        }

        public void OnClicked()
        {
            // The store's purchase dialog takes the focus away from the game.
            StartScene.MainController.GetInstance().SetNeedRecordUnforcusTime(false);
            IAPController.GetInstance().BuyDiamond(goodsData.gainDiamond);
        }
    }
}
