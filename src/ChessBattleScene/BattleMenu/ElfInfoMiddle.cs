/*
 * Drives a larger, animated version of the piece info panel. Refresh fills it from the same battle
 * and base records that the smaller panel uses, while ZoomIn, ZoomOut, Close and ZoomOutAndClose
 * drive Animator states to show and hide it. Both closing paths end by deactivating the panel's
 * GameObject.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace ChessBattleScene.BattleMenu
{
    public class ElfInfoMiddle : MonoBehaviour
    {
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

        /// <summary>
        /// Play switches straight to a state looked up by name. The controller needs states called
        /// ZoomIn, ZoomOut and Normal, so renaming them there breaks these calls.
        /// </summary>
        public void ZoomIn()
        {
            GetComponent<Animator>().Play("ZoomIn");
        }

        public void ZoomOut()
        {
            GetComponent<Animator>().Play("ZoomOut");
        }

        public void Refresh(Elf elf)
        {
            // Kings are detected here with elf.IsKing(). The level and score texts are toggled
            // first, while the skill text stays visible for both kinds and gets a fixed label for
            // kings.
            if (elf.IsKing())
            {
                userLevelText.SetActive(true);
                userScoreText.SetActive(true);
            }
            else
            {
                userLevelText.SetActive(false);
                userScoreText.SetActive(false);
            }

            Common.Datacache.BattleElfData elfData = BattleElfDataController.GetInstance().GetElfDataByIndex(elf.GetTeam(), elf.GetIndex());
            Common.Elf_Chess.ElfData baseElfData = Common.Elf_Chess.ElfDataController.GetInstance().GetElfData(elfData.typeId);

            // These are the same team tints as the smaller panel but with alpha 235/255, so this
            // panel is more opaque.
            if (elf.GetTeam() == Common.Datacache.Team.Blue)
            {
                block.GetComponent<UnityEngine.UI.Image>().color = new Color(228 / 255f, 255 / 255f, 255 / 255f, 235 / 255f);
            }
            else
            {
                block.GetComponent<UnityEngine.UI.Image>().color = new Color(255 / 255f, 229 / 255f, 237 / 255f, 235 / 255f);
            }

            var elfSprite = Common.AssetsBundleManager.ElfAssetsBundle.GetBundle().LoadAsset<Sprite>(baseElfData.imagePath);
            elfIcon.GetComponent<UnityEngine.UI.Image>().sprite = elfSprite;
            if(elf.IsKing())
            {
                nameText.GetComponent<UnityEngine.UI.Text>().text = DataController.GetInstance().GetTeamName(elf.GetTeam());
                userLevelText.GetComponent<UnityEngine.UI.Text>().text = "階級:" + DataController.GetInstance().GetTeamLevelName(elf.GetTeam());
                userScoreText.GetComponent<UnityEngine.UI.Text>().text = "分數:" + DataController.GetInstance().GetTeamScore(elf.GetTeam()).ToString();
                skillText.GetComponent<UnityEngine.UI.Text>().text = "技能:無";
            }
            else
            {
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
            
            // Base is the unbuffed attack and final includes modifiers. The branches cover the
            // equal, raised and lowered cases, so the text is always set; for example, base 4 and
            // final 6 gives a green 6.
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

            

            // For example, base 5, current 5 and no loss stays plain, while base 5, current 7 and
            // unhurt shows a green 7.
            int baseLife = elf.GetAttribute(Common.Elf_Chess.Attribute.Life, false);
            int finalLife = elf.GetCurrentLife();
            int lifeLoss = elf.GetLifeLoss();
            // Damage takes priority over buffs, so a hurt piece reads red even above base life.
            if (lifeLoss > 0)
            {
                lifeText.GetComponent<UnityEngine.UI.Text>().text = "<color=red>" + finalLife.ToString() + "</color>";
            }
            else if(finalLife > baseLife)
            {
                lifeText.GetComponent<UnityEngine.UI.Text>().text = "<color=green>" + finalLife.ToString() + "</color>";
            }
            else
            {
                lifeText.GetComponent<UnityEngine.UI.Text>().text = finalLife.ToString();
            }
        }

        /// <summary>
        /// The Animator is reset before deactivating, so the Normal pose is applied while the panel
        /// is still active.
        /// </summary>
        public void Close()
        {
            ResetAnimation();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// CrossFade with a zero duration jumps to the Normal state, and Update(0) evaluates the
        /// Animator at once so the pose lands this frame instead of on the next Animator tick.
        /// </summary>
        public void ResetAnimation()
        {
            GetComponent<Animator>().CrossFade("Normal", 0);
            GetComponent<Animator>().Update(0);
        }

        /// <summary>
        /// This is a coroutine and must be started with StartCoroutine. It gives the ZoomOut state
        /// 0.3 seconds through MainController's Wait before deactivating, and unlike Close it does
        /// not reset to Normal.
        /// </summary>
        public IEnumerator ZoomOutAndClose()
        {
            ZoomOut();
            yield return MainController.GetInstance().Wait(0.3f);
            gameObject.SetActive(false);
        }
    }
}
