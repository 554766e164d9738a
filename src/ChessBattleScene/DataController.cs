/*
 * Builds and queries the state of one chess battle, backed by the shared battle and game data that
 * DatacacheController holds. It also reads stage, story, elf and level data from their controller
 * singletons. Setup methods fill the blue and red elf arrays in one of several ways: copied from a
 * story stage, drawn at random by cost tables, built as a fake PvP opponent, or taken from two
 * matched network players. Where a team array is built from a list, the last entry is the king,
 * with deck index -1, placed on the board at column 2 (row 0 for blue, row 6 for red). Query
 * methods expose the mode flags, the stage rules and the user's level, score and Elo. Progress
 * methods update the user's chapter, stage, gold and reward count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common.Datacache;
using Common.Stage;
using System.Linq;
using Common.Network;
using Base;
using Common.Story;
using Common.Level;
using Common.Elf_Chess;

namespace ChessBattleScene
{
	public class DataController
	{
		/// <summary>
		/// Every read and write in this class goes through this cache, so it must be set before any
		/// member is used; GetInstance is the only place that assigns it.
		/// </summary>
		private DatacacheController datacache;
		/// <summary>
		/// Lazily created shared instance returned by GetInstance.
		/// </summary>
		private static DataController instance;

		/// <summary>
		/// An instance made directly with new has a null datacache and fails on its first member
		/// call; obtain it through GetInstance instead.
		/// </summary>
		public DataController ()
		{
		}

		public static DataController GetInstance ()
		{
			// Lazy creation with no locking, so the first call is expected to come from a single
			// thread.
			if (instance == null) {
				instance = new DataController ();
			}
			// Checked on every call, not only at creation, so the cache reference is filled in on
			// the first call that finds it null.
			if (instance.datacache == null) {
				instance.datacache = DatacacheController.GetInstance ();
			}

			return instance;
		}

		// ---pve
		public bool IsAllowComputerMove ()
		{
			// In every PvP variant all four permissions (computer move, player punch, jump, move)
			// are granted outright; only in PvE does the current stage's own flag decide.
			if (IsAnyPvPMode () == true) {
				return true;
			}
			Common.Stage.StageData stageData = GetCurrentStageData ();
			return stageData.computerCanMove;
		}

		public bool IsAllowPlayerPunch ()
		{
			if (IsAnyPvPMode () == true) {
				return true;
			}
			Common.Stage.StageData stageData = GetCurrentStageData ();
			return stageData.playerCanPunch;
		}

		public bool IsAllowPlayerJump ()
		{
			if (IsAnyPvPMode () == true) {
				return true;
			}
			Common.Stage.StageData stageData = GetCurrentStageData ();
			return stageData.playerCanJump;
		}

		public bool IsAllowPlayerMove ()
		{
			if (IsAnyPvPMode () == true) {
				return true;
			}
			Common.Stage.StageData stageData = GetCurrentStageData ();
			return stageData.playerCanMove;
		}

		public SimulatePvPData GetSimulatePvPData ()
		{
			// Simulated-PvP settings belong to story stages, so real or fake PvP yields null and
			// callers must handle that.
			if (IsAnyPvPMode () == true) {
				return null;
			}

			Common.Stage.StageData stageData = GetCurrentStageData ();
			return stageData.simulatePvPSetting;
		}

		public BattleMode GetCurrentBattleMode ()
		{
			return datacache.battleData.battleMode;
		}

		public bool IsPvEMode ()
		{
			if (datacache.battleData.battleMode == BattleMode.PvE) {
				return true;
			}
			return false;
		}

		public bool IsChallengAIMode ()
		{
			// Checks pveBattleData for null first, so outside story battles this returns false
			// instead of failing; it matches only the one chapter/stage pair held in Config.
			if (datacache.battleData.pveBattleData != null
				&& datacache.battleData.pveBattleData.chapter == Config.aiChallengeChapterCode
				&& datacache.battleData.pveBattleData.stage == Config.aiChallengeStageCode) {
				return true;
			}
			return false;
		}

		public bool IsPvESimulatePvPMode ()
		{
			// A real or fake PvP battle is never counted as simulated; for a stage the result is
			// false unless a simulatePvPSetting exists and has enable set.
			if (IsAnyPvPMode () == true) {
				return false;
			}

			Common.Stage.StageData stageData = GetCurrentStageData ();
			if (stageData.simulatePvPSetting == null) {
				return false;
			}
			return stageData.simulatePvPSetting.enable;
		}

		public bool IsAnyPvPMode ()
		{
			// Groups the three PvP-style modes (PvP, FriendPvP, FakePvP); PvE and any other mode
			// give false.
			if (datacache.battleData.battleMode == BattleMode.PvP ||
				datacache.battleData.battleMode == BattleMode.FriendPvP ||
				datacache.battleData.battleMode == BattleMode.FakePvP) {
				return true;
			}
			return false;
		}

		public bool IsPvPMode ()
		{
			if (datacache.battleData.battleMode == BattleMode.PvP) {
				return true;
			}
			return false;
		}

		public bool IsFriendPvPMode ()
		{
			if (datacache.battleData.battleMode == BattleMode.FriendPvP) {
				return true;
			}
			return false;
		}

		public bool IsFakePvPMode ()
		{
			if (datacache.battleData.battleMode == BattleMode.FakePvP) {
				return true;
			}
			return false;
		}

		public string GetSelfMid ()
		{
			return datacache.GetSelfMid ();
		}

		public string GetFriendMid ()
		{
			return datacache.GetFriendMid ();
		}

		public bool IsPvPCasualMode ()
		{
			// A stored user preference rather than a battle field, so it stays the same across
			// battles until the preference changes.
			return datacache.gameData.preference.isCasualPvP;
		}

		// 過關
		public int GetStoryModeChapter ()
		{
			// Reads pveBattleData with no null check, so the story getters and everything built on
			// them need a battle that has PvE data.
			return datacache.battleData.pveBattleData.chapter;
		}

		public int GetStoryModeStage ()
		{
			return datacache.battleData.pveBattleData.stage;
		}

		public Common.Stage.StageData GetCurrentStageData ()
		{
			// Looked up again on each call instead of cached, so the stage getters always reflect
			// the current pveBattleData chapter and stage.
			int stage = GetStoryModeStage ();
			int chapter = GetStoryModeChapter ();
			return StageDataController.GetInstance ().GetStageData (chapter, stage);
		}

		public void SetChapterAndStage (int chapter, int stage)
		{
			// Writes the user's saved progress, not the battle's chapter and stage; IsNewStage and
			// PassStage compare the two.
			datacache.gameData.user.chapter = chapter;
			datacache.gameData.user.stage = stage;
		}

		public void SetGold (int gold)
		{
			datacache.gameData.money.gold = gold;
		}

		public bool IsChallengeAIStage ()
		{
			// Same chapter/stage test as IsChallengAIMode, but read through the story getters,
			// which do not check pveBattleData for null.
			int chapter = GetStoryModeChapter ();
			int stage = GetStoryModeStage ();
			if (chapter == Config.aiChallengeChapterCode && stage == Config.aiChallengeStageCode) {
				return true;
			}
			return false;
		}

		public bool IsNewStage ()
		{
			int chapter = datacache.gameData.user.chapter;
			int stage = datacache.gameData.user.stage;

			int currentChapter = GetStoryModeChapter ();
			int currentStage = GetStoryModeStage ();

			// True only when the battle being played is exactly the user's furthest-reached stage,
			// e.g. progress (2, 3) and battle (2, 3); replaying (2, 1) gives false.
			if (currentChapter == chapter && currentStage == stage) {
				return true;
			}
			return false;
		}

		public void SaveUnlockPvPCacheToFile ()
		{
			datacache.SaveUnlockPvPCacheToFile ();
		}

		public void PassStage ()
		{
			// The chapter is read before any change, so the max-stage lookup uses the chapter the
			// user was in when the stage was won.
			int chapter = datacache.gameData.user.chapter;
			int currentStage = GetStoryModeStage ();

			// Progress only advances when the newest stage is won; replaying an older stage
			// changes nothing.
			if (IsNewStage ()) {
				int maxStage = StoryDataController.GetInstance ().GetMaxStage (chapter);
				// Stages are numbered from 0, so with a max of 5 stages winning stage 4 moves to
				// the next chapter at stage 0, while winning stage 2 moves on to stage 3.
				if (maxStage - 1 == currentStage) {
					datacache.gameData.user.chapter += 1;
					datacache.gameData.user.stage = 0;
				} else {
					datacache.gameData.user.stage += 1;
				}

				// Reaching chapter 1 stage 0 (that is, finishing the last stage of chapter 0) is
				// the point where the PvP unlock cache is saved to file.
				if (datacache.gameData.user.chapter == 1 && datacache.gameData.user.stage == 0) {
					datacache.SaveUnlockPvPCacheToFile ();
				}
			}
		}

		public bool IsStageAutoShowTip ()
		{
			Common.Stage.StageData data = GetCurrentStageData ();
			return data.autoShowTip;
		}

		public string GetStageTipTitle ()
		{
			Common.Stage.StageData data = GetCurrentStageData ();
			return data.tipData.title;
		}

		public string GetStageOpTitle ()
		{
			Common.Stage.StageData data = GetCurrentStageData ();
			return data.tipData.opTitle;
		}

		public string GetStageHintTitle ()
		{
			Common.Stage.StageData data = GetCurrentStageData ();
			return data.tipData.hintTitle;
		}

		public string GetStageOpText ()
		{
			Common.Stage.StageData data = GetCurrentStageData ();
			string[] items = data.tipData.opText;

			string text = string.Empty;
			// Each line gets a trailing newline, so ["a", "b"] becomes "a\nb\n" and an empty array
			// gives an empty string; GetStageHintText builds its text the same way.
			for(int i = 0 ; i < items.Length ; i++) {
				text = text + items[i] + "\n";
			}
			return text;
		}

		public string GetStageHintText ()
		{
			Common.Stage.StageData data = GetCurrentStageData ();
			string[] items = data.tipData.hintText;

			string text = string.Empty;
			for(int i = 0 ; i < items.Length ; i++) {
				text = text + items[i] + "\n";
			}
			return text;
		}

		// 提示 end

		public int GetRewardTimes ()
		{
			return datacache.gameData.reward.rewardTimes;
		}

		public void SetRewardTimes (int times)
		{
			datacache.gameData.reward.rewardTimes = times;
		}

		/// <summary>
		/// Each call lowers the count by one but never leaves it below -1: 0 becomes -1, and -1
		/// stays -1.
		/// </summary>
		public void DecreaseRewardTimes ()
		{
			datacache.gameData.reward.rewardTimes -= 1;
			// The floor of -1 is applied after the subtraction, so a value already at -1 is pushed
			// to -2 and then reset.
			if (datacache.gameData.reward.rewardTimes < -1) {
				datacache.gameData.reward.rewardTimes = -1;
			}
		}

		/// <summary>
		/// Fills the red team for a story battle: random when the stage is missing or asks for a
		/// random computer team, otherwise copied from the stage's enemy list.
		/// </summary>
		public void SetRedTeamDataWithStory ()
		{
			int chapter = datacache.battleData.pveBattleData.chapter;
			int stage = datacache.battleData.pveBattleData.stage;
			Common.Stage.StageData stageData = StageDataController.GetInstance ().GetStageData (chapter, stage);
			// A chapter/stage pair with no stage data still gets a playable red team through
			// random selection.
			if (stageData == null) {
				SetRedTeamElfWithRandom ();
				return;
			}

			// The random-computer flag only counts when a simulated-PvP setting exists and is
			// enabled.
			if (stageData.simulatePvPSetting != null && stageData.simulatePvPSetting.enable
				&& stageData.simulatePvPSetting.computerRandomElf) {
				SetRedTeamElfWithRandom ();
				return;
			}

			// The array holds what Clone returns for each stage entry, not the stage's own
			// entries, and its length follows the stage definition rather than a fixed team size.
			int length = stageData.enemyStageElfData.Length;
			datacache.battleData.redTeamElf = new BattleElfData[length];
			for (int i = 0; i < length; i++) {
				datacache.battleData.redTeamElf [i] = (BattleElfData)stageData.enemyStageElfData [i].Clone ();	
			}
		}

		/// <summary>
		/// Mirrors SetRedTeamDataWithStory for the blue team, with one extra gate on
		/// playerUseSpecificElf.
		/// </summary>
		public void SetBlueTeamDataWithStory ()
		{
			int chapter = datacache.battleData.pveBattleData.chapter;
			int stage = datacache.battleData.pveBattleData.stage;
			Common.Stage.StageData stageData = StageDataController.GetInstance ().GetStageData (chapter, stage);
			// As for red, a missing stage falls back to a random blue team.
			if (stageData == null) {
				SetBlueTeamElfWithRandom ();
				return;
			}

			// When the stage does not force specific elves, the method returns without touching
			// blueTeamElf, so whatever blue team was set up earlier stays in place.
			if (stageData.playerUseSpecificElf == false) {
				return;
			}

			// The random-player flag is checked only after playerUseSpecificElf, so it takes
			// effect only on stages that force a team.
			if (stageData.simulatePvPSetting != null && stageData.simulatePvPSetting.enable
				&& stageData.simulatePvPSetting.playerRandomElf) {
				SetBlueTeamElfWithRandom ();
				return;
			}

			// Copies the stage's player elves through Clone, with the same length rule as the red
			// team.
			int length = stageData.playerStageElfData.Length;
			datacache.battleData.blueTeamElf = new BattleElfData[length];
			for (int i = 0; i < length; i++) {
				datacache.battleData.blueTeamElf [i] = (BattleElfData)stageData.playerStageElfData [i].Clone ();	
			}
		}

		/// <summary>
		/// Builds a red team of randomly chosen elves followed by one king; the array is one longer
		/// than the random list so the king always takes the last slot.
		/// </summary>
		public void SetRedTeamElfWithRandom ()
		{
			List<int> elfIdList = GetRandomElfListFromAllElf ();

			// 亂數的精靈
			datacache.battleData.redTeamElf = new BattleElfData[elfIdList.Count + 1];
			// Each index i matches the elf's position in the array and the list order.
			for (int i = 0; i < elfIdList.Count; i++) {
				BattleElfData data = new BattleElfData ();
				data.typeId = elfIdList [i];
				data.index = i;
				data.name = string.Empty;
				data.position = new PositionData (-1, -1);
				data.buff = new BattleElfBuffData[0];
				// Random elves start knocked out at (-1, -1); only the king begins placed on the
				// board.
				data.isKonckOut = true;
				datacache.battleData.redTeamElf [i] = data;
			}

			// 國王
			BattleElfData king = new BattleElfData ();
			king.typeId = Config.KingElfId;
			king.name = "AI";
			// The king's index equals the number of random elves, i.e. the last array slot.
			king.index = elfIdList.Count;
			king.position = new PositionData (-1, -1);
			king.buff = new BattleElfBuffData[0];

			// 國王的座標固定
			king.isKonckOut = false;
			// The red king's start square is fixed at (2, 6), opposite the blue king's (2, 0).
			king.position.x = 2;
			king.position.y = 6;
			datacache.battleData.redTeamElf [elfIdList.Count] = king;
		}

		/// <summary>
		/// Same layout as SetRedTeamElfWithRandom, but the king carries the user's name instead of
		/// "AI".
		/// </summary>
		public void SetBlueTeamElfWithRandom ()
		{
			List<int> elfIdList = GetRandomElfListFromAllElf ();

			// 亂數的精靈
			datacache.battleData.blueTeamElf = new BattleElfData[elfIdList.Count + 1];
			for (int i = 0; i < elfIdList.Count; i++) {
				BattleElfData data = new BattleElfData ();
				data.typeId = elfIdList [i];
				data.index = i;
				data.name = string.Empty;
				data.position = new PositionData (-1, -1);
				data.buff = new BattleElfBuffData[0];
				data.isKonckOut = true;
				datacache.battleData.blueTeamElf [i] = data;
			}

			// 國王
			BattleElfData king = new BattleElfData ();
			king.typeId = Config.KingElfId;
			king.name = datacache.gameData.user.name;
			king.index = elfIdList.Count;
			king.position = new PositionData (-1, -1);
			king.buff = new BattleElfBuffData[0];

			// 國王的座標固定
			king.isKonckOut = false;
			// Blue king starts at (2, 0), the row opposite red's king at row 6.
			king.position.x = 2;
			king.position.y = 0;
			datacache.battleData.blueTeamElf [elfIdList.Count] = king;
		}


		/// <summary>
		/// Sets up a FakePvP battle against a generated opponent whose elves come from the cheaper
		/// pools and whose rating is a bit below the user's.
		/// </summary>
		public void SetBattleDataWithFakeCheapUser ()
		{
			List<int> cheapElfIdList = GetRandomCheapElfList ();
			// The king is appended last because RecordFakePvPBattleData treats the final list
			// entry as the king slot.
			cheapElfIdList.Add (Config.KingElfId); // king

			// elo - 13 ~ 50
			int userElo = datacache.GetUserElo ();
			// Unity's integer Random.Range excludes its upper bound, so the drop is 13 to 49
			// points.
			int rand = UnityEngine.Random.Range (13, 50);
			int fakeElo = userElo - rand;
			// The fake Elo never goes below 100, so the fake level is at least 1.
			if (fakeElo < 100) {
				fakeElo = 100;
			}

			// Elo splits into level and score as level * 100 + score, e.g. user Elo 1234 minus 20
			// gives 1214, i.e. level 12 and score 14; GetRedTeamElo rebuilds the same number.
			int fakeLevel = Mathf.FloorToInt (fakeElo / 100f);
			int fakeScore = fakeElo % 100;

			UserData redUserData = new UserData ();
			// The name is drawn from the static sample list; the bounds check resets any
			// out-of-range index to 0.
			int sampleIndex = UnityEngine.Random.Range (0, Base.SampleNameStaticData.sample.Length);
			if (sampleIndex < 0 || sampleIndex >= Base.SampleNameStaticData.sample.Length) {
				sampleIndex = 0;
			}
			redUserData.name = Base.SampleNameStaticData.sample [sampleIndex];
			redUserData.level = fakeLevel;
			redUserData.score = fakeScore;



			RecordFakePvPBattleData (cheapElfIdList, redUserData);
		}

		/// <summary>
		/// Draws from every price tier (basic, low, mid, high).
		/// </summary>
		public List<int> GetRandomElfListFromAllElf ()
		{
			List<int> elfIdList = GetAllElfIdList ();
			return GetRandomElfListFromList (elfIdList);
		}

		/// <summary>
		/// Draws only from the basic and low-price tiers, so the cost tables used in
		/// GetRandomElfListFromList must be satisfiable from those two tiers.
		/// </summary>
		public List<int> GetRandomCheapElfList ()
		{
			List<int> elfIdList = new List<int> ();

			for (int i = 0; i < Config.BasicElfId.Length; i++) {
				elfIdList.Add (Config.BasicElfId [i]);
			}

			for (int i = 0; i < Config.LowPriceElfId.Length; i++) {
				elfIdList.Add (Config.LowPriceElfId [i]);
			}

			return GetRandomElfListFromList (elfIdList);
		}

		/// <summary>
		/// Concatenates the four Config tiers in order; an id listed in two tiers appears twice.
		/// </summary>
		public List<int> GetAllElfIdList ()
		{
			List<int> elfIdList = new List<int> ();

			for (int i = 0; i < Config.BasicElfId.Length; i++) {
				elfIdList.Add (Config.BasicElfId [i]);
			}

			for (int i = 0; i < Config.LowPriceElfId.Length; i++) {
				elfIdList.Add (Config.LowPriceElfId [i]);
			}

			for (int i = 0; i < Config.MidPriceElfId.Length; i++) {
				elfIdList.Add (Config.MidPriceElfId [i]);
			}

			for (int i = 0; i < Config.HighPriceElfId.Length; i++) {
				elfIdList.Add (Config.HighPriceElfId [i]);
			}

			return elfIdList;
		}

		/// <summary>
		/// Groups the given ids by their consume cost (1 to 7), picks one of several three-cost
		/// tables, then draws one distinct elf per cost in that table. Ids with no ElfData or a
		/// cost outside 1 to 7 are dropped.
		/// </summary>
		public List<int> GetRandomElfListFromList (List<int> elfIdList)
		{
			List<int> one = new List<int> ();
			List<int> two = new List<int> ();
			List<int> three = new List<int> ();
			List<int> four = new List<int> ();
			List<int> five = new List<int> ();
			List<int> six = new List<int> ();
			List<int> seven = new List<int> ();

			for (int i = 0; i < elfIdList.Count; i++) {
				int elfId = elfIdList [i];

				// Each id is looked up once to learn its cost.
				Common.Elf_Chess.ElfData elfData = ElfDataController.GetInstance ().GetElfData (elfId);
				if (elfData == null) {
					continue;
				}

				// Costs outside 1 to 7 match no case and are left out of every bucket.
				switch (elfData.consume) {
				case 1: 
					one.Add (elfId);
					break;
				case 2: 
					two.Add (elfId);
					break;
				case 3: 
					three.Add (elfId);
					break;
				case 4: 
					four.Add (elfId);
					break;
				case 5: 
					five.Add (elfId);
					break;
				case 6: 
					six.Add (elfId);
					break;
				case 7: 
					seven.Add (elfId);
					break;
				}
			}

			// Each table lists three costs whose sum is 9 or 10, e.g. {7, 2, 1} = 10 and {5, 3, 1}
			// = 9, so every random team has three elves with a total cost of 9 or 10.
			List<List<int>> tabelList = new List<List<int>> ();
			tabelList.Add (new List<int> (){ 7, 2, 1 });
			tabelList.Add (new List<int> (){ 6, 3, 1 });
			tabelList.Add (new List<int> (){ 6, 2, 2 });
			tabelList.Add (new List<int> (){ 5, 3, 2 });
			tabelList.Add (new List<int> (){ 5, 4, 1 });
			tabelList.Add (new List<int> (){ 5, 3, 1 });
			tabelList.Add (new List<int> (){ 5, 2, 2 });
			tabelList.Add (new List<int> (){ 4, 3, 3 });
			tabelList.Add (new List<int> (){ 4, 4, 2 });
			tabelList.Add (new List<int> (){ 4, 4, 1 });

			// Removing index 1 twice drops {6, 3, 1} and then {6, 2, 2}, which shifts into index
			// 1. This must run before the cost-7 removal below, because removing index 0 first
			// would shift other tables into index 1.
			if (six.Count == 0) {
				tabelList.RemoveAt (1);
				tabelList.RemoveAt (1);
			}
			// With no cost-7 elves, {7, 2, 1}, always at index 0, is dropped.
			if (seven.Count == 0) {
				tabelList.RemoveAt (0);
			}

			// All remaining tables are equally likely.
			int tabelIndex = UnityEngine.Random.Range (0, tabelList.Count);
			List<int> selectTable = tabelList [tabelIndex];

			List<int> selectElfs = new List<int> ();
			for (int i = 0; i < selectTable.Count; i++) {
				int elfTableIndex = selectTable [i];

				// Maps the table's cost to its bucket; since every cost in the tables is 1 to 7,
				// the default of bucket one is always replaced.
				List<int> fromList = one;
				switch (elfTableIndex) {
				case 1:
					fromList = one;
					break;
				case 2:
					fromList = two;
					break;
				case 3:
					fromList = three;
					break;
				case 4:
					fromList = four;
					break;
				case 5:
					fromList = five;
					break;
				case 6:
					fromList = six;
					break;
				case 7:
					fromList = seven;
					break;
				}

				// Random.Range(start, max) over the bucket's size, so every bucket named by the
				// chosen table must be non-empty.
				int start = 0;
				int max = fromList.Count;

				int selectListIndex = 0;
				int selectElf = 0;
				// Redraws until the elf is not already chosen, so a table naming the same cost
				// twice, like {6, 2, 2}, needs at least two ids in that bucket for the loop to
				// end.
				while (true) {
					selectListIndex = UnityEngine.Random.Range (start, max);

					selectElf = fromList [selectListIndex];
					if (selectElfs.Contains (selectElf) == true) {
						continue;
					}
					selectElfs.Add (selectElf);
					break;
				}
			}

			return selectElfs;
		}

		/// <summary>
		/// Installs a fixed four-elf team for each side with preset positions, knock-out flags and
		/// one hurt blue elf, then overrides the current stage's rules for a kill-all match.
		/// </summary>
		public void SetTestData ()
		{
			// Only slots 0 to 3 are filled below, so Config.BattleElfNumberIncludeKing must be at
			// least 4, and any slots beyond 3 stay null.
			datacache.battleData.blueTeamElf = new BattleElfData[Config.BattleElfNumberIncludeKing];
			datacache.battleData.redTeamElf = new BattleElfData[Config.BattleElfNumberIncludeKing];

			datacache.battleData.blueTeamElf [0] = new BattleElfData ();
			datacache.battleData.blueTeamElf [1] = new BattleElfData ();
			datacache.battleData.blueTeamElf [2] = new BattleElfData ();
			datacache.battleData.blueTeamElf [3] = new BattleElfData ();

			datacache.battleData.redTeamElf [0] = new BattleElfData ();
			datacache.battleData.redTeamElf [1] = new BattleElfData ();
			datacache.battleData.redTeamElf [2] = new BattleElfData ();
			datacache.battleData.redTeamElf [3] = new BattleElfData ();

			datacache.battleData.blueTeamElf [0].index = 0;
			datacache.battleData.blueTeamElf [0].deckIndex = 0;
			datacache.battleData.blueTeamElf [0].buff = new BattleElfBuffData[0];
			datacache.battleData.blueTeamElf [0].hpLoss = 6;
			datacache.battleData.blueTeamElf [0].isKonckOut = false;
			datacache.battleData.blueTeamElf [0].name = string.Empty;
			datacache.battleData.blueTeamElf [0].typeId = 77;
			datacache.battleData.blueTeamElf [0].position = new PositionData (0, 5);

			datacache.battleData.blueTeamElf [1].index = 1;
			datacache.battleData.blueTeamElf [1].deckIndex = 1;
			datacache.battleData.blueTeamElf [1].buff = new BattleElfBuffData[0];
			datacache.battleData.blueTeamElf [1].hpLoss = 0;
			datacache.battleData.blueTeamElf [1].isKonckOut = true;
			datacache.battleData.blueTeamElf [1].name = string.Empty;
			datacache.battleData.blueTeamElf [1].typeId = 78;
			datacache.battleData.blueTeamElf [1].position = new PositionData (1, 5);

			datacache.battleData.blueTeamElf [2].index = 2;
			datacache.battleData.blueTeamElf [2].deckIndex = 3;
			datacache.battleData.blueTeamElf [2].buff = new BattleElfBuffData[0];
			datacache.battleData.blueTeamElf [2].hpLoss = 0;
			datacache.battleData.blueTeamElf [2].isKonckOut = true;
			datacache.battleData.blueTeamElf [2].name = string.Empty;
			datacache.battleData.blueTeamElf [2].typeId = 79;
			datacache.battleData.blueTeamElf [2].position = new PositionData (2, 5);

			datacache.battleData.blueTeamElf [3].index = 3;
			datacache.battleData.blueTeamElf [3].deckIndex = -1;
			datacache.battleData.blueTeamElf [3].buff = new BattleElfBuffData[0];
			datacache.battleData.blueTeamElf [3].hpLoss = 0;
			datacache.battleData.blueTeamElf [3].isKonckOut = false;
			datacache.battleData.blueTeamElf [3].name = string.Empty;
			datacache.battleData.blueTeamElf [3].typeId = 0;
			datacache.battleData.blueTeamElf [3].position = new PositionData (2, 0);

			datacache.battleData.redTeamElf [0].index = 0;
			datacache.battleData.redTeamElf [0].deckIndex = 0;
			datacache.battleData.redTeamElf [0].buff = new BattleElfBuffData[0];
			datacache.battleData.redTeamElf [0].hpLoss = 0;
			datacache.battleData.redTeamElf [0].isKonckOut = true;
			datacache.battleData.redTeamElf [0].name = string.Empty;
			datacache.battleData.redTeamElf [0].typeId = 80;
			datacache.battleData.redTeamElf [0].position = new PositionData (0, 1);

			datacache.battleData.redTeamElf [1].index = 1;
			datacache.battleData.redTeamElf [1].deckIndex = -1;
			datacache.battleData.redTeamElf [1].buff = new BattleElfBuffData[0];
			datacache.battleData.redTeamElf [1].hpLoss = 0;
			datacache.battleData.redTeamElf [1].isKonckOut = false;
			datacache.battleData.redTeamElf [1].name = string.Empty;
			datacache.battleData.redTeamElf [1].typeId = 81;
			datacache.battleData.redTeamElf [1].position = new PositionData (3, 5);


			datacache.battleData.redTeamElf [2].index = 2;
			datacache.battleData.redTeamElf [2].deckIndex = -1;
			datacache.battleData.redTeamElf [2].buff = new BattleElfBuffData[0];
			datacache.battleData.redTeamElf [2].hpLoss = 0;
			datacache.battleData.redTeamElf [2].isKonckOut = false;
			datacache.battleData.redTeamElf [2].name = string.Empty;
			datacache.battleData.redTeamElf [2].typeId = 82;
			datacache.battleData.redTeamElf [2].position = new PositionData (2, 3);


			datacache.battleData.redTeamElf [3].index = 3;
			datacache.battleData.redTeamElf [3].deckIndex = -1;
			datacache.battleData.redTeamElf [3].buff = new BattleElfBuffData[0];
			datacache.battleData.redTeamElf [3].hpLoss = 0;
			datacache.battleData.redTeamElf [3].isKonckOut = false;
			datacache.battleData.redTeamElf [3].name = string.Empty;
			datacache.battleData.redTeamElf [3].typeId = 0;
			datacache.battleData.redTeamElf [3].position = new PositionData (3, 4);


			// Modifies the StageData object returned for the current chapter and stage: an empty
			// start story, jump and move allowed, punch off, computer moves on.
			Common.Stage.StageData stageData = GetCurrentStageData ();
			stageData.startStoryData = new StageStoryData ();
			stageData.startStoryData.text = new string[0];
			stageData.playerCanJump = true;
			stageData.playerCanMove = true;
			stageData.playerCanPunch = false;
			stageData.computerCanMove = true;
			stageData.victoryMode = VictoryMode.KillAll;
		}

		/// <summary>
		/// Any Team value other than Red or Blue gets a fixed placeholder name; the level-name and
		/// score getters below use the same fallback pattern.
		/// </summary>
		public string GetTeamName (Team team)
		{
			switch (team) {
			case Team.Red: 
				return GetRedTeamName ();
			case Team.Blue:
				return GetBlueTeamName ();
			}
			return "玩家";
		}

		public string GetTeamLevelName (Team team)
		{
			switch (team) {
			case Team.Red: 
				return GetRedTeamLevelName ();
			case Team.Blue:
				return GetBlueTeamLevelName ();
			}
			return "玩家階級";
		}

		public int GetTeamScore (Team team)
		{
			switch (team) {
			case Team.Red: 
				return GetRedTeamScore ();
			case Team.Blue:
				return GetBlueTeamScore ();
			}
			return 0;
		}


		public int GetBlueTeamWinScore ()
		{
			return datacache.battleData.blueTeamScoreInfo.winScore;
		}

		public int GetBlueTeamLoseScore ()
		{
			return datacache.battleData.blueTeamScoreInfo.loseScore;
		}

		public string GetRedTeamName ()
		{
			return datacache.battleData.redTeamUserData.name;
		}

		public string GetRedTeamLevelName ()
		{
			int level = datacache.battleData.redTeamUserData.level;
			return LevelDataController.GetInstance ().GetLevelName ((LevelType)level);
		}

		public LevelType GetRedTeamLevel ()
		{
			return (LevelType)datacache.battleData.redTeamUserData.level;
		}

		public int GetRedTeamScore ()
		{
			return datacache.battleData.redTeamUserData.score;
		}

		public string GetBlueTeamName ()
		{
			return datacache.battleData.blueTeamUserData.name;
		}

		public string GetBlueTeamLevelName ()
		{
			int level = datacache.battleData.blueTeamUserData.level;
			return LevelDataController.GetInstance ().GetLevelName ((LevelType)level);
		}

		public LevelType GetBlueTeamLevel ()
		{
			return (LevelType)datacache.battleData.blueTeamUserData.level;
		}

		public int GetBlueTeamScore ()
		{
			return datacache.battleData.blueTeamUserData.score;
		}

		/// <summary>
		/// Encodes level and score as one number, level * 100 + score: level 12 with score 14 gives
		/// 1214; this assumes score stays below 100.
		/// </summary>
		public int GetBlueTeamElo ()
		{
			UserData userData = datacache.battleData.blueTeamUserData;

			int level = userData.level;
			int score = userData.score;

			return level * 100 + score;
		}

		public int GetUserElo ()
		{
			return datacache.GetUserElo ();
		}

		/// <summary>
		/// Same encoding for the red team, the inverse of the level/score split used for the fake
		/// opponent.
		/// </summary>
		public int GetRedTeamElo ()
		{
			UserData userData = datacache.battleData.redTeamUserData;

			int level = userData.level;
			int score = userData.score;

			return level * 100 + score;
		}


		public void SetBlueTeamScoreInfo (int win, int lose)
		{
			datacache.battleData.blueTeamScoreInfo = new BattleScoreInfo ();
			datacache.battleData.blueTeamScoreInfo.winScore = win;
			datacache.battleData.blueTeamScoreInfo.loseScore = lose;
		}

		public void SetRedTeamScoreInfo (int win, int lose)
		{
			datacache.battleData.redTeamScoreInfo = new BattleScoreInfo ();
			datacache.battleData.redTeamScoreInfo.winScore = win;
			datacache.battleData.redTeamScoreInfo.loseScore = lose;
		}

		public void SetLevelAndScore (int level, int score)
		{
			datacache.gameData.user.level = level;
			datacache.gameData.user.score = score;
		}

		public Team GetFirstTeam ()
		{
			return datacache.battleData.firstTeam;
		}

		public int GetCurrentRound ()
		{
			return datacache.battleData.round;
		}

		/// <summary>
		/// Rounds only count up here; nothing in this class resets them.
		/// </summary>
		public void SetNextRound ()
		{
			datacache.battleData.round += 1;
		}

		public PositionData[] GetAllObstaclePosition ()
		{
			return datacache.battleData.obstaclePosition;
		}

		public List<PositionData> GetAllObstaclePositionList ()
		{
			// The result is a new list, so adding or removing entries does not resize the stored
			// obstacle array.
			return new List<PositionData> ((PositionData[])GetAllObstaclePosition ().Clone ());
		}

		public void AddUserScore (int value)
		{
			datacache.AddUserScore (value);
		}

		/// <summary>
		/// Adds a signed amount and clamps at 0, so spending more than the balance leaves 0 rather
		/// than a negative; SetGold applies no such clamp.
		/// </summary>
		public void AddUserMoney (int value)
		{
			datacache.gameData.money.gold += value;
			// The clamp runs after the addition, e.g. gold 30 plus -50 gives -20, which is then
			// set to 0.
			if (datacache.gameData.money.gold < 0) {
				datacache.gameData.money.gold = 0;
			}
		}

		public bool IsMusicOn ()
		{
			return datacache.gameData.preference.isMusicOn;
		}

		public bool IsSoundOn ()
		{
			return datacache.gameData.preference.isSoundOn;
		}

		/// <summary>
		/// True if any two slots share a typeId, the king slot included; each pair is tested twice,
		/// once in each order.
		/// </summary>
		public bool IsRedTeamElfHasRepeat ()
		{
			BattleElfData[] teamElf = datacache.battleData.redTeamElf;
			for (int i = 0; i < teamElf.Length; i++) {
				for (int j = 0; j < teamElf.Length; j++) {
					if (i == j) {
						continue;
					}

					if (teamElf [i].typeId == teamElf [j].typeId) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Sums the consume cost of every red slot, the king included, and needs ElfData to exist
		/// for each typeId.
		/// </summary>
		public int GetRedTeamElfConsume ()
		{
			BattleElfData[] teamElf = datacache.battleData.redTeamElf;
			int consume = 0;
			for (int i = 0; i < teamElf.Length; i++) {
				int typeId = teamElf [i].typeId;
				Common.Elf_Chess.ElfData data = ElfDataController.GetInstance ().GetElfData (typeId);
				consume = consume + data.consume;
			}
			return consume;
		}

		public int GetRedTeamElfNumber ()
		{
			return datacache.battleData.redTeamElf.Length;
		}

		/// <summary>
		/// The king is left out; order follows the array.
		/// </summary>
		public int[] GetRedTeamElfTypeId ()
		{
			List<int> ids = new List<int> ();

			BattleElfData[] teamElf = datacache.battleData.redTeamElf;
			for (int i = 0; i < teamElf.Length; i++) {
				if (teamElf [i].typeId == Config.KingElfId) {
					continue; // 國王不算技能
				}

				ids.Add (teamElf [i].typeId);
			}

			return ids.ToArray ();
		}

		/// <summary>
		/// Same king-skipping collection for the blue team.
		/// </summary>
		public int[] GetBlueTeamElfTypeId ()
		{
			List<int> ids = new List<int> ();

			BattleElfData[] teamElf = datacache.battleData.blueTeamElf;
			for (int i = 0; i < teamElf.Length; i++) {
				if (teamElf [i].typeId == Config.KingElfId) {
					continue; // 國王不算技能
				}

				ids.Add (teamElf [i].typeId);
			}

			return ids.ToArray ();
		}

		/// <summary>
		/// Counts king slots rather than assuming exactly one.
		/// </summary>
		public int GetRedTeamKingNumber ()
		{
			BattleElfData[] elfDatas = datacache.battleData.redTeamElf;
			int number = 0;
			for (int i = 0; i < elfDatas.Length; i++) {
				if (elfDatas [i].typeId == Config.KingElfId) {
					number++;
				}
			}
			return number;
		}

		/// <summary>
		/// Returns the first king slot found, or -1 when the red team has none.
		/// </summary>
		public int GetRedTeamKingIndex ()
		{
			BattleElfData[] elfDatas = datacache.battleData.redTeamElf;
			for (int i = 0; i < elfDatas.Length; i++) {
				if (elfDatas [i].typeId == Config.KingElfId) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Fills battle data for a FakePvP match. Blue copies the user's profile and play elves,
		/// red uses the given ids, and blue always moves first.
		/// </summary>
		public void RecordFakePvPBattleData (List<int> redElfIdList, UserData redUserData)
		{
			// Creates the battle container when none exists yet, so this can be the first setup
			// call.
			if (datacache.battleData == null) {
				datacache.battleData = new ChessBattleData ();
			}

			datacache.battleData.battleMode = BattleMode.FakePvP;

			datacache.battleData.blueTeamUserData = new UserData ();
			datacache.battleData.blueTeamUserData.name = datacache.gameData.user.name;
			datacache.battleData.blueTeamUserData.level = datacache.gameData.user.level;
			datacache.battleData.blueTeamUserData.score = datacache.gameData.user.score;

			datacache.battleData.redTeamUserData = redUserData;
			datacache.battleData.firstTeam = Team.Blue;

			// Each list entry maps to the same array slot, so the list must not be longer than
			// Config.BattleElfNumberIncludeKing.
			List<Common.Datacache.ElfData> selfMatchElfList = datacache.GetPlayElfDataList (true);

			datacache.battleData.blueTeamElf = new BattleElfData[Config.BattleElfNumberIncludeKing];
			// Null entries stay null slots. The last entry is taken as the king: deck index -1,
			// not knocked out and placed at (2, 0). Earlier entries get deck index i, start
			// knocked out at (0, 0) and keep their name.
			for (int i = 0; i < selfMatchElfList.Count; i++) {
				if (selfMatchElfList [i] == null) {
					datacache.battleData.blueTeamElf [i] = null;
					continue;
				}

				BattleElfData elfData = new BattleElfData ();
				elfData.buff = new BattleElfBuffData[0];
				// With 4 entries, slots 0 to 2 get deck indexes 0 to 2 and slot 3 gets -1.
				if (i == selfMatchElfList.Count - 1) {
					elfData.deckIndex = -1;
				} else {
					elfData.deckIndex = i;
				}
				elfData.hpLoss = 0;
				elfData.index = i;
				if (i == selfMatchElfList.Count - 1) {
					elfData.isKonckOut = false;
					elfData.position = new PositionData (2, 0);
				} else {
					elfData.isKonckOut = true;
					elfData.position = new PositionData (0, 0);
				}
				elfData.name = selfMatchElfList [i].name;
				elfData.typeId = selfMatchElfList [i].typeId;
				datacache.battleData.blueTeamElf [i] = elfData;
			}

			datacache.battleData.redTeamElf = new BattleElfData[Config.BattleElfNumberIncludeKing];
			// The red side follows the same last-entry-is-king rule, with the king placed at (2,
			// 6), unnamed elves, and -1 ids left as null slots.
			for (int i = 0; i < redElfIdList.Count; i++) {
				if (redElfIdList [i] == -1) { // -1 không có gì
					datacache.battleData.redTeamElf [i] = null;
					continue;
				}

				BattleElfData elfData = new BattleElfData ();
				elfData.buff = new BattleElfBuffData[0];
				if (i == redElfIdList.Count - 1) {
					elfData.deckIndex = -1;
				} else {
					elfData.deckIndex = i;
				}
				elfData.hpLoss = 0;
				elfData.index = i;
				if (i == redElfIdList.Count - 1) {
					elfData.isKonckOut = false;
					elfData.position = new PositionData (2, 6);
				} else {
					elfData.isKonckOut = true;
					elfData.position = new PositionData (0, 0);
				}
				elfData.name = string.Empty;
				elfData.typeId = redElfIdList [i];
				datacache.battleData.redTeamElf [i] = elfData;
			}	
		}

		/// <summary>
		/// Fills battle data for a networked match from the two matched players, so that each
		/// client sees itself as blue and its opponent as red.
		/// </summary>
		public void RecordPvPBattleData (MatchPlayer localMatchPlayer, MatchPlayer opponentMatchPlayer, BattleMode battleMode)
		{
			if (datacache.battleData == null) {
				datacache.battleData = new ChessBattleData ();
			}

			datacache.battleData.battleMode = battleMode;

			MatchPlayer pvpLocalPlayer = localMatchPlayer;
			MatchPlayer pvpOpponentPlayer = opponentMatchPlayer;

			// Writes into the existing user-data objects instead of creating new ones, so
			// blueTeamUserData and redTeamUserData must already exist.
			datacache.battleData.blueTeamUserData.level = pvpLocalPlayer.userLevel;
			datacache.battleData.blueTeamUserData.name = pvpLocalPlayer.userName;
			datacache.battleData.blueTeamUserData.score = pvpLocalPlayer.userScore;

			datacache.battleData.redTeamUserData.level = pvpOpponentPlayer.userLevel;
			datacache.battleData.redTeamUserData.name = pvpOpponentPlayer.userName;
			datacache.battleData.redTeamUserData.score = pvpOpponentPlayer.userScore;

			// Each client plays blue locally, so the master client puts blue first while the other
			// client puts red (the master) first; both sides agree that the master moves first.
			if (MatchController.GetInstance ().IsMasterClient ()) {
				datacache.battleData.firstTeam = Team.Blue;
			} else {
				datacache.battleData.firstTeam = Team.Red;
			}

			Debug.Log ("round : " + datacache.battleData.round);

			// 藍隊
			datacache.battleData.blueTeamElf = new BattleElfData[Config.BattleElfNumberIncludeKing];
			// The four elf slots from MatchPlayer become list entries in order, with elf04 taking
			// the last, king slot.
			List<PlayerElfData> blueTeamPlayerList = new List<PlayerElfData> ();
			PlayerElfData blue01 = new PlayerElfData (pvpLocalPlayer.elf01TypeId, pvpLocalPlayer.elf01Name);
			PlayerElfData blue02 = new PlayerElfData (pvpLocalPlayer.elf02TypeId, pvpLocalPlayer.elf02Name);
			PlayerElfData blue03 = new PlayerElfData (pvpLocalPlayer.elf03TypeId, pvpLocalPlayer.elf03Name);
			PlayerElfData blue04 = new PlayerElfData (pvpLocalPlayer.elf04TypeId, pvpLocalPlayer.elf04Name);
			blueTeamPlayerList.Add (blue01);
			blueTeamPlayerList.Add (blue02);
			blueTeamPlayerList.Add (blue03);
			blueTeamPlayerList.Add (blue04);

			// Same layout as the fake PvP case: slot i gets deck index i and starts knocked out at
			// (0, 0), except the last slot, the king, at (2, 0).
			for (int i = 0; i < blueTeamPlayerList.Count; i++) {
				if (blueTeamPlayerList [i] == null) {
					datacache.battleData.blueTeamElf [i] = null;
					continue;
				}

				BattleElfData elfData = new BattleElfData ();
				elfData.buff = new BattleElfBuffData[0];
				if (i == blueTeamPlayerList.Count - 1) {
					elfData.deckIndex = -1;
				} else {
					elfData.deckIndex = i;
				}
				elfData.hpLoss = 0;
				elfData.index = i;
				if (i == blueTeamPlayerList.Count - 1) {
					elfData.isKonckOut = false;
					elfData.position = new PositionData (2, 0);
				} else {
					elfData.isKonckOut = true;
					elfData.position = new PositionData (0, 0);
				}
				elfData.name = blueTeamPlayerList [i].name;
				elfData.typeId = blueTeamPlayerList [i].typeId;
				datacache.battleData.blueTeamElf [i] = elfData;
			}

			// 紅隊
			datacache.battleData.redTeamElf = new BattleElfData[Config.BattleElfNumberIncludeKing];
			List<PlayerElfData> redTeamPlayerList = new List<PlayerElfData> ();
			PlayerElfData red01 = new PlayerElfData (pvpOpponentPlayer.elf01TypeId, pvpOpponentPlayer.elf01Name);
			PlayerElfData red02 = new PlayerElfData (pvpOpponentPlayer.elf02TypeId, pvpOpponentPlayer.elf02Name);
			PlayerElfData red03 = new PlayerElfData (pvpOpponentPlayer.elf03TypeId, pvpOpponentPlayer.elf03Name);
			PlayerElfData red04 = new PlayerElfData (pvpOpponentPlayer.elf04TypeId, pvpOpponentPlayer.elf04Name);
			redTeamPlayerList.Add (red01);
			redTeamPlayerList.Add (red02);
			redTeamPlayerList.Add (red03);
			redTeamPlayerList.Add (red04);

			// Red follows the same layout with its king at (2, 6).
			for (int i = 0; i < redTeamPlayerList.Count; i++) {
				if (redTeamPlayerList [i] == null) {
					datacache.battleData.redTeamElf [i] = null;
					continue;
				}

				BattleElfData elfData = new BattleElfData ();
				elfData.buff = new BattleElfBuffData[0];
				if (i == blueTeamPlayerList.Count - 1) {
					elfData.deckIndex = -1;
				} else {
					elfData.deckIndex = i;
				}
				elfData.hpLoss = 0;
				elfData.index = i;
				if (i == blueTeamPlayerList.Count - 1) {
					elfData.isKonckOut = false;
					elfData.position = new PositionData (2, 6);
				} else {
					elfData.isKonckOut = true;
					elfData.position = new PositionData (0, 0);
				}
				elfData.name = redTeamPlayerList [i].name;
				elfData.typeId = redTeamPlayerList [i].typeId;
				datacache.battleData.redTeamElf [i] = elfData;
			}
		}

		/// <summary>
		/// Reads the ID stored in battleData; nothing in this class assigns it.
		/// </summary>
		public string GetSelfPvPID ()
		{
			return datacache.battleData.selfPvPID;
		}
	}
}
