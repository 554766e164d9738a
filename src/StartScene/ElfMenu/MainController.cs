/*
 * Drives the elf screen's root panel: it shows, hides and slides the panel, and gives the clip
 * lengths so callers can wait out a slide. Init and Refresh both close the info popup first; Init
 * then rebuilds the slot lists from the data cache, while Refresh only redraws them.
 */
using UnityEngine;
using Common.Tool;

namespace StartScene.ElfMenu
{
    /// <summary>
    /// Root of the elf screen: the team and reserve slots and the elf info popup.
    /// </summary>
    public class MainController : MonoBehaviour
    {
        public GameObject self;
        public ElfInfoMenu.ElfInfoMenuController elfInfoMenuController;
        public SlotMenu.SlotMenuController slotMenuController;

        /// <summary>
        /// Also finds the controller while the elf screen is hidden (the shop reloads it then).
        /// </summary>
        public static MainController GetInstance()
        {
            // FindObjectsOfTypeAll also returns inactive objects, so this works while the screen
            // is hidden; if several exist, the first is used.
            Object[] array = Resources.FindObjectsOfTypeAll(typeof(MainController));
            if (array.Length == 0)
            {
                return null;
            }
            return (MainController)array[0];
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
            self.GetComponent<Animator>().Play("MoveIn");
        }

        public void MoveOut()
        {
            self.GetComponent<Animator>().Play("MoveOut");
        }

        public float GetMoveInTime()
        {
            // 0 when the animator has no clip named MoveIn, so a wait on it ends at once.
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "MoveIn");
        }

        public float GetMoveOutTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "MoveOut");
        }

        public void Init()
        {
            elfInfoMenuController.Deactive();
            // Reload reads the data cache again and sorts the reserve; Refresh below only redraws
            // the cached lists.
            slotMenuController.Reload();
        }

        public void Refresh()
        {
            elfInfoMenuController.Deactive();
            slotMenuController.Refresh();
        }
    }
}
