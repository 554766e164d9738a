using UnityEngine;
using UnityEngine.UI;
using Common.Tool;

namespace LoginScene.AccountMissingErrorMenu
{
    /// <summary>
    /// Shown when the server does not know the account (login status 202), with the user ID tried.
    /// </summary>
    [System.Serializable]
    public class AccountMissingErrorMenuController
    {
        public GameObject self;
        public GameObject userIdText;

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            self.SetActive(false);
        }

        public void ZoomIn()
        {
            self.GetComponent<Animator>().Play("ZoomIn");
        }

        public void Refresh(string userID)
        {
            userIdText.GetComponent<Text>().text = userID;
        }
    }
}
