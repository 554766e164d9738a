using UnityEngine;

namespace ChessBattleScene.BattleMenu
{
    /// <summary>
    /// The tutorial's pointing fingers, shown in the story stages that teach an operation (those
    /// that open their tips by themselves).
    /// </summary>
    public class HintFingerGroup : MonoBehaviour
    {
        public void Init()
        {
            gameObject.SetActive(DataController.GetInstance().IsStageAutoShowTip());
        }
    }
}
