/*
 * Opens the remove-friend confirmation over the battle panel with a click sound and a zoom-in. The
 * friend removed is the one whose mid the battle panel holds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PrepareScene;

namespace StartScene.FriendMenu.BattleMenu
{
    public class RemoveButton : MonoBehaviour
    {
        public void OnClicked()
        {
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);
            MainController.GetInstance().removeMenu.Active();
            MainController.GetInstance().removeMenu.ZoomIn();
        }
    }
}
