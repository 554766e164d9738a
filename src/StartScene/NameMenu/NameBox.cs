/*
 * Handles the nickname field on the name menu. The field is cleared whenever the object is
 * enabled, and its parent block is lifted so the box stays in view while typing. When editing
 * ends, the block returns to its Awake position and one of two alerts may be shown. The empty
 * check runs first, then the dirty-word check, then the AuthController nickname rule, and only the
 * first two wipe the input. OkButton repeats its own checks on submit.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Tool;

namespace StartScene.NameMenu
{
    public class NameBox : MonoBehaviour
    {
        public GameObject parentBlock;
        public GameObject text;
        public GameObject placeholder;
        public GameObject alertText;
        public GameObject dirtyAlertText;

        /// <summary>
        /// Captured once in Awake. OnFinished restores it, so a lift from MoveUpToTypeInput lasts
        /// only while editing.
        /// </summary>
        private Vector3 parentBlockOriginPosition;

        private void Awake()
        {
            float x = parentBlock.transform.position.x;
            float y = parentBlock.transform.position.y;
            float z = parentBlock.transform.position.z;
            parentBlockOriginPosition = new Vector3(x, y, z);
        }

        /// <summary>
        /// Runs each time the name menu is shown, so earlier text and alerts are gone.
        /// </summary>
        void OnEnable()
        {
            this.GetComponent<InputField>().text = string.Empty;
            text.GetComponent<Text>().text = string.Empty;
            alertText.SetActive(false);
            dirtyAlertText.SetActive(false);
            placeholder.GetComponent<Text>().enabled = true;
        }

        public void OnClicked()
        {
            MoveUpToTypeInput();
            placeholder.GetComponent<Text>().enabled = false;
        }

        /// <summary>
        /// Both branches give a lift of 15 minus the box's current y. At y -10 the lift is 25, at y
        /// 6 it is 9, and at y 15 or above it is 0. The lift is applied to parentBlock, so a box
        /// that moves with it ends at y 15.
        /// </summary>
        public void MoveUpToTypeInput()
        {
            float needMoveHightThreshold = 15;
            float needMoveHight = 0;

            if(this.transform.position.y < 0)
            {
                needMoveHight = -(this.transform.position.y) + needMoveHightThreshold;
            }
            else if(this.transform.position.y >= 0)
            {
                if(this.transform.position.y < needMoveHightThreshold)
                {
                    needMoveHight = needMoveHightThreshold - this.transform.position.y;
                }
            }

            float x = parentBlock.transform.position.x;
            float y = parentBlock.transform.position.y + needMoveHight;
            float z = parentBlock.transform.position.z;
            parentBlock.transform.position = new Vector3(x, y, z);
        }

        public void OnValueChanged()
        {
            placeholder.GetComponent<Text>().enabled = false;
        }

        public void OnFinished()
        {
            parentBlock.transform.position = parentBlockOriginPosition;
            // This check reads the displayed Text, but the nickname rule below reads the
            // InputField text. A lone space counts as empty, but two spaces do not.
            if(text.GetComponent<Text>().text == string.Empty || text.GetComponent<Text>().text == " ")
            {
                this.GetComponent<InputField>().text = string.Empty;
                text.GetComponent<Text>().text = string.Empty;
                alertText.SetActive(true);
                dirtyAlertText.SetActive(false);
                placeholder.GetComponent<Text>().enabled = true;
            }
            else if(DirtyWordTool.GetInstance().IsContainDirtyWord(text.GetComponent<Text>().text))
            {
                this.GetComponent<InputField>().text = string.Empty;
                text.GetComponent<Text>().text = string.Empty;
                alertText.SetActive(false);
                dirtyAlertText.SetActive(true);
                placeholder.GetComponent<Text>().enabled = true;
            }
            else if(!Common.Auth.AuthController.GetInstance().VerifyNickName(GetComponent<InputField>().text))
            {
                alertText.SetActive(true);
            }
            else
            {
                alertText.SetActive(false);
            }
        }
    }
}
