/*
 * Holds one resting elf in a deck slot and drives that slot's selection, preview and pop-out onto
 * the board. The slot's state is carried by the filled object's active flag, the Toggle's enabled
 * and isOn values, and the stored elf reference; SetEmpty, SetFilled, InitWithElf and PutElf
 * change these together. A Toggle change lands in OnToggle. That method either only shows elf info
 * or, for a blue slot on blue's turn, routes to SetSelect or SetUnSelect. PrePopElf records a
 * preview square that CheckPositionEqualPrePopPosition can later be compared against, and PopElf
 * passes this slot to ElfAction's pop coroutine.
 */
using PrepareScene;
using UnityEngine;
using UnityEngine.UI;
using Common.Tool;
using Common.Datacache;
using Common.Network;

namespace ChessBattleScene.BattleMenu
{
    public class RestDeck : MonoBehaviour
    {
        public Team team;
        public GameObject empty;      //初始Image
        public GameObject filled;    //之後成為Image

        private PositionData prePopPosition = null;

        //被調動時觸發的function ✔
        public void SetEmpty()
        {
            // RestDeckMenu reads a hidden filled object as "this slot is empty", and disabling the
            // Toggle keeps an empty slot from being selected; isOn is cleared first so no
            // selection outlives the disable.
            filled.SetActive(false);
            storedElfObj = null;
            GetComponent<Toggle>().isOn = false;
            GetComponent<Toggle>().enabled = false;

        }

        //被儲存的firstDeck or secondDeck
        public void SetFilled()
        {
            filled.SetActive(true);
            // Only the Toggle's enabled flag is restored here; isOn is left as it was.
            GetComponent<Toggle>().enabled = true;
        }

        public void InitWithElf(GameObject elfObj)
        {
            storedElfObj = elfObj;
            SetFilled();
            // SetParent with worldPositionStays false keeps the elf's local values, which the next
            // two lines overwrite to centre it in filled at 0.8 scale on x and y.
            elfObj.transform.SetParent(filled.transform, false);
            elfObj.transform.localPosition = new Vector3(0, 0, 0);
            elfObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        }

        public void PutElf(GameObject elfObj)
        {
            storedElfObj = elfObj;
            SetFilled();
            elfObj.transform.SetParent(filled.transform, false);
            elfObj.transform.localPosition = new Vector3(0, 0, 0);
            elfObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
            // Same placement as InitWithElf plus the "PutElf" animation; InitWithElf places the
            // elf without animating.
            GetComponent<Animator>().Play("PutElf");
        }

        public void PrePopElf(int x, int y)
        {

            // The stored elf must be set, since its icon sprite is read for the preview marker
            // placed at (x, y).
            PreElfGroup preElfGroup = MainController.GetInstance().battleMenu.preElfGroup.GetComponent<PreElfGroup>();
            preElfGroup.Active();
            preElfGroup.SetPreElfIcon(storedElfObj.GetComponent<Elf>().elfIcon.GetComponent<Image>().sprite);
            preElfGroup.SetPreElfPosition(x, y);
            // Remembered so CheckPositionEqualPrePopPosition can tell whether a later square
            // matches this preview; SetUnSelect clears it.
            prePopPosition = new PositionData(x, y);
        }

        //彈出國王之外的精靈
        //redTeam and blueTeam都會同時執行
        public void PopElf(int x, int y)
        {
            //在 Pvp 模式中
            if (DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsPvESimulatePvPMode())
            {
                //停止所有回合計數
                MainController.GetInstance().battleMenu.StopAllRoundTimer();
            }

            // Only the local blue side's placements are sent, so a replayed red placement is not echoed
            // back even though both teams run this method.
            if (DataController.GetInstance().IsAnyPvPMode() && MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Team.Blue)
            {
                // The elf's own index, not this slot's position, is sent together with the target
                // square.
                Elf elf = storedElfObj.GetComponent<Elf>();
                int elfIndex = elf.GetIndex();
                Common.Network.MatchController.GetInstance().SendOperation(MatchOperationActionID.GoBack, elfIndex, x, y);
            }

            //彈出精靈
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
            // The pop coroutine runs on MainController, so its lifetime is tied to that object
            // rather than to this slot's GameObject.
            MainController.GetInstance().StartCoroutine(elfAction.PopElfAction(this, x, y));
        }

