/*
 * Entry point of the shop screen, holding the sub-menu controllers wired in the inspector. Init
 * and Refresh both show the main shop menu and hide the elf info, sort and purchase check popups.
 * They differ in whether the main menu is initialised or refreshed. Scene move-in and move-out,
 * and their timings, are delegated to the main shop menu.
 */
using UnityEngine;
using Common.Datacache;
using StartScene.ShopMenu.ShopMainMenu;
using StartScene.ShopMenu.ElfInfoMenu;
using StartScene.ShopMenu.PurchaseCheckMenu;
using StartScene.ShopMenu.GiftPurchaseMenu;
using StartScene.ShopMenu.ShopSortMenu;

namespace StartScene.ShopMenu
{
    public class MainController : MonoBehaviour
    {
        public GameObject self;

        public ShopMainMenuController shopMainMenu;
        public ElfInfoMenuController elfInfoMenu;
        public PurchaseCheckMenuController purchaseCheckMenu;
        public GiftPurchaseMenuController giftPurchaseMenu;
        public ShopSortMenuController shopSortMenu;

        public static MainController GetInstance()
        {
            // Searches the scene on every call instead of caching the result. FindObjectOfType
            // skips inactive objects, so this returns null when no active MainController exists.
            return FindObjectOfType<MainController>();
        }
        public void Active()
        {
            self.SetActive(true);
        }
        public void Deactive()
        {
            self.SetActive(false);
        }
        public bool IsActive()
        {
            return self.activeSelf;
        }
        // =========================
        // Scene Move In
        public void MoveIn()
        {
            shopMainMenu.MoveIn();
        }
        public void MoveOut()
        {
            shopMainMenu.MoveOut();
        }
        public float GetMoveInTime()
        {
            return shopMainMenu.GetMoveInTime();
        }
        public float GetMoveOutTime()
        {
            return shopMainMenu.GetMoveOutTime();
        }
        // =========================

        public void Init()
        {
            shopMainMenu.Active();
            shopMainMenu.Init();

            // Popups are hidden after the main menu is set up, so the shop opens with none left
            // showing.
            elfInfoMenu.Deactive();
            shopSortMenu.Deactive();
            purchaseCheckMenu.Deactive();
        }

        public void Refresh()
        {
            shopMainMenu.Active();
            shopMainMenu.Refresh(true);

            // Hides the same three popups as Init.
            elfInfoMenu.Deactive();
            shopSortMenu.Deactive();
            purchaseCheckMenu.Deactive();
        }
    }
}
