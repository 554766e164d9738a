/*
 * One row of the friend list. Refresh fills the rank number, name, level name and score with
 * level-coloured texts and keeps the FriendData. The self row gets its Button disabled and a light
 * blue tint. Other rows are re-enabled with white, because pooled rows are reused for different
 * entries. A tap opens the battle panel for the stored friend.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Datacache;
using Common.Level;
using PrepareScene;

namespace StartScene.FriendMenu.MainMenu
{
    public class FriendDeck : MonoBehaviour
    {
        public GameObject numberObj;
        public GameObject nameObj;
        public GameObject levelObj;
        public GameObject scoreObj;

        /// <summary>
        /// Null until the first Refresh. While it is null, OnClicked does nothing and GetMid
        /// returns an empty string.
        /// </summary>
        FriendData currentFriendData;

        public void OnClicked()
        {
            if(currentFriendData == null)
            {
                return;
            }

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().talkBlockClick);
            MainController.GetInstance().battleMenu.Active();
            MainController.GetInstance().battleMenu.ZoomIn();
            MainController.GetInstance().battleMenu.Refresh(currentFriendData);
        }

        public string GetMid()
        {
            if(currentFriendData == null)
            {
                return string.Empty;
            }

            return currentFriendData.mid;
        }

        public void Refresh(int pNumber, FriendData friendData)
        {
            if(friendData.mid == "self")
            {
                GetComponent<Button>().enabled = false;
                GetComponent<Image>().color = new Color(190f / 255, 230f / 255, 1);
            }
            else
            {
                GetComponent<Button>().enabled = true;
                GetComponent<Image>().color = new Color(1, 1, 1);
            }

            // pNumber is the 1-based position passed by MainMenuController, shown as, for example,
            // "3.".
            numberObj.GetComponent<Text>().text = pNumber.ToString() + ".";
            nameObj.GetComponent<Text>().text = friendData.name;
            string levelName = LevelDataController.GetInstance().GetLevelName((LevelType)friendData.level);
            levelObj.GetComponent<Text>().text = levelName;
            scoreObj.GetComponent<Text>().text = friendData.score.ToString() + "分";
            levelObj.GetComponent<Text>().color = LevelDataController.GetInstance().GetLevelColor((LevelType)friendData.level);
            scoreObj.GetComponent<Text>().color = LevelDataController.GetInstance().GetLevelColor((LevelType)friendData.level);

            currentFriendData = friendData;
        }
    }
}
