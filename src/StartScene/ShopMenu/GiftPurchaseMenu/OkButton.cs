/*
 * Confirms the gift purchase. It clears the start scene's unfocus-time recording flag, asks
 * IAPController to buy the gift, then zooms the popup out and hides it when the animation ends.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using StartScene;
using StartScene.ShopMenu.ShopMainMenu;
/*
 * 购入精灵礼物，交由 IAP 处理
 */
namespace StartScene.ShopMenu.GiftPurchaseMenu
{
    public class OkButton : MonoBehaviour
    {
        public void OnClicked()
        {
            // Inside this namespace, a bare MainController resolves to the shop's MainController,
            // so the start scene's controller needs its full name here.
            StartScene.MainController.GetInstance().SetNeedRecordUnforcusTime(false);

            IAPController.GetInstance().BuyGift();

            MainController.GetInstance().giftPurchaseMenu.ZoomOut();
            
            float zoomOutTime = MainController.GetInstance().giftPurchaseMenu.GetZoomOutTime();

            Invoke("CloseGiftPurchaseMenu", zoomOutTime);
        }
        public void CloseGiftPurchaseMenu()
        {
            MainController.GetInstance().giftPurchaseMenu.Deactive();
        }
    }
}
