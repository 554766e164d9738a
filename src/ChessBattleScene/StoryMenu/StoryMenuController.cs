using System;
using System.Collections;
using Common.Stage;
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.StoryMenu
{
    /// <summary>
    /// 故事選單: shows the stage's start talk line by line; when it closes (skipped or ended) the
    /// first round starts. A won stage's end talk plays the same way before the victory menu.
    /// A stage without talk (the computer challenge) closes at once.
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

        /// <summary>
        /// Which talk is playing: the start talk or the end talk.
        /// </summary>
        public StoryMode mode;

        public void PlayStartStory()
        {
            mode = StoryMode.Start;
            isStartStoryClosed = false;
            MainController.GetInstance().StartCoroutine(PlayTalk());
        }

        /// <summary>
        /// Plays the end talk; ends once the talk has ended or been skipped.
        /// </summary>
        public IEnumerator PlayEndStory()
        {
            mode = StoryMode.End;
            isStartStoryClosed = false;
            MainController.GetInstance().StartCoroutine(PlayTalk());
            yield return new WaitUntil(() => isStartStoryClosed);
        }

        private IEnumerator PlayTalk()
        {
            int chapter = DataController.GetInstance().GetStoryModeChapter();
            int stage = DataController.GetInstance().GetStoryModeStage();
            StageDataController stageData = StageDataController.GetInstance();
            int length = mode == StoryMode.Start ? stageData.GetStartTalkContentLength(chapter, stage) : stageData.GetEndTalkContentLength(chapter, stage);
            StoryMode talk = mode;

            self.SetActive(length > 0);
            for (int i = 0; i < length && !isStartStoryClosed && mode == talk; i++)
            {
                content.GetComponent<Text>().text = mode == StoryMode.Start ? stageData.GetStartTalkContent(chapter, stage, i) : stageData.GetEndTalkContent(chapter, stage, i);
                yield return MainController.GetInstance().Wait(lineTime);
            }

            if (!isStartStoryClosed && mode == talk)
            {
                isStartStoryClosed = true;
                yield return CloseStartStory();
            }
        }

        /// <summary>
        /// Closes the story; the start talk's close starts the first round.
        /// </summary>
        public IEnumerator CloseStartStory()
        {
            self.SetActive(false);
            if (mode == StoryMode.Start)
            {
                MainController.GetInstance().roundMenu.StartRound();
            }
            yield break;
        }
    }
}
