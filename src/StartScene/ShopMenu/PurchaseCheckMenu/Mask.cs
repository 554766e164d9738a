using UnityEngine;

namespace StartScene.ShopMenu.PurchaseCheckMenu
{
    /// <summary>
    /// Tapping outside the purchase check cancels it: zoom out, then hide.
    /// </summary>
    public class Mask : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().purchaseCheckMenu.ZoomOut();
            Invoke("ClosePurchaseCheckMenu", MainController.GetInstance().purchaseCheckMenu.GetZoomOutTime());
        }

        private void ClosePurchaseCheckMenu()
        {
            MainController.GetInstance().purchaseCheckMenu.Deactive();
        }
    }
}
