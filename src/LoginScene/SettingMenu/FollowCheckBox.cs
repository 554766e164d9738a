/*
 * Confirmation input box whose text must equal that of followInputField. Tapping it raises the
 * parent block so this box reaches y 15 while typing. Finishing restores the position saved in
 * Awake, clears blank input, and shows or hides the mismatch alert.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LoginScene.SettingMenu
{
    public class FollowCheckBox : MonoBehaviour
    {
        public GameObject parentBlock;
        public GameObject inputField;
        public GameObject inputText;
        public GameObject alertText;
        public GameObject followInputField;
        public GameObject placeholder;
        /// <summary>
        /// World position of parentBlock, captured once in Awake; OnFinished puts the block back
        /// here after MoveUpToTypeInput has shifted it.
        /// </summary>
        private Vector3 parentBlockOriginPosition;

        void Awake()
        {
            float x = parentBlock.transform.position.x;
            float y = parentBlock.transform.position.y;
            float z = parentBlock.transform.position.z;
            parentBlockOriginPosition = new Vector3(x, y, z);
        }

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
        /// Plain string equality, so two empty fields count as valid, while any difference in case
        /// or spacing fails.
        /// </summary>
        public bool InputIsValid()
        {
            string input = inputField.GetComponent<InputField>().text;
            string followInput = followInputField.GetComponent<InputField>().text;
            if (input != followInput)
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
            // Input that is empty or exactly one space is treated as blank: it is cleared and the
            // placeholder shows again. Two or more spaces are kept.
            if (inputField.GetComponent<InputField>().text == string.Empty
                || inputField.GetComponent<InputField>().text == " ")
            {
                inputField.GetComponent<InputField>().text = string.Empty;
                inputText.GetComponent<Text>().text = string.Empty;
                placeholder.GetComponent<Text>().enabled = true;
            }
            string input = inputField.GetComponent<InputField>().text;
            string followInput = followInputField.GetComponent<InputField>().text;
            if (input != followInput)
            {
                alertText.SetActive(true);
            }
            else
            {
                alertText.SetActive(false);
            }
        }

        /// <summary>
        /// The shift is computed from this object's y and applied to parentBlock. A y of -5 gives
        /// 20, a y of 6 gives 9, and a y of 15 or above gives 0, which leaves the block where it
        /// is.
        /// </summary>
        public void MoveUpToTypeInput()
        {
            float desirePosY = 15.0f;
            float additionalPosY = 0;
            if (transform.position.y < 0.0f)
            {
                additionalPosY = -transform.position.y + desirePosY;
            }
            else if (transform.position.y >= 0.0f)
            {
                if (transform.position.y < desirePosY)
                {
                    additionalPosY = desirePosY - transform.position.y;
                }
            }

            float x = parentBlock.transform.position.x;
            float y = parentBlock.transform.position.y + additionalPosY;
            float z = parentBlock.transform.position.z;
            parentBlock.transform.position = new Vector3(x, y, z);
        }
    }
}
