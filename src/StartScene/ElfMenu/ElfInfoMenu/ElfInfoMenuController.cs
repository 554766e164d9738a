using UnityEngine;
using UnityEngine.UI;
using Common.Elf_Chess;


namespace StartScene.ElfMenu.ElfInfoMenu{
    /// <summary>
    /// Shows the details of the selected creature slot and keeps which slot is open, so renaming
    /// applies to it.
    /// </summary>
    [System.Serializable]
    public class ElfInfoMenuController
    {
        /// <summary>
        /// The self.
        /// </summary>
        public GameObject self;
        /// <summary>
        /// The mask.
        /// </summary>
        public GameObject mask;
        /// <summary>
        /// The consume text.
        /// </summary>
        public GameObject consumeText;
        /// <summary>
        /// The name box.
        /// </summary>
        public GameObject nameBox;
        /// <summary>
        /// The type text.
        /// </summary>
        public GameObject typeText;
        /// <summary>
        /// The elf icon.
        /// </summary>
        public GameObject elfIcon;
        /// <summary>
        /// The elf intro text.
        /// </summary>
        public GameObject elfIntroText;
        /// <summary>
        /// The attack text.
        /// </summary>
        public GameObject attackText;
        /// <summary>
        /// The life text.
        /// </summary>
        public GameObject lifeText;

        /// <summary>
        /// The skill info text.
        /// </summary>
        public GameObject skillInfoText;

        /// <summary>
        /// The current slot object.
        /// </summary>
        private GameObject currentSlotObj = null;

        /// <summary>
        /// Active this instance.
        /// </summary>
        public void Active()
        {
            self.SetActive(true);
        }

        /// <summary>
        /// Deactive this instance.
        /// </summary>
        public void Deactive()
        {
            self.SetActive(false);
        }

        /// <summary>
        /// Zooms the in.
        /// </summary>
        public void ZoomIn()
        {
            self.GetComponent<Animator>().Play("ZoomIn");
        }

        /// <summary>
        /// Zooms the out.
        /// </summary>
        public void ZoomOut()
        {
            self.GetComponent<Animator>().Play("ZoomOut");
        }

        /// <summary>
        /// Gets the zoom out time.
        /// </summary>
        /// <returns>The zoom out time.</returns>
        public float GetZoomOutTime()
        {
            var animator = self.GetComponent<Animator> ();
            return Common.Tool.AnimationTool.GetInstance().GetAnimationTime(animator,"ZoomOut");
        }

        /// <summary>
        /// Updates the current slot elf name.
        /// </summary>
        /// <param name="newName">New name.</param>
        public void UpdateCurrentSlotElfName(string newName)
        {
            // If the slot no longer maps to slot data, the panel is hidden and nothing is renamed.
            var slotMenu = MainController.GetInstance().slotMenuController;
            Common.Datacache.SlotData cSlotData = slotMenu.GetSlotDataByObject(currentSlotObj);
            if(cSlotData == null)
            {
                Deactive();
                return;
            }
            DataController.GetInstance().UpdateNameByTypeId(newName,cSlotData.typeId);
            // Updates the shown slot as well as DataController so the list shows the new name.
            MainController.GetInstance().slotMenuController.RefreshSlotByTypeId(cSlotData.typeId);
        }

        /// <summary>
        /// Returns -1 and hides the panel when the slot cannot be resolved; SetElfName treats this
        /// as "no request".
        /// </summary>
        public int GetCurrentSlotElfTypeId()
        {
            var slotMenu = MainController.GetInstance().slotMenuController;
            Common.Datacache.SlotData cSlotData = slotMenu.GetSlotDataByObject(currentSlotObj);
            if(cSlotData == null)
            {
                Deactive();
                return -1;
            }
            return cSlotData.typeId;
        }

        /// <summary>
        /// The name is read from DataController by typeId, so it reflects renames already applied
        /// there.
        /// </summary>
        public string GetCurrentSlotElfName()
        {
            var slotMenu = MainController.GetInstance().slotMenuController;
            Common.Datacache.SlotData cSlotData = slotMenu.GetSlotDataByObject(currentSlotObj);
            if(cSlotData == null)
            {
                Deactive();
                return string.Empty;
            }
            return DataController.GetInstance().GetElfNameByTypeId(cSlotData.typeId);
        }
        
        /// <summary>
        /// Refresh the specified slotObj.
        /// </summary>
        /// <param name="slotObj">Slot object.</param>
        public void Refresh(GameObject slotObj)
        {
            if(slotObj == null)
            {
                Deactive();
                return;
            }
            var slotMenu = MainController.GetInstance().slotMenuController;
            Common.Datacache.SlotData cSlotData = slotMenu.GetSlotDataByObject(slotObj);
            if(cSlotData == null)
            {
                Deactive();
                return;
            }
            // Load asset from bundle.
            AssetBundle bundle = Common.AssetsBundleManager.ElfAssetsBundle.GetBundle();

            ElfDataController elfDataController = ElfDataController.GetInstance();
            ElfData eData = elfDataController.GetElfData(cSlotData.typeId);
            if(eData == null)
            {
                return;
            }

            // Must be set before OnFinished below, which reads the current slot's name through
            // this field.
            currentSlotObj = slotObj;

            // Setting NameBox
            if(cSlotData.name == null || cSlotData.name.Trim() == string.Empty)
            {
                nameBox.GetComponent<InputField>().text = string.Empty;
                // Since the box already holds the stored name, OnFinished finds it unchanged and
                // only sets the placeholder, with no server request.
                nameBox.GetComponent<NameBox>().OnFinished();
            }else{
                nameBox.GetComponent<InputField>().text = cSlotData.name;
                nameBox.GetComponent<NameBox>().OnFinished();
            }
            // Setting typeTxt
            typeText.GetComponent<Text>().text = eData.typeName;

            // Setting elfIcon
            Sprite elfIconSprite = bundle.LoadAsset<Sprite>(eData.imagePath);
            elfIcon.GetComponent<Image>().sprite = elfIconSprite;
            
            // Setting consume
            consumeText.GetComponent<Text>().text = eData.consume.ToString();
            // Setting intro, attack and life
            elfIntroText.GetComponent<Text>().text = eData.intro;
            // Attack and life come from the same record as eData.
            int attack = elfDataController.GetElfData(cSlotData.typeId).attack;
            int life = elfDataController.GetElfData(cSlotData.typeId).life;
            attackText.GetComponent<Text>().text = attack.ToString();
            lifeText.GetComponent<Text>().text = life.ToString();
            // Setting skill info
            skillInfoText.GetComponent<Text>().text = eData.skillInfo.Replace("\\n","\n");
        }

        /// <summary>
        /// Gets the current slot object.
        /// </summary>
        /// <returns>The current slot object.</returns>
        public GameObject GetCurrentSlotObj()
        {
            return currentSlotObj;
        }

        /// <summary>
        /// Sets the current slot object.
        /// </summary>
        /// <param name="slotObj">Slot object.</param>
        public void SetCurrentSlotObj(GameObject slotObj)
        {
            currentSlotObj = slotObj;
        }
    }
}
