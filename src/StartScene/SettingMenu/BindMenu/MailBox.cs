/*
 * Mail box of the bind menu. Its validity is decided entirely by AuthController.VerifyEmail on the
 * field's text. OnFinished restores parentBlock to its Awake position and treats empty text or a
 * single space as missing, clearing the field and showing the alert without calling VerifyEmail.
 * Other text shows or hides the alert by VerifyEmail's answer. MoveUpToTypeInput lifts the block
 * while typing, as the other bind boxes do.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Auth;
namespace StartScene.SettingMenu.BindMenu
{
    public class MailBox : MonoBehaviour
    {
        public GameObject parentBlock;
        public GameObject inputField;
        public GameObject inputText;
        public GameObject alertText;
        public GameObject placeholder;

        private Vector3 parentBlockOriginPosition;

        private void Awake()
        {
            float x = parentBlock.transform.position.x;
            float y = parentBlock.transform.position.y;
            float z = parentBlock.transform.position.z;
            parentBlockOriginPosition = new Vector3(x, y, z);
        }

        /// <summary>
        /// Called from BindMenuController.Refresh when the bind menu is opened.
        /// </summary>
        public void Refresh()
        {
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
        /// Unlike OnFinished, this has no shortcut for empty text, so empty input is judged by
        /// VerifyEmail alone.
        /// </summary>
        public bool InputIsValid()
        {
            string input = inputField.GetComponent<InputField>().text;
            if(!AuthController.GetInstance().VerifyEmail(input))
            {
                return false;
            }

            return true;
        }

        public void ShowAlert()
        {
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
            // The return skips VerifyEmail, so the alert shown here is for missing input, not a
            // bad format.
            if(inputField.GetComponent<InputField>().text == string.Empty || inputField.GetComponent<InputField>().text == " ")
            {
                inputField.GetComponent<InputField>().text = string.Empty;
                inputText.GetComponent<Text>().text = string.Empty;
                alertText.SetActive(true);
                placeholder.GetComponent<Text>().enabled = true;
                return;
            }

            string input = inputField.GetComponent<InputField>().text;
            if(!AuthController.GetInstance().VerifyEmail(input))
            {
                alertText.SetActive(true);
            }
            else
            {
                alertText.SetActive(false);
            }
        }

        /// <summary>
        /// The lift is 15 minus the box's y, with a floor of 0. At y -8 the lift is 23, at y 12 it
        /// is 3, and at y 30 it is 0.
        /// </summary>
        public void MoveUpToTypeInput()
        {
            float needMoveHightThreshold = 15;
            float needMoveHight = 0;

            if(transform.position.y < 0)
            {
                needMoveHight = -(transform.position.y) + needMoveHightThreshold;
            }
            else if(transform.position.y >= 0)
            {
                if(transform.position.y < needMoveHightThreshold)
                {
                    needMoveHight = needMoveHightThreshold - transform.position.y;
                }
            }

            float x = parentBlock.transform.position.x;
            float y = parentBlock.transform.position.y + needMoveHight;
            float z = parentBlock.transform.position.z;
            parentBlock.transform.position = new Vector3(x, y, z);
        }
    }
}
