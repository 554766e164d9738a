/*
 * Shows the emoji picker in place of the blue deck menu and plays the chosen emoji over a king: an
 * icon bubble on the king's tile plus one sound from that option's list. The blue side picks a
 * sound index from the clock and plays the emoji locally; in PvP modes it also sends the option
 * and index through MatchController. ShowRedEmojiEffectToKing takes the index from its caller, so
 * both sides can play the same sound. Every show path ends with Dective, which restores the deck
 * menu, and each bubble hides itself after one real-time second.
 */
using Common.Datacache;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace ChessBattleScene.BattleMenu
{
    public class EmojiMenu : MonoBehaviour
    {
		public GameObject self;
		public GameObject blueEmojiEffect;
		public GameObject redEmojiEffect;

        public Sprite option01Icon;
        public Sprite option02Icon;
        public Sprite option03Icon;
        public Sprite option04Icon;

		public AudioSource[] option01Sound;
		public AudioSource[] option02Sound;
		public AudioSource[] option03Sound;
		public AudioSource[] option04Sound;

		/// <summary>
		/// Clears the blue deck selection before hiding that menu, so no pending choice stays
		/// selected while the picker is open.
		/// </summary>
		public void Active()
		{
			RestDeckMenu blueRestDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Blue);

			//收掉當前的選擇並且關閉精靈棋牌選單
			blueRestDeckMenu.UnSelectAllDeck();
			blueRestDeckMenu.gameObject.SetActive(false);

			//關閉其他選單並打開自己
			MainController.GetInstance().battleMenu.settingButton.SetActive(false);
			MainController.GetInstance().battleMenu.blueDeckMenuBackground.SetActive(false);
			self.SetActive(true);
		}

		public void Dective()
		{
			RestDeckMenu blueRestDeckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(Team.Blue);

			//關閉自己並打開對應選單
			self.SetActive(false);
			blueRestDeckMenu.gameObject.SetActive(true);
			MainController.GetInstance().battleMenu.settingButton.SetActive(true);
			MainController.GetInstance().battleMenu.blueDeckMenuBackground.SetActive(true);
		}

		/// <summary>
		/// Dective runs even when the blue king is missing, so the picker always closes.
		/// </summary>
		public void ShowBlueEmojiEffectToKing(int optionIndex)
		{
			int randOffset = GetRandomOffset(optionIndex);

			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
			GameObject elfObj = elfGroup.GetKingElf(Team.Blue);
			if(elfObj == null)
			{
				Dective();
				return;
			}

			Elf elf = elfObj.GetComponent<Elf>();
			PositionData position = elf.GetPosition();
			
			ShowBlueEmojiEffect(position.x, position.y, optionIndex, randOffset);
			
			if(DataController.GetInstance().IsAnyPvPMode())
			{
				Common.Network.MatchController.GetInstance().SendEmojiOption(optionIndex, randOffset);
			}

			Dective();
		}

		public void ShowRedEmojiEffectToKing(int optionIndex, int randOffset)
		{
			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
			GameObject elfObj = elfGroup.GetKingElf(Team.Red);
			if (elfObj == null)
			{
				Dective();
				return;
			}

			Elf elf = elfObj.GetComponent<Elf>();
			PositionData position = elf.GetPosition();
			ShowRedEmojiEffect(position.x, position.y, optionIndex, randOffset);
			
			Dective();
		}

		public void ShowBlueEmojiEffect(int x, int y, int optionIndex, int randOffset)
		{
			EmojiEffect blueEffect = blueEmojiEffect.GetComponent<EmojiEffect>();
			ShowEmojiEffect(blueEffect, x, y, optionIndex, randOffset);
		}

		public void ShowRedEmojiEffect(int x, int y, int optionIndex, int randOffset)
		{
			EmojiEffect redEffect = redEmojiEffect.GetComponent<EmojiEffect>();
			ShowEmojiEffect(redEffect, x, y, optionIndex, randOffset);
		}

		/// <summary>
		/// Options 1 to 4 choose their own icon and sound list, and any other index falls back to
		/// option 1. An out-of-range offset is reset to 0.
		/// </summary>
		public void ShowEmojiEffect(EmojiEffect effect, int x, int y, int optionIndex, int randOffset)
		{
			AudioSource[] sounds;
			
			switch (optionIndex)
			{
				case 1:
					{
						if(randOffset < 0 || randOffset >= this.option01Sound.Length)
						{
							randOffset = 0;
						}
						sounds = this.option01Sound;
						effect.RefreshIcon(option01Icon);
						break;
					}
				case 2:
					{
						if (randOffset < 0 || randOffset >= this.option02Sound.Length)
						{
							randOffset = 0;
						}
						sounds = this.option02Sound;
						effect.RefreshIcon(option02Icon);
						break;
					}
				case 3:
					{
						if (randOffset < 0 || randOffset >= this.option03Sound.Length)
						{
							randOffset = 0;
						}
						sounds = this.option03Sound;
						effect.RefreshIcon(option03Icon);
						break;
					}
				case 4:
					{
						if (randOffset < 0 || randOffset >= this.option04Sound.Length)
						{
							randOffset = 0;
						}
						sounds = this.option04Sound;
						effect.RefreshIcon(option04Icon);
						break;
					}
				default:
					{
						if (randOffset < 0 || randOffset >= this.option01Sound.Length)
						{
							randOffset = 0;
						}
						sounds = this.option01Sound;
						effect.RefreshIcon(option01Icon);
						break;
					}
			}

			effect.Active();
			effect.SetPosition(x, y);
			effect.Play();

			// With an empty sound list, offset 0 is still out of range, so the bubble shows with
			// no sound.
			if (randOffset >= 0 && randOffset < sounds.Length)
			{
				PrepareScene.AudioController.GetInstance().PlaySound(sounds[randOffset]);
			}
			

			// The coroutine runs on MainController, so its run does not depend on this menu's
			// object staying active after Dective.
			MainController.GetInstance().StartCoroutine(CloseEmojiEffect(effect));
		}

		/// <summary>
		/// Takes whole seconds of Time.fixedTime modulo the list length: 7.6 s with 3 sounds gives
		/// 7 % 3 = 1. Options outside 1 to 4 give 0.
		/// </summary>
		public int GetRandomOffset(int optionIndex)
		{
			int rand = 0;
			switch (optionIndex)
			{
				case 1:
					{
						rand = (int)(Time.fixedTime) % this.option01Sound.Length;
						break;
					}
				case 2:
					{
						rand = (int)(Time.fixedTime) % this.option02Sound.Length;
						break;
					}
				case 3:
					{
						rand = (int)(Time.fixedTime) % this.option03Sound.Length;
						break;
					}
				case 4:
					{
						rand = (int)(Time.fixedTime) % this.option04Sound.Length;
						break;
					}
			}
			return rand;
		}

		public IEnumerator CloseEmojiEffect(EmojiEffect effect)
		{
			// WaitForSecondsRealtime counts unscaled time, so Time.timeScale neither stretches nor
			// pauses the one-second hide.
			yield return new WaitForSecondsRealtime(1.0f);
			effect.Dective();
		}
		
	}
}
