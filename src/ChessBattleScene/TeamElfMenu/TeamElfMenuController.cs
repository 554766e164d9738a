/*
 * Fills and shows the line-up panel before a fight. Refresh writes both team names and fills each
 * side's icon slots from that team's type ids. Play starts the panel's "Play" clip, and
 * GetPlayAnimationTime reports that clip's length so a caller can wait for it. Active and Deactive
 * show and hide the panel.
 */
using Common.Elf_Chess;
using Common.Tool;
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.TeamElfMenu
{
    /// <summary>
    /// 隊伍精靈選單: both line-ups, shown before a PvP or simulated PvP fight.
    /// </summary>
    [System.Serializable]
    public class TeamElfMenuController
    {
        public GameObject self;
        public GameObject blueName;
        public GameObject redName;
        public GameObject[] blueElfIcons;
        public GameObject[] redElfIcons;

        public void Active()
        {
            self.SetActive(true);
        }

        public void Deactive()
        {
            self.SetActive(false);
        }

        public void Play()
        {
            self.GetComponent<Animator>().Play("Play");
        }

        public float GetPlayAnimationTime()
        {
            // Returns 0 when the panel's animator has no "Play" clip.
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "Play");
        }

        /// <summary>
        /// Shows the team names and the pieces of each side (the kings left out).
        /// </summary>
        public void Refresh()
        {
            blueName.GetComponent<Text>().text = DataController.GetInstance().GetBlueTeamName();
            redName.GetComponent<Text>().text = DataController.GetInstance().GetRedTeamName();
            RefreshIcons(blueElfIcons, DataController.GetInstance().GetBlueTeamElfTypeId());
            RefreshIcons(redElfIcons, DataController.GetInstance().GetRedTeamElfTypeId());
        }

        /// <summary>
        /// Slot i shows the sprite of typeIds[i], and slots past the id count are hidden. With 5
        /// slots and 3 ids, slots 0 to 2 show pieces and slots 3 and 4 are hidden. Ids beyond the
        /// slot count get no slot.
        /// </summary>
        private void RefreshIcons(GameObject[] icons, int[] typeIds)
        {
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i].SetActive(i < typeIds.Length);
                if (i < typeIds.Length)
                {
                    string imagePath = ElfDataController.GetInstance().GetElfData(typeIds[i]).imagePath;
                    icons[i].GetComponent<Image>().sprite = Common.AssetsBundleManager.ElfAssetsBundle.GetBundle().LoadAsset<Sprite>(imagePath);
                }
            }
        }
    }
}
