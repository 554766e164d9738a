/*
 * Shows one shop elf and opens the dialogs about it. Refresh looks the elf up by its typeId for
 * the name and icon, shows both prices, and marks the elf as owned when DataController already has
 * it. A tap opens the elf info menu. The price buttons open the purchase check with the same goods
 * data and the chosen currency.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Datacache;
using Common.Elf_Chess;
using Common.AssetsBundleManager;

namespace StartScene.ShopMenu.ShopMainMenu
{
    /// <summary>
    /// One elf for sale: tapping it shows the elf's info; its two price buttons open the purchase
    /// check for gold or for diamonds.
    /// </summary>
    public class ElfGoods : MonoBehaviour
    {
        public GameObject nameText;
        public GameObject elfIcon;
        public GameObject goldText;
        public GameObject diamondText;
        public GameObject ownedText;

        /// <summary>
        /// Set by Refresh; every tap handler reads it, so Refresh must run before the row is used.
        /// </summary>
        private ElfGoodsData goodsData;

        public void Refresh(ElfGoodsData data)
        {
            goodsData = data;
            Common.Elf_Chess.ElfData elfData = ElfDataController.GetInstance().GetElfData(data.typeId);
            nameText.GetComponent<Text>().text = elfData.typeName;
            elfIcon.GetComponent<Image>().sprite = ElfAssetsBundle.GetBundle().LoadAsset<Sprite>(elfData.imagePath);
            goldText.GetComponent<Text>().text = data.gold.ToString();
            diamondText.GetComponent<Text>().text = data.diamond.ToString();
            ownedText.SetActive(DataController.GetInstance().CheckElfExist(data));
        }

        public void OnClicked()
        {
            MainController.GetInstance().elfInfoMenu.Active();
            MainController.GetInstance().elfInfoMenu.Refresh(goodsData.typeId);
            MainController.GetInstance().elfInfoMenu.ZoomIn();
        }

        public void OnGoldClicked()
        {
            OpenPurchaseCheck(true);
        }

        public void OnDiamondClicked()
        {
            OpenPurchaseCheck(false);
        }

        private void OpenPurchaseCheck(bool byGold)
        {
            // Each dialog is made active before Refresh and ZoomIn, so its contents are filled in
            // and its Animator can play.
            MainController.GetInstance().purchaseCheckMenu.Active();
            MainController.GetInstance().purchaseCheckMenu.Refresh(goodsData, byGold);
            MainController.GetInstance().purchaseCheckMenu.ZoomIn();
        }
    }
}
