/*
 * Drives one emoji bubble shown over a board tile. EmojiMenu sets its icon, moves it onto a tile,
 * activates it and plays its "Play" animation; Dective then resets and hides it.
 */
using Common.Datacache;
using Common.Tool;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ChessBattleScene.BattleMenu
{
    public class EmojiEffect : MonoBehaviour
    {
		public GameObject self;
		public GameObject icon;

		public void Active()
		{
			self.SetActive(true);
		}

		public void Dective()
		{
			// Snaps the animator to "Normal" and evaluates it at once, so the reset takes effect
			// before the object is hidden.
			this.GetComponent<Animator>().CrossFade("Normal", 0f);
			this.GetComponent<Animator>().Update(0f);

			self.SetActive(false);
		}

		public void OnClicked()
		{
			Dective();
		}

		public void RefreshIcon(Sprite elfSprite)
		{
			icon.SetActive(true);
            icon.GetComponent<Image>().sprite = elfSprite;
		}

		public void SetPosition(int x, int y)
		{
			Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
			GameObject tileObject = checkerboard.GetGridObject(x, y);
			PositionTool.GetInstance().SetPositionA2B(this.gameObject, tileObject);
		}

		public void Play()
		{
			this.GetComponent<Animator>().Play("Play");
		}
		
	}
}
