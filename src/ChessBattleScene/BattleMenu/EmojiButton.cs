/*
 * Opens the emoji menu through MainController's battle menu when this button is clicked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ChessBattleScene.BattleMenu
{
    public class EmojiButton : MonoBehaviour
    {
		public void OnClicked()
		{
			MainController.GetInstance().battleMenu.GetEmojiMenu().Active();
		}
	}
}
