using UnityEngine;

namespace StartScene.HomeMenu.RewardMenu
{
    /// <summary>
    /// Reward dialog of the home menu; the home menu only closes it.
    /// </summary>
    [System.Serializable]
    public class RewardMenuController
    {
        public GameObject self;

        public void Deactive()
        {
            self.SetActive(false);
        }
    }
}
