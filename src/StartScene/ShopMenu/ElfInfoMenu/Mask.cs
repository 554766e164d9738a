/*
 * Closes the elf info popup on click. It starts the ZoomOut animation and schedules Deactive for
 * when that animation's length has passed.
 */
using UnityEngine;

/*
 * 遮罩，點了會關閉選單
 */
namespace StartScene.ShopMenu.ElfInfoMenu
{
    public class Mask : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().elfInfoMenu.ZoomOut();

            float zoomOutTime = MainController.GetInstance().elfInfoMenu.GetZoomOutTime();

            // Invoke finds the method by its name string, so renaming CloseElfInfoMenu breaks the
            // delayed close without any compile error.
            Invoke("CloseElfInfoMenu", zoomOutTime);
        }

        public void CloseElfInfoMenu()
        {
            MainController.GetInstance().elfInfoMenu.Deactive();
        }
    }
}
