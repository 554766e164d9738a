using UnityEngine;

namespace StartScene.ElfMenu.ElfInfoMenu
{
    /// <summary>
    /// Moves the piece shown in the info popup between the team and the reserve, then closes the popup.
    /// </summary>
    public class MoveButton : MonoBehaviour
    {
        public void OnClicked()
        {
            GameObject slotObj = MainController.GetInstance().elfInfoMenuController.GetCurrentSlotObj();
            MainController.GetInstance().slotMenuController.MoveSlot(slotObj);
            MainController.GetInstance().elfInfoMenuController.Deactive();
        }
    }
}
