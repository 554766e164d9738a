using System;
using System.Collections;
using Common.Stage;
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.StoryMenu
{
    /// <summary>
    /// 故事選單: shows the stage's start talk line by line; when it closes (skipped or ended) the
    /// first round starts. A stage without talk (the computer challenge) closes at once.
    /// </summary>
    [Serializable]
    public class StoryMenuController
    {
        /// <summary>
        /// Seconds each line stays on screen.
        /// </summary>
        private const float lineTime = 3f;

        public GameObject self;
        public GameObject content;

        /// <summary>
        /// Set once the story starts closing, so the round is started only once.
        /// </summary>
        public bool isStartStoryClosed;

        public void PlayStartStory()
        {
            isStartStoryClosed = false;
            MainController.GetInstance().StartCoroutine(PlayStartTalk());
        }

        private IEnumerator PlayStartTalk()
        {
            int chapter = DataController.GetInstance().GetStoryModeChapter();
            int stage = DataController.GetInstance().GetStoryModeStage();
            int length = StageDataController.GetInstance().GetStartTalkContentLength(chapter, stage);

            self.SetActive(length > 0);
            for (int i = 0; i < length && !isStartStoryClosed; i++)
            {
                content.GetComponent<Text>().text = StageDataController.GetInstance().GetStartTalkContent(chapter, stage, i);
                yield return MainController.GetInstance().Wait(lineTime);
            }

            if (!isStartStoryClosed)
            {
                isStartStoryClosed = true;
                yield return CloseStartStory();
            }
        }

        /// <summary>
        /// Closes the story and starts the first round.
        /// </summary>
        public IEnumerator CloseStartStory()
        {
            self.SetActive(false);
            MainController.GetInstance().roundMenu.StartRound();
            yield break;
        }
    }
}
