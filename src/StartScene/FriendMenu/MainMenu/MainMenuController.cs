/*
 * Serializable holder of the friend list panel. Refresh shows only a bind-mail notice when no
 * login mail is set. Otherwise it updates and sorts the list through DataController and makes the
 * row objects under friendDeckGroup match it, taking new rows from an ObjectPool and destroying
 * extras. Move animations and their lengths come from the panel's Animator.
 */
using System.Collections.Generic;
using UnityEngine;
using Common.Datacache;
using Common.Pool;
using Common.Tool;
using Common.Level;

namespace StartScene.FriendMenu.MainMenu
{
    [System.Serializable]
    public class MainMenuController
    {
        public GameObject self;
        public ObjectPool friendDeckPool;
        public GameObject titleBlock;
        public GameObject friendDeckGroup;
        public GameObject friendScrollPanel;
        public GameObject needBindMailText;

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            self.SetActive(false);
        }

        /// <summary>
        /// CrossFade with zero duration followed by Update(0) snaps the Animator to the Normal
        /// state at once instead of on the next frame.
        /// </summary>
        public void ResetAnimation()
        {
            self.GetComponent<Animator>().CrossFade("Normal", 0f);
            self.GetComponent<Animator>().Update(0f);
        }

        public bool IsActive()
        {
            return self.activeSelf;
        }

        public void MoveIn()
        {
            self.GetComponent<Animator>().Play("MoveIn");
        }

        public void MoveOut()
        {
            self.GetComponent<Animator>().Play("MoveOut");
        }

        public float GetMoveInTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "MoveIn");
        }

        public float GetMoveOutTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "MoveOut");
        }

        public void Refresh()
        {
            string mail = Common.Api.ApiController.GetInstance().GetCurrentLoginMail();

            // An empty login mail hides the title and scroll panel and returns before the friend
            // list is touched.
            if(mail == string.Empty)
            {
                titleBlock.SetActive(false);
                needBindMailText.SetActive(true);
                friendScrollPanel.SetActive(false);
                return;
            }

            titleBlock.SetActive(true);
            needBindMailText.SetActive(false);
            friendScrollPanel.SetActive(true);

            DataController.GetInstance().ResetAndAddSelfToFriendList();
            DataController.GetInstance().SortFriendListByLevelAndScore();
            List<FriendData> friendList = DataController.GetInstance().GetFriendDataList();

            // Only the shortfall is taken from the pool: 3 child rows and 5 friends adds 2.
            // SetParent with false keeps each row's local layout values rather than its world
            // position.
            if(friendDeckGroup.transform.childCount < friendList.Count)
            {
                int createCount = friendList.Count - friendDeckGroup.transform.childCount;

                for(int i = 0; i < createCount; i++)
                {
                    GameObject obj = friendDeckPool.GetObject();
                    obj.transform.SetParent(friendDeckGroup.transform, false);
                }
            }

            for(int i = 0; i < friendDeckGroup.transform.childCount; i++)
            {
                GameObject obj = friendDeckGroup.transform.GetChild(i).gameObject;

                // Rows beyond the list length are destroyed, not returned to the pool.
                // Object.Destroy takes effect at the end of the frame, so childCount does not
                // shrink inside this loop and the indices stay valid.
                if(i >= friendList.Count)
                {
                    Object.Destroy(obj);
                    continue;
                }
                
                // Rank numbers start at 1 and follow the sorted order, so the self row shows its
                // place among the friends.
                int number = i + 1;
                obj.GetComponent<FriendDeck>().Refresh(number, friendList[i]);
            }
        }
    }
}
