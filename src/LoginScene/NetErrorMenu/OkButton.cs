/*
 * Quits the application when this network-error OK button is clicked.
 */
using UnityEngine;

namespace LoginScene.NetErrorMenu
{
    public class OkButton : MonoBehaviour
    {
        public void OnClicked()
        {
            Application.Quit();
        }
    }
}
