/*
 * Fills the application block with Config.Version and the current user id, split on '-' and
 * rejoined with a line break after the second segment.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Api;
using Base;

namespace LoginScene.SettingMenu.ApplicationBlock
{
    public class ApplicationBlockController : MonoBehaviour
    {
        public GameObject self;
        public GameObject versionValue;
        public GameObject userId;

        public void Refresh()
        {
            versionValue.GetComponent<Text>().text = Config.Version;
            string uid = ApiController.GetInstance().GetCurrentUserId();
            string[] uidSegment = uid.Split('-');
            string formatUid = string.Empty;
            // Example: "aa-bb-cc-dd" becomes "aa-bb\ncc-dd". An id with exactly two segments ends
            // in a trailing line break, and an id with no '-' is shown unchanged.
            for (int i = 0; i < uidSegment.Length; i++)
            {
                formatUid += uidSegment[i];
                if (i == 1)
                {
                    formatUid += "\n";
                }
                else if(i < uidSegment.Length - 1)
                {
                    formatUid += "-";
                }
            }
            userId.GetComponent<Text>().text = formatUid;
        }
    }
}
