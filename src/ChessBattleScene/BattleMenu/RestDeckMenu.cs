/*
 * Looks up and switches a fixed set of deck slots, each a RestDeck with its own Toggle and
 * Animator. A slot counts as holding an elf when its RestDeck's filled object is active. The
 * enable, disable, empty-slot and elf-list methods use that flag, while GetSelectDeck uses the
 * Toggle's isOn. Searches run in array order and return the first match.
 */
using Common.Datacache;
using Common.Network;
using PrepareScene;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.BattleMenu
{
    public class RestDeckMenu : MonoBehaviour
    {
        public GameObject[] allDeck;

        /// <summary>
        /// 將所有Deck的animator調成不受Scale影響的模式（因為Time scale是 0）
        /// </summary>
        public void AllDeckToUnscaledAnimator()
        {
            for(int i=0;i< allDeck.Length; i++)
            {
                allDeck[i].GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
            }
        }

        /// <summary>
        /// 提供讓該 DeckMenu 底下「有放精靈」的 deck 回復成可以撈取的狀態
        /// </summary>
        public void EnableAllDeck()
        {
            for (int i = 0; i < allDeck.Length; i++)
            {
                // Empty slots are skipped, so they stay disabled as RestDeck.SetEmpty left them.
                if (allDeck[i].GetComponent<RestDeck>().filled.activeSelf)
                {
                    allDeck[i].GetComponent<Toggle>().enabled = true;
                }
            }
        }

        /// <summary>
        /// 提供讓該 DeckMenu 底下「有放精靈」的 deck 都變成不可撈取的狀態
        /// </summary>
        public void DisableAllDeck()
        {
            for (int i = 0; i < allDeck.Length; i++)
            {
                if (allDeck[i].GetComponent<RestDeck>().filled.activeSelf)
                {
                    allDeck[i].GetComponent<Toggle>().enabled = false;
                }              
            }
        }

        /// <summary>
        /// 提供調出目前精靈的精靈區塊資訊（用於 redo調整）
        /// </summary>
        /// <param name="index">index為0-5</param>
        public GameObject GetDeckByIndex(int index)
        {
            // Out-of-range indices return null instead of throwing, e.g. index 6 when there are
            // six slots.
            if (index < 0 || index >= allDeck.Length)
            {
                return null;
            }
            return allDeck[index];
        }

        /// <summary>
        /// 提供選取該回合目前所能下子的地方要求（空的）
        /// </summary>
        public GameObject GetEmptyDeck()
        {
            for (int i = 0; i < allDeck.Length; i++)
            {
                // Returns the first empty slot in array order, or null when every slot is filled.
                if (!allDeck[i].GetComponent<RestDeck>().filled.activeSelf)
                {
                    return allDeck[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 提供調出目前選擇的棋盤位置（不保證空or滿）
        /// </summary>
        public GameObject GetSelectDeck()
        {
            for (int i = 0; i < allDeck.Length; i++)
            {
                // isOn alone decides, so the returned slot may be empty; the first toggled slot in
                // array order wins.
                if (allDeck[i].GetComponent<Toggle>().isOn)
                {
                    return allDeck[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 將所有 deck Toggle 關掉
        /// </summary>
        public void UnSelectAllDeck()
        {
            for (int i = 0; i < allDeck.Length; i++)
            {
                allDeck[i].GetComponent<Toggle>().isOn = false;
            }
        }

        /// <summary>
        /// 回傳目前 redeck 裡面的所有精靈
        /// </summary>
        public List<Elf> GetAllElfInDeck()
        {
            List<Elf> elfs = new List<Elf>();
            for (int i = 0; i < allDeck.Length; i++)
            {
                GameObject elfObj = allDeck[i].GetComponent<RestDeck>().GetStoredElf();
                // A slot counts only when it both has a stored elf and shows its filled object.
                if (elfObj != null && allDeck[i].GetComponent<RestDeck>().filled.activeSelf)
                {
                    elfs.Add(elfObj.GetComponent<Elf>());
                }
            }
            return elfs;
        }

        /// <summary>
        /// 解析目前要 Pop 的精靈來自哪一個 Index
        /// </summary>
        public int GetDeckIndexByElf(Elf elf)
        {
            for (int i = 0; i < allDeck.Length; i++)
            {
                GameObject elfObj = allDeck[i].GetComponent<RestDeck>().GetStoredElf();
                // Matched by GameObject identity, and unlike GetAllElfInDeck the filled flag is
                // not checked; -1 means no slot stores this elf.
                if (elfObj != null && elfObj == elf.gameObject)
                {
                    return i;
                }               
            }
            return -1;
        }
    }
}
