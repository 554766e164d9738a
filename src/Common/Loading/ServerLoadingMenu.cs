/*
 * Shows and hides a connection panel. GetInstance uses FindObjectsOfTypeAll, so the panel is found
 * even while inactive. Deactive resets the panel's animator to "Normal" before hiding it. The
 * Finish animation and its length use this component's own Animator rather than self's.
 */
namespace Common.Loading {

	using Common.Tool;
	using UnityEngine;

	//連線視窗
	public class ServerLoadingMenu : MonoBehaviour {
		public GameObject self;

		public static ServerLoadingMenu GetInstance() {
			Object[] serverLoadingMenuArray = Resources.FindObjectsOfTypeAll(typeof(ServerLoadingMenu));
			if (serverLoadingMenuArray.Length == 0) {
				return null;
			}
			return (ServerLoadingMenu)serverLoadingMenuArray[0];
		}

		//顯示連線視窗
		public void Active() {
			self.SetActive(true);
		}

		//重置動畫並隱藏連線視窗
		public void Deactive() {
			ResetAnimation();
			self.SetActive(false);
		}

		public bool IsActive() {
			return self.activeSelf;
		}

		//重置動畫
		public void ResetAnimation() {
			// A zero-length CrossFade followed by Update(0) applies the Normal state at once,
			// before the object is deactivated.
			self.GetComponent<Animator>().CrossFade("Normal", 0);
			self.GetComponent<Animator>().Update(0);
		}

		//連線成功表示圖案
		public void PlayFinishAnimation() {
			// Uses this object's Animator, which is a different Animator from self's whenever self
			// is another object.
			this.GetComponent<Animator>().Play("Finish");
		}

		/// <summary>
		/// 取得連線成功表示圖案播放長度
		/// </summary>
		/// <returns></returns>
		public float GetFinishAnimationTime() {
			return AnimationTool.GetInstance().GetAnimationTime(this.GetComponent<Animator>(), "Finish");
		}
	}
}
