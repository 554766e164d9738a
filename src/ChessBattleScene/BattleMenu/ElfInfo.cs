/*
 * Fills a battle-menu info panel for one piece. Refresh looks up the piece's battle record by team
 * and index, then the type's base record by type id, and writes a tint, an icon, a name and stats
 * into the assigned child objects. ShowAsElf and ShowAsKing only swap which of the skill, level
 * and score texts are visible, and Refresh picks one by comparing the type id with the configured
 * king id. Stat colours come from rich-text color tags that compare current values against
 * unbuffed ones.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.BattleMenu
{
    public class ElfInfo : MonoBehaviour
    {
        /// <summary>
        /// Scene references set in the Inspector; Refresh fetches an Image or Text component from
        /// them on every call, so each object it writes to must carry the component it is used as.
        /// </summary>
        public GameObject block;
        public GameObject elfIcon;
        public GameObject nameText;
        public GameObject attackText;
        public GameObject lifeText;
        public GameObject skillText;
        public GameObject attackBlock;
        public GameObject lifeBlock;
        public GameObject userLevelText;
        public GameObject userScoreText;

        public void ShowAsElf()
        {
            skillText.SetActive(true);
            userLevelText.SetActive(false);
            userScoreText.SetActive(false);
        }

        public void ShowAsKing()
        {
            skillText.SetActive(false);
            userLevelText.SetActive(true);
            userScoreText.SetActive(true);
        }

        /// <summary>
        /// Both lookups run before anything is drawn. The base record supplies the image path, type
        /// name and skill text, while the battle record supplies the type id and an optional
        /// per-piece name.
        /// </summary>
        public void Refresh(Elf elf)
        {
            Common.Datacache.BattleElfData elfData = BattleElfDataController.GetInstance().GetElfDataByIndex(elf.GetTeam(), elf.GetIndex());
            Common.Elf_Chess.ElfData baseElfData = Common.Elf_Chess.ElfDataController.GetInstance().GetElfData(elfData.typeId);

            // Blue gets one tint and any other team the other. Components are byte values divided
            // by 255 into Unity's 0–1 range, and both tints share alpha 180/255.
            if (elf.GetTeam() == Common.Datacache.Team.Blue)
            {
                block.GetComponent<UnityEngine.UI.Image>().color = new Color(228 / 255f, 255 / 255f, 255 / 255f, 180 / 255f);
            }
            else
            {
                block.GetComponent<UnityEngine.UI.Image>().color = new Color(255 / 255f, 229 / 255f, 237 / 255f, 180 / 255f);
            }

            var elfSprite = Common.AssetsBundleManager.ElfAssetsBundle.GetBundle().LoadAsset<Sprite>(baseElfData.imagePath);
            elfIcon.GetComponent<UnityEngine.UI.Image>().sprite = elfSprite;

            // A king is detected by type id against Base.Config.KingElfId. It shows the team's
            // name, level and score in place of a piece name and skill.
            if(elfData.typeId == Base.Config.KingElfId)
            {
                ShowAsKing();
                nameText.GetComponent<UnityEngine.UI.Text>().text = DataController.GetInstance().GetTeamName(elf.GetTeam());
                userLevelText.GetComponent<UnityEngine.UI.Text>().text = "階級:" + DataController.GetInstance().GetTeamLevelName(elf.GetTeam());
                userScoreText.GetComponent<UnityEngine.UI.Text>().text = "分數:" + DataController.GetInstance().GetTeamScore(elf.GetTeam()).ToString();
            }
            else
            {
                ShowAsElf();
                // A piece whose battle record has an empty name falls back to its type name.
                if (elfData.name == string.Empty)
                {
                    nameText.GetComponent<UnityEngine.UI.Text>().text = baseElfData.typeName;
                }
                else
                {
                    nameText.GetComponent<UnityEngine.UI.Text>().text = elfData.name;
                }
                skillText.GetComponent<UnityEngine.UI.Text>().text = baseElfData.skillInfo;
            }


            // Passing false gives the unbuffed attack and true the value with modifiers. For
            // example, base 3 and final 5 shows a green 5, and final 2 shows a red 2. The three
            // branches cover every ordering, so the text is always overwritten.
            int baseAttack = elf.GetAttribute(Common.Elf_Chess.Attribute.Attack, false);
            int finalAttack = elf.GetAttribute(Common.Elf_Chess.Attribute.Attack, true);
            if (baseAttack == finalAttack)
            {
                attackText.GetComponent<UnityEngine.UI.Text>().text = finalAttack.ToString();
            }
            else if (baseAttack < finalAttack)
            {
                attackText.GetComponent<UnityEngine.UI.Text>().text = "<color=green>" + finalAttack.ToString() + "</color>";
            }
            else if (baseAttack > finalAttack)
            {
                attackText.GetComponent<UnityEngine.UI.Text>().text = "<color=red>" + finalAttack.ToString() + "</color>";
            }

            // Base life is the unbuffed value and current life is what the piece has now. For
            // example, base 4, current 6 and no loss shows a green 6, while base 4, current 3 with
            // a loss of 1 shows a red 3.
            int baseLife = elf.GetAttribute(Common.Elf_Chess.Attribute.Life, false);
            int finalLife = elf.GetCurrentLife();
            int lifeLoss = elf.GetLifeLoss();
            // Any damage taken wins and turns life red, even when buffs push it above base. A
            // healthy piece above base shows green.
            if (lifeLoss > 0)
            {
                lifeText.GetComponent<UnityEngine.UI.Text>().text = "<color=red>" + finalLife.ToString() + "</color>";
            }
            else if (finalLife > baseLife)
            {
                lifeText.GetComponent<UnityEngine.UI.Text>().text = "<color=green>" + finalLife.ToString() + "</color>";
            }
            else
            {
                lifeText.GetComponent<UnityEngine.UI.Text>().text = finalLife.ToString();
            }
        }
    }
}
