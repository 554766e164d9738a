/*
 * Confirm-password box of the bind menu. It is valid only when its text equals followInputField's
 * text exactly, with case counted. Like MailBox, it lifts parentBlock while typing and restores
 * the position captured in Awake when editing ends. It then shows or hides the mismatch alert.
 * Refresh clears it when the bind menu opens.
 */
using UnityEngine;
using UnityEngine.UI;

namespace StartScene.SettingMenu.BindMenu
{
    public class FollowCheckBox : MonoBehaviour
    {
        public GameObject parentBlock;
        public GameObject inputField;
        public GameObject inputText;
        public GameObject alertText;
        public GameObject followInputField;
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
        /// Two empty fields are equal and pass. This box does not test for emptiness itself.
        /// </summary>
        public bool InputIsValid()
        {
            string input = inputField.GetComponent<InputField>().text;
            string followInput = followInputField.GetComponent<InputField>().text;
            if(input != followInput)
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
            // A lone space is replaced with an empty string before the comparison below. A single
            // space against an empty follow field therefore counts as a match, while two spaces
            // are left as they are.
            if(inputField.GetComponent<InputField>().text == string.Empty || inputField.GetComponent<InputField>().text == " ")
            {
                inputField.GetComponent<InputField>().text = string.Empty;
                inputText.GetComponent<Text>().text = string.Empty;
                placeholder.GetComponent<Text>().enabled = true;
            }

            // Unlike MailBox, empty input does not return early and still goes through the
            // comparison.
            string input = inputField.GetComponent<InputField>().text;
            string followInput = followInputField.GetComponent<InputField>().text;
            if(input != followInput)
            {
                alertText.SetActive(true);
            }
            else
            {
                alertText.SetActive(false);
            }
        }

        /// <summary>
        /// The lift is 15 minus the box's y, with a floor of 0. At y -4 the lift is 19, at y 10 it
        /// is 5, and at y 15 it is 0.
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
