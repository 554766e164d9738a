/*
 * Confirms the purchase shown in the purchase check. A tap reads the elf and payment choice stored
 * by PurchaseCheckMenuController, shows the loading menu and starts BuyElf. BuyElf posts either
 * the gold or the diamond purchase and closes both menus. On success it writes the new balance and
 * owned elves to DataController and redraws the shop's elf block. The loading flag blocks repeat
 * taps until the request ends.
 */
using System.Collections;
using UnityEngine;
using Common.Api;
using Common.Datacache;
using Common.Error;
using Common.Loading;
using Common.Network;

namespace StartScene.ShopMenu.PurchaseCheckMenu
{
    /// <summary>
    /// Buys the elf of the purchase check from the server; a refused purchase shows its error.
    /// </summary>
    public class OkButton : MonoBehaviour
    {
        private bool loading;

        public void OnClicked()
        {
            if (loading)
            {
                return;
            }
            loading = true;
            PurchaseCheckMenuController menu = MainController.GetInstance().purchaseCheckMenu;
            ServerLoadingMenu.GetInstance().Active();
            // The coroutine runs on ApiController because BuyElf deactivates this button's menu,
            // which would stop a coroutine running on this button.
            ApiController.GetInstance().StartCoroutine(BuyElf(menu.GetGoodsData().typeId, menu.IsByGold()));
        }

        public IEnumerator BuyElf(int typeId, bool byGold)
        {
            AccountIdentifier accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            string certificate = ApiController.GetInstance().GetCurrentLoginCertificate();
            ResponseData<PostBuyElfByGoldData> goldResp = new ResponseData<PostBuyElfByGoldData>();
            // Both holders are created, but only the one for the chosen currency is filled, and
            // the status is read from that one below.
            ResponseData<PostBuyElfByDiamondData> diamondResp = new ResponseData<PostBuyElfByDiamondData>();
            if (byGold)
            {
                yield return ApiRequst.GetInstance().PostBuyElfByGold(accountIdentifier.userID, accountIdentifier.secret, certificate, typeId, goldResp);
            }
            else
            {
                yield return ApiRequst.GetInstance().PostBuyElfByDiamond(accountIdentifier.userID, accountIdentifier.secret, certificate, typeId, diamondResp);
            }
            ServerLoadingMenu.GetInstance().Deactive();
            MainController.GetInstance().purchaseCheckMenu.Deactive();
            int status = byGold ? goldResp.Status : diamondResp.Status;
            if (status != 100)
            {
                ErrorMenu.GetInstance().ShowError(status, null, null);
                // Cleared before the 3.5 s wait, so the player can try again while the error is
                // still shown.
                loading = false;
                yield return new WaitForSecondsRealtime(3.5f);
                ErrorMenu.GetInstance().CloseError();
                yield break;
            }
            if (byGold)
            {
                DataController.GetInstance().SetGold(goldResp.Data.Gold);
                DataController.GetInstance().RefreshAllElfByAllTypeId(goldResp.Data.AllElfTypeId);
            }
            else
            {
                DataController.GetInstance().SetDiamond(diamondResp.Data.Diamond);
                DataController.GetInstance().RefreshAllElfByAllTypeId(diamondResp.Data.AllElfTypeId);
            }
            MainController.GetInstance().shopMainMenu.RefreshElfBlock();
            loading = false;
        }
    }
}