        //show cross and change allowAttacked value
        public void ShowBackRange()
        {
            // Only this slot's team is passed to ElfGoBack; no elf data goes with it.
            ElfGoBack elfGoBack = MainController.GetInstance().battleMenu.elfGoBack;
            elfGoBack.ShowGoBackRange(team);
        }

        //選取 deck 中的精靈 cross、Hp、Energy display
        //NOTE:: 不會改變數值
        /// <summary>
        /// 選取 Deck 中的精靈，若是空的則忽視
        /// </summary>
		public void SetSelect()
        {

            if (storedElfObj != null)
            {
                Elf elf = storedElfObj.GetComponent<Elf>();
                // A non-operable elf cannot stay selected: the Toggle is switched back off, but
                // its info panel is still shown below.
                if (!elf.IsOperable())
                {
                    GetComponent<Toggle>().isOn = false;
                }
                else
                {
                    GetComponent<Animator>().Play("Touch");

                    AudioController audioController = AudioController.GetInstance();
                    audioController.PlaySound(audioController.elfClicked);

                    // The board is cleared before ShowBackRange so only this elf's range is drawn.
                    MainController.GetInstance().battleMenu.CleanCheckerboard();

                    ShowBackRange();
                }
                MainController.GetInstance().battleMenu.ShowElfInfo(elf);
            }
        }

        //沒有被選取 deck 中的精靈 remove the select，不需要任何檢查是否為空，強制 unSelect
        //completely cross and setActive false
        public void SetUnSelect()
        {
            if (storedElfObj != null)
            {
                Elf elf = storedElfObj.GetComponent<Elf>();
                // For a stored elf that is not operable the method returns before anything is
                // reset, leaving the animator, board and preview square untouched; an empty slot
                // always gets the full reset.
                if (!elf.IsOperable())
                {
                    return;
                }
            }
            GetComponent<Animator>().Play("Normal");
            MainController.GetInstance().battleMenu.CleanCheckerboard();
            ClearPrePopPosition();
        }

        /// <summary>
        /// 當作 Toggle 的觸發事件，針對 Image deck 部分作切換成小圖的動作
        /// </summary> 
        public void OnToggle()
        {
            ElfInfoMiddle middleInfo = MainController.GetInstance().battleMenu.GetElfInfoMiddle();
            // A red slot only shows its elf's info, or closes the panel when empty, and is forced
            // back off, so red slots never stay selected.
            if (team == Team.Red)
            {
                if (storedElfObj != null)
                {
                    Elf elf = storedElfObj.GetComponent<Elf>();
                    middleInfo.gameObject.SetActive(true);
                    middleInfo.Refresh(elf);
                    middleInfo.ZoomIn();
                }
                else
                {
                    middleInfo.Close();
                }
                GetComponent<Toggle>().isOn = false;
                return;
            }
            else if (MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Team.Red) //當前不是藍色隊伍回合
            {
                // A blue slot during red's turn behaves like a red one: info only, and the Toggle
                // is forced back off.
                if (storedElfObj != null)
                {
                    Elf elf = storedElfObj.GetComponent<Elf>();
                    middleInfo.gameObject.SetActive(true);
                    middleInfo.Refresh(elf);
                    middleInfo.ZoomIn();
                }
                else
                {
                    middleInfo.Close();
                }
                GetComponent<Toggle>().isOn = false;
                return;
            }
            else //當作藍色隊伍回合
            {
                // On blue's own turn the middle panel is closed and the Toggle's new isOn decides
                // selection; SetSelect may still switch it off for a non-operable elf.
                middleInfo.Close();
                if (GetComponent<Toggle>().isOn)
                {
                    SetSelect();
                }
                else
                {
                    SetUnSelect();
                }
            }

        }

        //==========Getter & Setter&關鍵判斷===============
        private GameObject storedElfObj; //deck之中被存的精靈

        public GameObject GetStoredElf()
        {
            return storedElfObj;
        }

        public bool CheckPositionEqualPrePopPosition(int x, int y)
        {
            // With no preview recorded no square matches; otherwise both x and y must equal the
            // preview, e.g. a preview at (2, 3) matches only (2, 3).
            if (prePopPosition == null)
            {
                return false;
            }
            if (prePopPosition.x == x && prePopPosition.y == y)
            {
                return true;
            }
            return false;
        }

        public void ClearPrePopPosition()
        {
            prePopPosition = null;
        }
    }
}
