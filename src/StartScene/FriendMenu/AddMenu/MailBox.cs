/*
 * Manages the email entry box on the add-friend panel. It clears the field, returns the typed
 * text, checks it with AuthController.VerifyEmail and shows either of two alert messages. When the
 * field is tapped, it raises the parent block. OnFinished puts the block back at the position
 * recorded in Awake and then judges the entry: blank input, the signed-in account's own mail and a
 * badly formed address each get their alert.
 */
using UnityEngine;
using UnityEngine.UI;
using PrepareScene;
using Common.Auth;

namespace StartScene.FriendMenu.AddMenu
{
    public class MailBox : MonoBehaviour
    {
        public GameObject parentBlock;
        public GameObject inputField;
        public GameObject inputText;
        public GameObject alertText;
        public GameObject placeholder;

        /// <summary>
        /// Parent block's world position, recorded in Awake. OnFinished restores it after
        /// MoveUpToTypeInput has lifted the block.
        /// </summary>
        Vector3 parentBlockOriginPosition;

        void Awake()
        {
            // Read once in Awake, before any tap can shift the block, so the stored origin is the
            // resting position.
            float x = parentBlock.transform.position.x;
            float y = parentBlock.transform.position.y;
            float z = parentBlock.transform.position.z;

            parentBlockOriginPosition = new Vector3(x, y, z);
        }

        public void Refresh()
        {
            // Clears both the InputField and its display Text, hides any alert and shows the
            // placeholder again, so a reused panel starts empty.
            inputField.GetComponent<InputField>().text = string.Empty;
            inputText.GetComponent<Text>().text = string.Empty;
            alertText.SetActive(false);
            placeholder.GetComponent<Text>().enabled = true;
        }

        public string GetInput()
        {
            return inputField.GetComponent<InputField>().text;
        }

        /// <summary>
        /// Gives the same verdict as VerifyEmail on the current text and shows no alert itself.
        /// </summary>
        public bool InputIsValid()
        {
            string mail = inputField.GetComponent<InputField>().text;

            if(!AuthController.GetInstance().VerifyEmail(mail))
            {
                return false;
            }

            return true;
        }

        public void ShowAlert()
        {
            alertText.GetComponent<Text>().text = "帳號格式錯誤";
            alertText.SetActive(true);
        }

        public void ShowSelfMailAlert()
        {
            alertText.GetComponent<Text>().text = "你不能加自己好友";
            alertText.SetActive(true);
        }

        public void CloseAlert()
        {
            alertText.SetActive(false);
        }

        public void OnClicked()
        {
            MoveUpToTypeInput();
            placeholder.GetComponent<Text>().enabled = false;
        }

        public void OnValueChanged()
        {
            placeholder.GetComponent<Text>().enabled = false;
        }

        public void OnFinished()
        {
            parentBlock.transform.position = parentBlockOriginPosition;

            // An empty entry or a single space counts as blank. The field is cleared, the format
            // alert is shown and the placeholder comes back. Any other text goes on to the checks
            // below.
            if(inputField.GetComponent<InputField>().text == string.Empty || inputField.GetComponent<InputField>().text == " ")
            {
                inputField.GetComponent<InputField>().text = string.Empty;
                inputText.GetComponent<Text>().text = string.Empty;
                ShowAlert();
                placeholder.GetComponent<Text>().enabled = true;
                return;
            }

            string mail = inputField.GetComponent<InputField>().text;
            // Entering the signed-in account's own mail shows the self-add alert and returns
            // before the format check runs.
            string currentMail = Common.Api.ApiController.GetInstance().GetCurrentLoginMail();

            if(mail == currentMail)
            {
                ShowSelfMailAlert();
                return;
            }

            if(!AuthController.GetInstance().VerifyEmail(mail))
            {
                ShowAlert();
            }
            else
            {
                // A valid address hides any alert left from an earlier entry.
                alertText.SetActive(false);
            }

        }

        public void MoveUpToTypeInput()
        {
            // Raises the parent block by the gap between this object's world y and baseHeight. For
            // y = -5, upHeight = 5 + 15 = 20. For y = 4, it is 11. At 15 or above, upHeight stays
            // 0 and nothing moves.
            float baseHeight = 15f;
            float upHeight = 0.0f;
            
            if(transform.position.y < 0)
            {
                upHeight = 0f - transform.position.y + baseHeight;
            }
            else if(transform.position.y >= 0)
            {
                if(transform.position.y < baseHeight)
                {
                    upHeight = baseHeight - transform.position.y;
                }
            }

            float x = parentBlock.transform.position.x;
            float y = parentBlock.transform.position.y + upHeight;
            float z = parentBlock.transform.position.z;

            parentBlock.transform.position = new Vector3(x, y, z);
        }
    }
}
