/*
 * Switches the start scene between its five menus, showing the requested menu only after every
 * other active menu has played its move-out animation. AllMoveOutAndDisplayTargetMenu locks all
 * buttons and starts move-out on each active menu that is not the target. For each of those it
 * schedules, by name with Invoke, a Close method that deactivates the menu when its animation
 * ends, then starts DisplayTargetMenu with the move-out delay. That coroutine activates, refreshes
 * and moves in the target, waits for its move-in time and unlocks the buttons again. Elf, Home,
 * Friend, Shop and Setting each go through their own MainController singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace StartScene.BaseUI{
    public class MenuButtonController : MonoBehaviour
    {
        public void AllMoveOutAndDisplayTargetMenu(MenuButtonType targetMenuType)
        {
            // Buttons are reopened only at the end of DisplayTargetMenu, after the target's
            // move-in has finished.
            MainController.GetInstance().CloseAllButton();
            // Stays 0 when no other menu is active, so the target is shown after a zero-second
            // wait.
            float moveOutTime = 0f;
            // Cancels a display coroutine and any Close call still pending from an earlier call on
            // this component, so an older switch cannot complete after this one.
            StopAllCoroutines();
            CancelInvoke();
            if(ElfMenu.MainController.GetInstance().IsActive() && targetMenuType != MenuButtonType.Elf)
            {
                ElfMenu.MainController.GetInstance().MoveOut();
                // Each active menu overwrites moveOutTime, so the delay is that of the last one in
                // check order: with Home (0.4s) and Shop (0.3s) moving out, the target appears
                // after 0.3s.
                moveOutTime = ElfMenu.MainController.GetInstance().GetMoveOutTime();
                // Invoke takes the method name as a string, so renaming a Close method stops this
                // call without any compile error.
                Invoke("CloseElfMenu", moveOutTime);
            }
            
            if(HomeMenu.MainController.GetInstance().IsActive() && targetMenuType != MenuButtonType.Home)
            {
                HomeMenu.MainController.GetInstance().MoveOut();
                moveOutTime = HomeMenu.MainController.GetInstance().GetMoveOutTime();
                Invoke("CloseHomeMenu", moveOutTime);
            }
            
            if(FriendMenu.MainController.GetInstance().IsActive() && targetMenuType != MenuButtonType.Friend)
            {
                FriendMenu.MainController.GetInstance().MoveOut();
                moveOutTime = FriendMenu.MainController.GetInstance().GetMoveOutTime();
                Invoke("CloseFriendMenu", moveOutTime);
            }
            
            if(ShopMenu.MainController.GetInstance().IsActive() && targetMenuType != MenuButtonType.Shop)
            {
                ShopMenu.MainController.GetInstance().MoveOut();
                moveOutTime = ShopMenu.MainController.GetInstance().GetMoveOutTime();
                Invoke("CloseShopMenu", moveOutTime);
            }
            
            if(SettingMenu.MainController.GetInstance().IsActive() && targetMenuType != MenuButtonType.Setting)
            {
                SettingMenu.MainController.GetInstance().MoveOut();
                moveOutTime = SettingMenu.MainController.GetInstance().GetMoveOutTime();
                Invoke("CloseSettingMenu", moveOutTime);
            }

            StartCoroutine(DisplayTargetMenu(moveOutTime, targetMenuType));
        }

        public IEnumerator DisplayTargetMenu(float delayTime , MenuButtonType targetMenuType)
        {
            // WaitForSeconds uses scaled time, so the wait stretches if Time.timeScale is changed.
            yield return new WaitForSeconds(delayTime);

            float moveInTime = 0f;
            switch(targetMenuType)
            {
                // None opens no menu; moveInTime stays 0 and the buttons are simply reopened.
                case MenuButtonType.None:
                    break;
                case MenuButtonType.Setting:
                    SettingMenu.MainController.GetInstance().Active();
                    SettingMenu.MainController.GetInstance().Refresh();
                    SettingMenu.MainController.GetInstance().MoveIn();
                    moveInTime = SettingMenu.MainController.GetInstance().GetMoveInTime();
                    break;
                case MenuButtonType.Elf:
                    ElfMenu.MainController.GetInstance().Active();
                    ElfMenu.MainController.GetInstance().Refresh();
                    ElfMenu.MainController.GetInstance().MoveIn();
                    moveInTime = ElfMenu.MainController.GetInstance().GetMoveInTime();
                    break;
                case MenuButtonType.Friend:
                    FriendMenu.MainController.GetInstance().Active();
                    FriendMenu.MainController.GetInstance().Refresh();
                    FriendMenu.MainController.GetInstance().MoveIn();
                    moveInTime = FriendMenu.MainController.GetInstance().GetMoveInTime();
                    break;
                case MenuButtonType.Home:
                    HomeMenu.MainController.GetInstance().Active();
                    HomeMenu.MainController.GetInstance().Refresh();
                    HomeMenu.MainController.GetInstance().MoveIn();
                    moveInTime = HomeMenu.MainController.GetInstance().GetMoveInTime();
                    break;
                case MenuButtonType.Shop:
                    ShopMenu.MainController.GetInstance().Active();
                    ShopMenu.MainController.GetInstance().Refresh();
                    ShopMenu.MainController.GetInstance().MoveIn();
                    moveInTime = ShopMenu.MainController.GetInstance().GetMoveInTime();
                    break;
            }

            yield return new WaitForSeconds(moveInTime);
            MainController.GetInstance().OpenAllButton();
        }

        public void CloseElfMenu()
        {
            // Elf data is written back to the datacache before the menu is hidden; the other Close
            // methods only deactivate.
            ElfMenu.DataController.GetInstance().SaveData();
            ElfMenu.MainController.GetInstance().Deactive();
        }

        public void CloseHomeMenu()
        {
            HomeMenu.MainController.GetInstance().Deactive();
        }

        public void CloseFriendMenu()
        {
            FriendMenu.MainController.GetInstance().Deactive();
        }

        public void CloseShopMenu()
        {
            ShopMenu.MainController.GetInstance().Deactive();
        }

        public void CloseSettingMenu()
        {
            SettingMenu.MainController.GetInstance().Deactive();
        }
    }

}
