using Common.Datacache;
using UnityEngine;

namespace ChessBattleScene.BattleMenu
{
    /// <summary>
    /// One board cell: its coordinates, its range marks (deep blue = move, deep red = jump, light
    /// green = place from the bench) and the player's tap on it.
    /// </summary>
    public class Grid : MonoBehaviour
    {
        public int x;
        public int y;

        public GameObject deepBlueMark;
        public GameObject deepRedMark;
        public GameObject lightGreenMark;

        public void Init(int x, int y)
        {
            this.x = x;
            this.y = y;
            Reset();
        }

        public void Reset()
        {
            CloseMark();
        }

        public void CloseMark()
        {
            deepBlueMark.SetActive(false);
            deepRedMark.SetActive(false);
            lightGreenMark.SetActive(false);
        }

        public void SetDeepBlue()
        {
            deepBlueMark.SetActive(true);
        }

        public void SetDeepRed()
        {
            deepRedMark.SetActive(true);
        }

        public void SetLightGreen()
        {
            lightGreenMark.SetActive(true);
        }

        /// <summary>
        /// A tap on a highlighted cell previews the selected piece's move or jump, or the selected
        /// bench piece's placement; a second tap on the same cell carries it out. A tap elsewhere
        /// selects the operable blue piece on this cell (showing its range) and shows the info of
        /// any piece here.
        /// </summary>
        public void OnClicked()
        {
            BattleMenuController battleMenu = MainController.GetInstance().battleMenu;
            ElfGroup elfGroup = battleMenu.GetElfGroup();

            GameObject deckObj = battleMenu.GetDeckMenuByTeam(Team.Blue).GetSelectDeck();
            if (deckObj != null && deckObj.GetComponent<RestDeck>().GetStoredElf() != null)
            {
                RestDeck deck = deckObj.GetComponent<RestDeck>();
                if (deck.CheckPositionEqualPrePopPosition(x, y))
                {
                    battleMenu.CloseAllButton();
                    deck.PopElf(x, y);
                    return;
                }
                if (battleMenu.elfGoBack.IsPositionInGoBackRange(Team.Blue, x, y))
                {
                    deck.PrePopElf(x, y);
                    return;
                }
            }

            GameObject selectElfObj = elfGroup.GetSelectBlueTeamElf();
            if (selectElfObj != null)
            {
                Elf selectElf = selectElfObj.GetComponent<Elf>();
                if (selectElf.CheckPositionEqualPreMoveTarget(x, y))
                {
                    battleMenu.CloseAllButton();
                    battleMenu.CleanCheckerboard();
                    selectElf.MoveTo(x, y);
                    return;
                }
                if (selectElf.CheckPositionEqualPreJumpTarget(x, y))
                {
                    battleMenu.CloseAllButton();
                    battleMenu.CleanCheckerboard();
                    selectElf.JumpTo(x, y);
                    return;
                }
                if (selectElf.CheckPositionInJumpRange(x, y))
                {
                    selectElf.PreJumpTo(x, y);
                    return;
                }
                if (selectElf.CheckPositionInMoveRange(x, y))
                {
                    selectElf.PreMoveTo(x, y);
                    return;
                }
            }

            if (deckObj != null)
            {
                deckObj.GetComponent<RestDeck>().SetUnSelect();
            }
            battleMenu.UnSelectAllDeck();
            battleMenu.CleanCheckerboard();

            GameObject elfObj = elfGroup.GetElfByPosition(x, y);
            if (elfObj == null)
            {
                return;
            }
            Elf elf = elfObj.GetComponent<Elf>();
            if (elf.GetTeam() == Team.Blue && elf.IsOperable())
            {
                elf.SetSelect();
                elf.ShowOperateRange();
            }
            battleMenu.ShowElfInfo(elf);
        }
    }
}
