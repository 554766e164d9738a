/*
 * Drives one password input inside a form block. A tap raises the parent block so the field
 * reaches y 15, and an edit hides the placeholder. Ending the edit restores the block's Awake
 * position and shows the alert for blank or rejected text. The form collects the value through
 * GetInput after checking InputIsValid.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Auth;

namespace LoginScene.SettingMenu
{
    /// <summary>
    /// Password field, valid when AuthController.VerifyPassword accepts its text (8 to 16 letters or digits).
    /// </summary>
    public class PasswordBox : MonoBehaviour
    {
        public GameObject parentBlock;
        public GameObject inputField;
        public GameObject inputText;
        public GameObject alertText;
        public GameObject placeholder;
        /// <summary>
        /// Taken from the parent block in Awake, before any lift; every OnFinished returns the
        /// block to it.
        /// </summary>
        private Vector3 parentBlockOriginPosition;

        void Awake()
        {
            float x = parentBlock.transform.position.x;
            float y = parentBlock.transform.position.y;
            float z = parentBlock.transform.position.z;
            parentBlockOriginPosition = new Vector3(x, y, z);
        }

        /// <summary>
        /// Used to clear the form: empties field and label, hides the alert, shows the placeholder
        /// again.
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

        public bool InputIsValid()
        {
            string input = inputField.GetComponent<InputField>().text;
            // Checks the text at call time, so a form may call it without waiting for OnFinished.
            return AuthController.GetInstance().VerifyPassword(input);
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
            // Hidden on each change; only the blank branch of OnFinished or Refresh shows it
            // again.
            placeholder.GetComponent<Text>().enabled = false;
        }

        /// <summary>
        /// Input that is empty or a single space is cleared and alerted at once.
        /// </summary>
        public void OnFinished()
        {
            // Put back first, so the block drops whichever branch follows.
            parentBlock.transform.position = parentBlockOriginPosition;
            if (inputField.GetComponent<InputField>().text == string.Empty
                || inputField.GetComponent<InputField>().text == " ")
            {
                // A lone space is wiped as well, leaving the field truly empty with the hint back.
                inputField.GetComponent<InputField>().text = string.Empty;
                inputText.GetComponent<Text>().text = string.Empty;
                alertText.SetActive(true);
                placeholder.GetComponent<Text>().enabled = true;
                return;
            }
            // Past the blank check, the alert simply mirrors VerifyPassword's result.
            alertText.SetActive(!InputIsValid());
        }

        /// <summary>
        /// Lifts the parent block so this field sits at y of at least 15.
        /// </summary>
        public void MoveUpToTypeInput()
        {
            float desirePosY = 15.0f;
            float additionalPosY = 0;
            if (transform.position.y < desirePosY)
            {
                // Example: a field at y 4 gives a lift of 11; at 15 or above the lift stays 0.
                additionalPosY = desirePosY - transform.position.y;
            }

            float x = parentBlock.transform.position.x;
            float y = parentBlock.transform.position.y + additionalPosY;
            float z = parentBlock.transform.position.z;
            parentBlock.transform.position = new Vector3(x, y, z);
        }
    }
}
