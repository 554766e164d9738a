/*
 * Closes the Q&A menu on a mask click. It plays the menu's zoom-out animation, waits that
 * animation's length, then deactivates the menu.
 */
using Common.Tool;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ChessBattleScene
{
    namespace QAMenu
    {
        public class Mask : MonoBehaviour
        {
            #region Event   
            public void OnClicked()
            {
                MainController.GetInstance().qAMenu.ZoomOut();
                float zoomOutTime = MainController.GetInstance().qAMenu.GetZoomOutTime();
                StartCoroutine(CloseQAMenu(zoomOutTime));
            }
            #endregion

            IEnumerator CloseQAMenu(float delay)
            {
                // Real-time wait, so the close still happens when Time.timeScale is zero.
                yield return new WaitForSecondsRealtime(delay);
                MainController.GetInstance().qAMenu.Deactive();
            }
        }
    }
}
