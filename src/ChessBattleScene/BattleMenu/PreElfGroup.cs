using Common.Tool;
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.BattleMenu
{
    /// <summary>
    /// The preview of a piece on the cell it is about to move, jump or be placed to.
    /// </summary>
    public class PreElfGroup : MonoBehaviour
    {
        public GameObject preElfIcon;

        public void Active()
        {
            gameObject.SetActive(true);
        }

        public void Deactive()
        {
            gameObject.SetActive(false);
        }

        public void SetPreElfIcon(Sprite sprite)
        {
            preElfIcon.GetComponent<Image>().sprite = sprite;
        }

        public void SetPreElfPosition(int x, int y)
        {
            GameObject grid = MainController.GetInstance().battleMenu.GetCheckerboard().GetGridObject(x, y);
            PositionTool.GetInstance().SetPositionA2B(preElfIcon, grid);
        }
    }
}
