/*
 * A click on the backdrop plays the gift popup's ZoomOut and deactivates the popup once the
 * animation's length has passed. The delay uses a by-name Invoke that must match
 * CloseGiftPurchaseMenu.
 */
using UnityEngine;

/*
 * 遮罩，點了會關閉選單
 */
namespace StartScene.ShopMenu.GiftPurchaseMenu
{
    public class Mask : MonoBehaviour
    {
        public void OnClicked()
        {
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
