/*
 * Fills and animates the elf information popup. The GameObjects assigned in the inspector carry
 * Text and Image components, which Refresh fills for one typeId from ElfDataController's data and
 * the elf asset bundle. Active and Deactive toggle the popup's root, ZoomIn and ZoomOut play the
 * named Animator states, and GetZoomOutTime tells callers how long to wait before hiding the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using StartScene;
using Common.Elf_Chess;
using Common.AssetsBundleManager;
using Common.Tool;
/*
  精靈資訊選單
 */
namespace StartScene.ShopMenu.ElfInfoMenu
{
    /// <summary>
    /// Serializable so its references can be set in the inspector as a field of the shop's
    /// MainController.
    /// </summary>
    [System.Serializable]
    public class ElfInfoMenuController
    {
        public GameObject self;
        public GameObject nameText;
        public GameObject consumeText;
        public GameObject elfIcon;
        public GameObject elfIntroText;
        public GameObject attackText;
        public GameObject lifeText;
        public GameObject skillInfoText;
        public Sprite powerKindSprite;
        public Sprite speedKindSprite;
        public Sprite wisdomKindSprite;

        public void Active()
        {
            self.SetActive(true);
        }
        public void Deactive()
        {
            self.SetActive(false);
        }
        public void ZoomIn()
        {
            self.GetComponent<Animator>().Play("ZoomIn");
        }
        public void ZoomOut()
        {
            self.GetComponent<Animator>().Play("ZoomOut");
        }

        public float GetZoomOutTime()
        {
            // Callers delay Deactive by this length so the ZoomOut animation is not cut off.
            return AnimationTool.GetInstance().GetAnimationTime(self.GetComponent<Animator>(), "ZoomOut");
        }

        /// <summary>
        /// Each Refresh… step fetches the elf data on its own, so each can also be called
        /// separately.
        /// </summary>
        public void Refresh(int typeId)
        {
            RefreshName(typeId);
            RefreshElf(typeId);
            RefreshInfo(typeId);
            RefreshSkillInfo(typeId);
        }

        public void RefreshName(int typeId)
        {
            ElfData elfData = ElfDataController.GetInstance().GetElfData(typeId);
            nameText.GetComponent<Text>().text = elfData.typeName;
        }

        public void RefreshElf(int typeId)
        {
            ElfData elfData = ElfDataController.GetInstance().GetElfData(typeId);
            // Uses imagePath as the asset name within the elf bundle.
            Sprite elfIconSprite = ElfAssetsBundle.GetBundle().LoadAsset<Sprite>(elfData.imagePath);
            elfIcon.GetComponent<Image>().sprite = elfIconSprite;
            elfIntroText.GetComponent<Text>().text = elfData.intro;
        }

        public void RefreshInfo(int typeId)
        {
            ElfData elfData = ElfDataController.GetInstance().GetElfData(typeId);
            int attack = elfData.attack;
            int life = elfData.life;
            int consume = elfData.consume;

            attackText.GetComponent<Text>().text = attack.ToString();
            lifeText.GetComponent<Text>().text = life.ToString();
            consumeText.GetComponent<Text>().text = consume.ToString();
        }

        public void RefreshSkillInfo(int typeId)
        {
            ElfData elfData = ElfDataController.GetInstance().GetElfData(typeId);
            // Turns the literal backslash-n pairs stored in the text into real line breaks.
            skillInfoText.GetComponent<Text>().text = elfData.skillInfo.Replace(@"\n", "\n");
        }
    }
}
