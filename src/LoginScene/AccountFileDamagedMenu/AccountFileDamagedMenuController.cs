using UnityEngine;
using Common.Tool;

namespace LoginScene.AccountFileDamagedMenu
{
    /// <summary>
    /// Shown when the account file gives no user ID.
    /// </summary>
    [System.Serializable]
    public class AccountFileDamagedMenuController
    {
        public GameObject self;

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
    }
}
