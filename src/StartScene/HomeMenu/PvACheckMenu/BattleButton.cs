/*
 * Starts an AI challenge from the confirm popup. It records the AI battle data, closes the popup
 * with ZoomOut and a delayed deactivation, replaces the background music with the match sound, and
 * starts the BattlePvA coroutine on the scene-level controller.
 */
using UnityEngine;
using Common.Datacache;
using PrepareScene;

namespace StartScene.HomeMenu.PvACheckMenu
{
    public class BattleButton : MonoBehaviour
    {
        public BattleButton()
        {

        }

        public void OnClicked()
        {
            // Battle data is recorded before anything else, so it is in place when the BattlePvA
            // coroutine begins.
            DataController.GetInstance().RecordChallengeAIBattle();
            MainController.GetInstance().pvaCheckMenu.Active();
            MainController.GetInstance().pvaCheckMenu.ZoomOut();
            float closeTime = MainController.GetInstance().pvaCheckMenu.GetZoomOutTime();
            Invoke("CloseCheckMenu", closeTime);

            AudioController.GetInstance().StopBackgroundMusic();
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().startFindMatch);

            // This is StartScene.MainController, a different class from the home menu's
            // MainController used above.
            StartScene.MainController.GetInstance().StartCoroutine(StartScene.MainController.GetInstance().BattlePvA());
        }

        public void CloseCheckMenu()
        {
            MainController.GetInstance().pvaCheckMenu.Deactive();
        }
    }
}
