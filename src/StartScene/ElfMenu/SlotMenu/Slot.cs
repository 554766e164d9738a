/*
 * Draws one slot from its SlotData and opens the elf info popup when a filled slot is tapped. The
 * slot's data is found through SlotMenuController by the slot object's place in its group.
 */
using UnityEngine;
using UnityEngine.UI;
using Common.Datacache;
using Common.Elf_Chess;
using Common.AssetsBundleManager;
using PrepareScene;

namespace StartScene.ElfMenu.SlotMenu
{
    /// <summary>
    /// One team or reserve slot; tapping a filled slot opens the elf info popup for it.
    /// </summary>
    public class Slot : MonoBehaviour
    {
        public GameObject nameText;
        public GameObject elfIcon;

        public void Refresh(SlotData data)
        {
            // Empty slots and type ids for which GetElfData returns null both fall to the blank
            // look below.
            Common.Elf_Chess.ElfData elfData = data.isEmpty ? null : ElfDataController.GetInstance().GetElfData(data.typeId);
            if (elfData == null)
            {
                nameText.GetComponent<Text>().text = string.Empty;
                elfIcon.GetComponent<Image>().sprite = null;
                return;
            }
            // A custom name wins; with name null or empty the type name is shown instead.
            nameText.GetComponent<Text>().text = string.IsNullOrEmpty(data.name) ? elfData.typeName : data.name;
            elfIcon.GetComponent<Image>().sprite = ElfAssetsBundle.GetBundle().LoadAsset<Sprite>(elfData.imagePath);
        }

        public void OnClicked()
        {
            SlotData data = MainController.GetInstance().slotMenuController.GetSlotDataByObject(gameObject);
            // Empty or unmatched slots do nothing, not even the click sound.
            if (data == null || data.isEmpty)
            {
                return;
            }
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().elfSlotClick);
            MainController.GetInstance().elfInfoMenuController.Active();
            MainController.GetInstance().elfInfoMenuController.Refresh(gameObject);
            MainController.GetInstance().elfInfoMenuController.ZoomIn();
        }
    }
}
