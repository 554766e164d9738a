/*
 * Opens an external link after calling SetNeedRecordUnforcusTime(false) on MainController.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StartScene.CheckTermsMenu{
    public class ServiceButton : MonoBehaviour
    {
        public void OnClicked()
        {
            MainController.GetInstance().SetNeedRecordUnforcusTime(false);
            Application.OpenURL("https://terms.game-terms.example");
        }

    }
}
