using UnityEngine;

namespace StartScene.ShopMenu.ShopMainMenu
{
    /// <summary>
    /// The pig gift in the shop; tapping it opens the gift popup.
    /// </summary>
    public class GiftGoods : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().giftPurchaseMenu.ResetAnimation();
            MainController.GetInstance().giftPurchaseMenu.Active();
            MainController.GetInstance().giftPurchaseMenu.ZoomIn();
        }
    }
}
