/*
 * Fills four loading texts with the same message followed by zero to three dots, and shows or
 * hides an optional cancel-match button. Every use of the button checks it for null first, so the
 * field may be left unassigned.
 */
namespace Common.Loading {
	using UnityEngine;
	using UnityEngine.UI;

	//讀取畫面
	public class PreLoadMenu : MonoBehaviour {
		public GameObject text00;
		public GameObject text01;
		public GameObject text02;
		public GameObject text03;
		public GameObject cancelFindPvPMatchButton;

		//刷新
		public void Refresh(string text) {
			// Refresh always hides the button, so ShowCancelFindPvPMatchButton must be called
			// after Refresh.
			if (cancelFindPvPMatchButton != null) {
				cancelFindPvPMatchButton.SetActive(false);
			}
			text00.GetComponent<Text>().text = text;
			// For example, "Loading" becomes "Loading.", "Loading.." and "Loading...".
			text01.GetComponent<Text>().text = text + ".";
			text02.GetComponent<Text>().text = text + "..";
			text03.GetComponent<Text>().text = text + "...";
		}

		//使可以取消自動配對的按鍵有效
		public void ShowCancelFindPvPMatchButton() {
			if (cancelFindPvPMatchButton != null) {
				cancelFindPvPMatchButton.SetActive(true);
			}
		}

		//使可以取消自動配對的按鍵失效
		public void CloseCancelFindPvPMatchButton() {
			if (cancelFindPvPMatchButton != null) {
				cancelFindPvPMatchButton.SetActive(false);
			}
		}
	}
}
