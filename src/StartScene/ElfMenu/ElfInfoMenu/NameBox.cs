/*
 * Edits an elf's name in the elf info menu and sends it to the server. OnFinished, which also runs
 * when ElfInfoMenuController.Refresh fills the box, rejects text that has dirty words or fails
 * VerifyElfName by restoring the stored name. It does nothing more when the text equals that name.
 * Otherwise it shows the loading overlay and starts SetElfName, which posts the name and writes it
 * into the slot data only after an OK status. The placeholder is shown when the name is empty and
 * hidden otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common.Api;
using Common.Network;
using Common.Loading;
using Common.Tool;
using Common.Auth;

namespace StartScene.ElfMenu.ElfInfoMenu
{
    public class NameBox : MonoBehaviour
    {
        public GameObject text;
        public GameObject placeholder;
        
        public void OnClicked()
        {
            placeholder.GetComponent<Text>().enabled = false;       
        }

        public void OnValueChanged()
        {
            placeholder.GetComponent<Text>().enabled = false;
        }

        public void OnFinished()
        {
            // 检查是否有字库内的敏感词汇
            if(DirtyWordTool.GetInstance().IsContainDirtyWord(GetComponent<InputField>().text))
            {
                ResetToOriginName();
                return;
            }

            // 检查用户名合法性
            if(!AuthController.GetInstance().VerifyElfName(GetComponent<InputField>().text))
            {
                ResetToOriginName();
                return;
            }

            // The stored name comes from DataController by the current slot's typeId; when Refresh
            // fills the box with that same name, this check stops any request.
            string originalName = MainController.GetInstance().elfInfoMenuController.GetCurrentSlotElfName();
            // 如果和原名称一致则不发送请求
            if(originalName == GetComponent<InputField>().text)
            {
                if(originalName == string.Empty)
                {
                    placeholder.GetComponent<Text>().enabled = true;
                }else{
                    placeholder.GetComponent<Text>().enabled = false;
                }
                return;
            }

            ServerLoadingMenu.GetInstance().Active();
            
            // 名称为空的情况
            if(GetComponent<InputField>().text == string.Empty || GetComponent<InputField>().text == " ")
            {
                // A single space counts as empty: the field is cleared and an empty name is sent.
                GetComponent<InputField>().text = string.Empty;
                text.GetComponent<Text>().text = string.Empty;
                placeholder.GetComponent<Text>().enabled = true;
                // Runs on ApiController so the request is not tied to this box's GameObject
                // staying active.
                ApiController.GetInstance().StartCoroutine(SetElfName());
            }else
            {
                placeholder.GetComponent<Text>().enabled = false;
                ApiController.GetInstance().StartCoroutine(SetElfName());
            }
        }

        /// <summary>
        /// Restores both the input field and its text child, and sets the placeholder from whether
        /// the stored name is empty.
        /// </summary>
        public void ResetToOriginName()
        {
            string originalName = MainController.GetInstance().elfInfoMenuController.GetCurrentSlotElfName();
            GetComponent<InputField>().text = originalName; 
            text.GetComponent<Text>().text = originalName;  
            if(originalName == string.Empty)
            {
                 placeholder.GetComponent<Text>().enabled = true;
            }else{
                placeholder.GetComponent<Text>().enabled = false;
            }
        }

        public IEnumerator SetElfName()
        {
            // If the slot cannot be resolved, the request is skipped and the loading overlay
            // opened by OnFinished is closed.
            int elfTypeId = MainController.GetInstance().elfInfoMenuController.GetCurrentSlotElfTypeId();
            if(elfTypeId <= 0)
            {
                ServerLoadingMenu.GetInstance().Deactive();
                yield break;
            }

            // The name is read before the request, so edits made while it is in flight do not
            // change what is saved locally.
            string newName = GetComponent<InputField>().text;
            AccountIdentifier accountIdentifier = ApiController.GetInstance().GetCurrentAccountIdentifier();
            string userId = accountIdentifier.userID;
            string secret = accountIdentifier.secret;
            string certificate = ApiController.GetInstance().GetCurrentLoginCertificate();
            ResponseData<PostSetElfNameData> resp = new ResponseData<PostSetElfNameData>();
            yield return ApiRequst.GetInstance().PostSetElfName(userId,secret,certificate,elfTypeId,newName,resp);
            // These three statuses keep the error shown and leave the field text as is; other
            // failures restore the stored name and close the error after 3.5 seconds of real time.
            if (resp.Status == (int)ApiStatus.Maintain ||
                resp.Status == (int)ApiStatus.SignInOnOtherDevice ||
                resp.Status == (int)ApiStatus.CertificateExpired
            ) 
            {
                Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status, null, null);
                ServerLoadingMenu.GetInstance().Deactive();
                yield break;
            }
            if (resp.Status != (int)ApiStatus.OK) 
            {
                Common.Error.ErrorMenu.GetInstance().ShowError(resp.Status, null, null);
                ServerLoadingMenu.GetInstance().Deactive();
                ResetToOriginName();
                yield return new WaitForSecondsRealtime(3.5f);
                Common.Error.ErrorMenu.GetInstance().CloseError();
                yield break;
            }
            
            // Closes any error still shown, then holds the overlay for half a real-time second
            // before hiding it.
            if(Common.Error.ErrorMenu.GetInstance().IsActive())
            {
                Common.Error.ErrorMenu.GetInstance().CloseError(); 
            }
            
            yield return new WaitForSecondsRealtime(0.5f);
            ServerLoadingMenu.GetInstance().Deactive();
            // Local slot data and the slot view change only here, after the server accepted the
            // name.
            MainController.GetInstance().elfInfoMenuController.UpdateCurrentSlotElfName(newName);
        }


    }

}
