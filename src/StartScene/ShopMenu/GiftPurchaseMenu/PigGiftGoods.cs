/*
 * Clicking a pig icon in the gift opens the elf info popup for the inspector-set elfId. It plays
 * the slot click sound, shows the popup, fills it, then starts ZoomIn.
 */
using UnityEngine;
using PrepareScene;
/*
 * 点击小猪礼物中的精灵图示时，开启精灵资讯选单
 */
namespace StartScene.ShopMenu.GiftPurchaseMenu
{
    public class PigGiftGoods : MonoBehaviour
    {
        public int elfId;
        public void OnClicked()
        {
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().elfSlotClick);
            MainController.GetInstance().elfInfoMenu.Active();
            MainController.GetInstance().elfInfoMenu.Refresh(this.elfId);
            MainController.GetInstance().elfInfoMenu.ZoomIn();
        }

    }
}
