/*
 * Keeps the start scene's top bar in step: Refresh copies gold and diamond from the data cache
 * into the currency block, and SetMenuButtonOn lights one tab. The tab buttons call
 * SetMenuButtonOn before handing the menu switch to menuButtonController.
 */
using UnityEngine;

namespace StartScene.BaseUI
{
    /// <summary>
    /// Top bar of the start scene: the gold and diamond block and the lit tab of the menu bar.
    /// </summary>
    public class MainController : MonoBehaviour
    {
        public CurrencyBlock currencyBlock;
        public MenuButtonController menuButtonController;
        public GameObject homeMenuButtonOn;
        public GameObject elfMenuButtonOn;
        public GameObject friendMenuButtonOn;
        public GameObject shopMenuButtonOn;
        public GameObject settingMenuButtonOn;

        public static MainController GetInstance()
        {
            // Found by a scene search on each call, never cached.
            return FindObjectOfType<MainController>();
        }

        public void Init()
        {
            Refresh();
        }

        public void Refresh()
        {
            currencyBlock.RefreshGold();
            currencyBlock.RefreshDiamond();
        }

        public void SetHomeMenuButtonOn()
        {
            SetMenuButtonOn(MenuButtonType.Home);
        }

        public void SetFriendMenuButtonOn()
        {
            SetMenuButtonOn(MenuButtonType.Friend);
        }

        public void SetMenuButtonOn(MenuButtonType type)
        {
            // Each highlight is active only when its type matches; Elf turns on elfMenuButtonOn
            // and turns the other four off.
            homeMenuButtonOn.SetActive(type == MenuButtonType.Home);
            elfMenuButtonOn.SetActive(type == MenuButtonType.Elf);
            friendMenuButtonOn.SetActive(type == MenuButtonType.Friend);
            shopMenuButtonOn.SetActive(type == MenuButtonType.Shop);
            settingMenuButtonOn.SetActive(type == MenuButtonType.Setting);
        }

        public void CloseAllButton()
        {
            // Forwards to the scene-wide StartScene.MainController, not to this class.
            StartScene.MainController.GetInstance().CloseAllButton();
        }

        public void OpenAllButton()
        {
            StartScene.MainController.GetInstance().OpenAllButton();
        }
    }
}
