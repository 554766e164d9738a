/*
 * Scene-level hub for the friend menu. It holds the main list panel and the add, remove, battle
 * and update panels, and buttons and masks reach them through GetInstance. Init and Refresh both
 * show and redraw the main list and hide the four other panels. Move-in and move-out animation
 * calls and timings pass straight through to the main panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Common.Auth;
using PrepareScene;

namespace StartScene.FriendMenu
{
    public class MainController : MonoBehaviour
    {
        public GameObject self;
        public MainMenu.MainMenuController mainMenu;
        public AddMenu.AddMenuController addMenu;
        public RemoveMenu.RemoveMenuController removeMenu;
        public BattleMenu.BattleMenuController battleMenu;
        public UpdateMenu.UpdateMenuController updateMenu;

        /// <summary>
        /// FindObjectOfType searches the loaded scene on every call and returns null when no active
        /// MainController exists.
        /// </summary>
        public static MainController GetInstance()
        {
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

        public void MoveIn()
        {
            mainMenu.MoveIn();
        }

        public void MoveOut()
        {
            mainMenu.MoveOut();
        }

        public float GetMoveInTime()
        {
            return mainMenu.GetMoveInTime();
        }

        public float GetMoveOutTime()
        {
            return mainMenu.GetMoveOutTime();
        }

        public void Init()
        {
            mainMenu.Active();
            mainMenu.Refresh();
            battleMenu.Deactive();
            addMenu.Deactive();
            removeMenu.Deactive();
            updateMenu.Deactive();
        }

        public void Refresh()
        {
            mainMenu.Active();
            mainMenu.Refresh();
            battleMenu.Deactive();
            addMenu.Deactive();
            removeMenu.Deactive();
            updateMenu.Deactive();
        }
    }
}
