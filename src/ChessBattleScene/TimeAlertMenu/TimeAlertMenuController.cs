using UnityEngine;

namespace ChessBattleScene.TimeAlertMenu
{
    /// <summary>
    /// 時間提醒選單: the "ten seconds left" warning of the turn timer.
    /// </summary>
    [System.Serializable]
    public class TimeAlertMenuController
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

        public bool IsActive()
        {
            return self.activeSelf;
        }

        public void PlayTimer()
        {
            self.GetComponent<Animator>().Play("Timer");
        }
    }
}
