/*
 * Drives a password input row: it lifts its parent block so the field stays in view while typing,
 * restores it afterward, and shows or hides an alert based on the shared AuthController's password
 * check. Awake stores the parent block's starting position; OnClicked raises the block through
 * MoveUpToTypeInput, and OnFinished puts it back and validates the input. Refresh clears the
 * field, its displayed text and the alert, and brings the placeholder back. Outside callers can
 * read the raw text with GetInput, check it with InputIsValid, or toggle the alert directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Auth;

namespace StartScene.SettingMenu.BindMenu
{
    public class PasswordBox : MonoBehaviour
    {
        // View
        public GameObject parentBlock;
        /// <summary>
        /// The InputField holds the entered value, while inputText and placeholder are separate
        /// Text objects that this script keeps in step by hand.
        /// </summary>
        public GameObject inputField;
        public GameObject inputText;
        public GameObject placeholder;
        public GameObject alertText;
        /// <summary>
        /// Captured once in Awake and written back in OnFinished, so a lifted block always returns
        /// to its starting place rather than drifting with repeated taps.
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
            // The field's value and its displayed Text are both cleared because they are separate
            // components.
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
        /// Reads the field directly, so it reports whatever is currently typed, including text
        /// entered after the last OnFinished.
        /// </summary>
        public bool InputIsValid()
        {
            string password = inputField.GetComponent<InputField>().text;
            AuthController authController = Common.Auth.AuthController.GetInstance();
            if (!authController.VerifyPassword(password))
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
            // The placeholder is hidden as soon as the field is tapped, not only once text is
            // entered.
            placeholder.GetComponent<Text>().enabled = false;
        }

        public void OnValueChanged()
        {
            placeholder.GetComponent<Text>().enabled = false;
        }

        public void OnFinished()
        {
            // Reset Position
            parentBlock.transform.position = parentBlockOriginPosition;

            // A lone space is treated as blank, the same as an empty string; the field is cleared,
            // the alert shown and the placeholder restored.
            if (inputField.GetComponent<InputField>().text == string.Empty || inputField.GetComponent<InputField>().text == " ")
            {
                inputField.GetComponent<InputField>().text = string.Empty;
                inputText.GetComponent<Text>().text = string.Empty;
                alertText.SetActive(true);
                placeholder.GetComponent<Text>().enabled = true;
            }
            else
            {
                string password = inputField.GetComponent<InputField>().text;
                AuthController authController = Common.Auth.AuthController.GetInstance();
                if (!authController.VerifyPassword(password))
                {
                    alertText.SetActive(true);
                }
                else
                {
                    alertText.SetActive(false);
                }

            }
        }

        /// <summary>
        /// Raises the parent block so this box's world y reaches viewMargin. At y = -40 the lift is
        /// 40 + 15 = 55; at y = 5 it is 15 - 5 = 10; at y = 15 or above moveHeight stays 0 and
        /// nothing moves. Only y changes, and OnFinished undoes the move.
        /// </summary>
        public void MoveUpToTypeInput()
        {
            // View Margin
            float viewMargin = 15f;
            float moveHeight = 0f;
            // Move Down
            if (transform.position.y < 0f)
            {
                moveHeight = -transform.position.y + viewMargin;
            }
            // Move Up
            else if (transform.position.y >= 0f)
            {
                if (transform.position.y < viewMargin)
                {
                    moveHeight = viewMargin - transform.position.y;
                }
            }
            // Set Position
            float x = parentBlock.transform.position.x;
            float y = parentBlock.transform.position.y + moveHeight;
            float z = parentBlock.transform.position.z;
            parentBlock.transform.position = new Vector3(x, y, z);

        }
    }
}
