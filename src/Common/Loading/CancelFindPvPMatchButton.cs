/*
 * Click handler that plays the prepare scene's click sound and then calls the battle scene
 * MainController's CancelFindMatch.
 */
namespace Common.Loading {
	using ChessBattleScene;
	using UnityEngine;

	public class CancelFindPvPMatchButton : MonoBehaviour {
		public void OnClicked() {
			PrepareScene.AudioController.GetInstance().PlaySound(PrepareScene.AudioController.GetInstance().talkBlockClick);
			ChessBattleScene.MainController.GetInstance().CancelFindMatch();
		}
	}

}
