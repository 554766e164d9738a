/*
 * Shows a modal error dialog that turns an integer status into a title, a message and a displayed
 * code, and pauses game time while the dialog is up. ShowError sets Time.timeScale to 0, activates
 * the panel, fills the texts through Refresh and plays ZoomIn. CloseError sets the time scale back
 * to 1 and hides the panel. For a network error that comes with both a caller and a callback,
 * Refresh stores them and shows the retry button. A click on that button plays ZoomOut, restores
 * time, and Retry waits out the clip before starting the callback on the caller, or zooms the
 * dialog back in when nothing is stored.
 */
namespace Common.Error {

	using Common.Api;
	using Common.Network;
	using Common.Tool;
	using System;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	//錯誤視窗
	public class ErrorMenu : MonoBehaviour {
		/// <summary>
		/// Component that hosts the retry coroutine. It is stored only for NetWorkError when both
		/// arguments are given, and Refresh clears it on every call.
		/// </summary>
		private MonoBehaviour retryFunctionCaller;
		private RetryFunction retryFunction;

		public GameObject self;

		public GameObject mask;

		public GameObject titleText;

		public GameObject errorCodeText;

		public GameObject contentText;

		public GameObject retryButton;

		/// <summary>
		/// ShowError sets this to true and nothing in this class sets it back to false. After
		/// CloseError, IsShowError therefore depends on the panel's active state.
		/// </summary>
		public bool errorOccur;

		public static ErrorMenu GetInstance() {
			// FindObjectsOfTypeAll also returns inactive objects, so the menu is found even while
			// its panel is hidden. The first match is returned, or null when none is loaded.
			System.Object[] errorMenuArray = Resources.FindObjectsOfTypeAll(typeof(ErrorMenu));
			if (errorMenuArray.Length == 0) {
				return null;
			}
			return (ErrorMenu)errorMenuArray[0];
		}

		//顯示視窗
		public void Active() {
			self.SetActive(true);
		}
		//隱藏視窗
		public void Deactive() {
			self.SetActive(false);
		}
		//檢查是否顯示 顯示就是true 沒顯示則回傳false
		public bool IsActive() {
			return self.activeSelf;
		}

		//進場
		public void ZoomIn() {
			self.GetComponent<Animator>().Play("ZoomIn");
		}
		//出場
		public void ZoomOut() {
			self.GetComponent<Animator>().Play("ZoomOut");
		}

		public float GetZoomOutTime() {
			return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "ZoomOut");
		}

		public void ShowError(int status, MonoBehaviour callbackCaller = null, RetryFunction retryCallback = null) {
			// A time scale of 0 stops scaled-time updates and WaitForSeconds while the dialog is
			// shown. OnRetryButtonClicked also checks this value as its guard.
			Time.timeScale = 0;
			errorOccur = true;
			Active();
			// The texts are filled before ZoomIn starts, so the opening animation already shows
			// the new message.
			Refresh(status, callbackCaller, retryCallback);
			ZoomIn();
		}

		public void CloseError() {
			Time.timeScale = 1;
			Deactive();
		}

		public bool IsShowError() {
			if (IsActive() == false) {
				return false;
			}
			return errorOccur;
		}

		public void Refresh(int status, MonoBehaviour callbackCaller, RetryFunction retryCallback) {
			// Clears the previous retry target so that a callback from an earlier network error
			// cannot run after a different error.
			retryFunctionCaller = null;
			retryFunction = null;

			int errorCode = status;
			string title = string.Empty;
			string content = string.Empty;
			// The button is hidden by default. Only the NetWorkError branch can show it again.
			retryButton.SetActive(false);
			switch (status) {
			case (int)ApiStatus.Maintain:
				title = "維護";
				content = "系統維護中請稍候再試";
				break;
			case (int)NetworkErrorStatus.NetWorkError:
				// Both values are required: the caller runs the coroutine and the callback
				// supplies the IEnumerator.
				if (retryCallback != null && callbackCaller != null) {
					this.retryFunctionCaller = callbackCaller;
					this.retryFunction = retryCallback;
					retryButton.SetActive(true);
				} else {
					retryButton.SetActive(false);
				}
				title = "連線錯誤";
				content = "無法連上網際網路，\n請檢查網路連線再做重試";
				break;
			case (int)NetworkErrorStatus.DataFormatNoMatch:
				title = "資料異常";
				content = "系統未能正確讀取資料";
				break;
			case (int)ApiStatus.BadRequest:
				title = "傳送資料失敗";
				content = "伺服器無法正常接受用戶端資料";
				break;
			case (int)ApiStatus.SignInAccountNotFound:
				title = "用戶資料異常";
				content = "伺服器無法正常取得用戶資料";
				break;
			case (int)ApiStatus.InvalidAccountAndPassword:
				title = "帳號或密碼錯誤";
				content = "你輸入的帳號或密碼不正確";
				break;
			case (int)ApiStatus.MailAlreadySignUp:
				title = "Mail已被使用";
				content = "這個Mail已被使用，\n請用其他Mail綁定帳號";
				break;
			case (int)ApiStatus.AccountHasBindMail:
				title = "帳號已綁定";
				content = "你的帳號已綁定過Mail，\n無法再次綁定";
				break;
			case (int)ApiStatus.CertificateExpired:
				title = "登入憑證過期";
				content = "您的登入時間過久，造成憑證\n過期，請重新啟動應用程式";
				break;
			case (int)ApiStatus.SignInOnOtherDevice:
				title = "多重登入";
				content = "您的帳戶已被其他裝置登入";
				break;
			case (int)ApiStatus.SignInTooFrequently:
				title = "登入次數異常";
				content = "您在短時間內的登入次數太過\n頻繁，請稍後再試";
				break;
			case (int)ApiStatus.SuspendedAccount:
				title = "用戶停權";
				content = "此帳戶已被停權";
				break;
			case (int)ApiStatus.GoldNotEnough:
				title = "丸幣不足";
				content = "丸幣不足，無法購買";
				break;
			case (int)ApiStatus.DiamondNotEnough:
				title = "丸鑽不足";
				content = "丸鑽不足，無法購買";
				break;
			case (int)ApiStatus.SystemBusy:
				title = "系統繁忙中";
				content = "系統目前發生繁忙中，\n請稍後再試";
				break;
			case (int)ApiStatus.SystemError:
				title = "系統錯誤";
				content = "很抱歉，系統目前發生錯誤，\n我們會盡快搶修";
				break;
			case (int)NetworkErrorStatus.GooglePlayIAPFailed:
				title = "GooglePlay訂單異常";
				content = "伺服器未能正常處理商品訂單\n請檢查網路並重開應用程式\n讓系統自行處理異常的商品訂單\n若仍未獲得商品，但您已成功付款\n請儘速向GooglePlay申辦退款\n造成不便，敬請見諒。";
				break;
			case (int)NetworkErrorStatus.AppleStoreIAPFailed:
				title = "AppStore訂單異常";
				content = "伺服器未能正常處理商品訂單\n請檢查網路並重開應用程式\n讓系統自行處理異常的商品訂單\n若仍未獲得商品，但您已成功付款\n請儘速向AppStore申辦退款\n造成不便，敬請見諒。";
				break;
			case (int)NetworkErrorStatus.IAPFailed:
				title = "訂單異常";
				content = "伺服器未能正常處理商品訂單\n請檢查網路並重開應用程式\n讓系統自行處理異常的商品訂單\n若仍未獲得商品，但您已成功付款\n請儘速申辦退款\n造成不便，敬請見諒。";
				break;
			case (int)ApiStatus.MailNotFound:
				title = "找不到這個帳戶";
				content = "你輸入的帳戶不存在。";
				break;
			case (int)ApiStatus.FriendAlreadyAdd:
				title = "已是好友";
				content = "這個帳戶的使用者，\n已經是你的好友了。";
				break;
			case (int)ApiStatus.ReachMaximumFriendNumber:
				title = "好友數量已達上限";
				content = "好友數量已達上限，\n無法再增加好友。";
				break;
			case (int)ApiStatus.AccountIsNotYourFriend:
				title = "帳戶不是你的好友";
				content = "該帳戶已經不是你的好友。";
				break;
			case (int)ApiStatus.YouDontHaveFriend:
				title = "沒有好友";
				content = "這個帳戶目前沒有好友。";
				break;
			case (int)ApiStatus.YouDontHaveBindMail:
				title = "帳號未綁定";
				content = "你還沒有綁定帳號。";
				break;
			// Any status not listed shows the code -99 instead of its own value; for example,
			// status 12345 displays "-99".
			default:
				title = "未知的錯誤";
				errorCode = -99;
				content = "發生未知錯誤";
				break;
			}

			titleText.GetComponent<Text>().text = title;
			contentText.GetComponent<Text>().text = content;
			errorCodeText.GetComponent<Text>().text = errorCode.ToString();

		}

		public void OnRetryButtonClicked() {
			// Clicks are ignored unless time is still frozen from ShowError. The first click sets
			// the time scale to 1, so later clicks return here and Retry starts only once.
			if (Time.timeScale != 0) {
				return;
			}
			ZoomOut();
			Time.timeScale = 1;
			StartCoroutine(Retry());
		}

		public IEnumerator Retry() {
			float waitSec = GetZoomOutTime();
			// WaitForSecondsRealtime ignores Time.timeScale, so the wait lasts the length of the
			// ZoomOut clip even if time is paused again in the meantime.
			yield return new WaitForSecondsRealtime(waitSec);
			if (this.retryFunctionCaller != null && this.retryFunction != null) {
				// The retry coroutine runs on the stored caller, so its lifetime follows that
				// component rather than this menu.
				this.retryFunctionCaller.StartCoroutine(this.retryFunction());
			} else {
				ZoomIn();
			}
			yield break;
		}


	}

}
