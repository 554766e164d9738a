/*
 * Keeps the per-battle state of every elf on both teams, built from the battle data in
 * DatacacheController and then read and changed by team and index during play. GetInstance returns
 * one shared instance, and Init must run before any getter or setter, because the two team arrays
 * stay null until then. In PvP, and in PvE games that simulate PvP, each team's array holds its
 * own non-king elves, then the opponent's, all marked knocked out and numbered in the deck, and
 * last its own king on the board; plain PvE copies the cached arrays as they are. Buffs are kept
 * per elf, merged by name, summed per attribute and counted down by the Decrease methods, and the
 * Test methods overwrite positions and states to set up fixed board layouts.
 */
using System.Collections;
using System.Collections.Generic;
using Base;
using Common;
using Common.Datacache;
using Common.Elf_Chess;
using Common.Stage;
using UnityEngine;

namespace ChessBattleScene
{
	public class BattleElfDataController
	{
		/// <summary>
		/// Source of battleData; GetInstance fills it in whenever it is still null.
		/// </summary>
		private DatacacheController datacache;

		/// <summary>
		/// Per-team elf arrays, looked up by array position; null until Init.
		/// </summary>
		private BattleElfData[] blueTeamElfData;
		private BattleElfData[] redTeamElfData;

		private static BattleElfDataController instance;

		public static BattleElfDataController GetInstance()
		{
			if (instance == null)
			{
				instance = new BattleElfDataController();
			}

			if (instance.datacache == null)
			{
				instance.datacache = DatacacheController.GetInstance();
			}
			
			return instance;
		}

		/// <summary>
		/// Coroutine; both arrays are filled before the first yield, which then waits for the end
		/// of the frame.
		/// </summary>
		public IEnumerator Init()
		{
			// Blue is built before red; in PvP each call also sets isKonckOut on the shared cache
			// entries before copying them.
			InitWithTeam(Team.Blue);
			InitWithTeam(Team.Red);
			yield return new WaitForEndOfFrame();
		}

		private void InitWithTeam(Team team)
		{
			if (DataController.GetInstance().IsAnyPvPMode()) {
				InitForPvP (team);
			} else {
				InitForPvE (team);
			}
		}
		
		private void InitForPvE(Team team)
		{
			// Simulated PvP builds the same combined lists as real PvP.
			if (DataController.GetInstance().IsPvESimulatePvPMode()){
				SimulatePvPData simulatePvPData = DataController.GetInstance().GetSimulatePvPData();
				InitForPvP (team);
				// Practice AI drops the entries at list positions 3, 4 and 5 of the combined red list,
				// which needs at least 6 entries. Indices are then renumbered so they stay
				// contiguous.
				if (team == Team.Red && simulatePvPData.aiLevel == AILevel.Practice)
				{
					// With three non-king elves per team, red's list is red's three, blue's three
					// and red's king, so this drops blue's three copies and leaves 4 entries with
					// the king at index 3.
					List<BattleElfData> datalist = new List<BattleElfData> (redTeamElfData);
					datalist.RemoveAt (3);
					datalist.RemoveAt (3);
					datalist.RemoveAt (3);
					redTeamElfData = datalist.ToArray ();
					SetDeckIndexWithOrder (redTeamElfData);
					SetIndexWithOrder (redTeamElfData);
				}
				return;
			}
			
			if (team == Team.Blue)
			{
				// Array.Clone is shallow: the new array holds the same BattleElfData objects as
				// the cache, so later changes to hpLoss, buffs or positions also show in
				// datacache.battleData.
				blueTeamElfData = (BattleElfData[]) datacache.battleData.blueTeamElf.Clone();
			}

			if (team == Team.Red)
			{
				redTeamElfData = (BattleElfData[]) datacache.battleData.redTeamElf.Clone();
			}
		}

		/// <summary>
		/// Builds one team's array in three passes: its own non-king elves, then the opponent's,
		/// each flagged knocked out on the cache entry before its Clone so the copy carries the
		/// flag, then the first king found in its own team, flagged on the board. Example: 3
		/// non-kings and a king per side give 7 entries, deck indices 0 to 5, and the king at index
		/// 6 with deck index -1.
		/// </summary>
		private void InitForPvP(Team team)
		{
			int blueTeamElfNumber = datacache.battleData.blueTeamElf.Length;
			int redTeamElfNumber = datacache.battleData.redTeamElf.Length;
	
			List<BattleElfData> teamData = new List<BattleElfData> ();
			if (team == Team.Blue) {
				for (int i = 0;i < blueTeamElfNumber; i++) {
					if(datacache.battleData.blueTeamElf[i].typeId == Config.KingElfId){
						continue;
					}
					datacache.battleData.blueTeamElf [i].isKonckOut = true;
					teamData.Add ((BattleElfData)datacache.battleData.blueTeamElf [i].Clone ());
				}
				for (int i = 0;i < redTeamElfNumber; i++) {
					if(datacache.battleData.redTeamElf[i].typeId == Config.KingElfId){
						continue;
					}
					datacache.battleData.redTeamElf [i].isKonckOut = true;
					teamData.Add ((BattleElfData)datacache.battleData.redTeamElf [i].Clone ());
				}
			}
			
			if (team == Team.Red) {
				for (int i = 0;i < redTeamElfNumber; i++) {
					if(datacache.battleData.redTeamElf[i].typeId == Config.KingElfId){
						continue;
					}
					datacache.battleData.redTeamElf [i].isKonckOut = true;
					teamData.Add ((BattleElfData)datacache.battleData.redTeamElf [i].Clone ());
				}
				for (int i = 0;i < blueTeamElfNumber; i++) {
					if(datacache.battleData.blueTeamElf[i].typeId == Config.KingElfId){
						continue;
					}
					datacache.battleData.blueTeamElf [i].isKonckOut = true;
					teamData.Add ((BattleElfData)datacache.battleData.blueTeamElf [i].Clone ());
				}
			}

			if (team == Team.Blue) {
				for (int i = 0; i < blueTeamElfNumber; i++) {
					if(datacache.battleData.blueTeamElf[i].typeId != Config.KingElfId){
						continue;
					}

					// The break keeps only the first king; a team with no king gets none appended.
					datacache.battleData.blueTeamElf[i].isKonckOut = false;
					teamData.Add ((BattleElfData)datacache.battleData.blueTeamElf [i].Clone ());
					break;
				}
			}
			
			if (team == Team.Red) {
				for (int i = 0; i < redTeamElfNumber; i++) {
					if(datacache.battleData.redTeamElf[i].typeId != Config.KingElfId){
						continue;
					}
					datacache.battleData.redTeamElf[i].isKonckOut = false;
					teamData.Add ((BattleElfData)datacache.battleData.redTeamElf [i].Clone ());
					break;
				}
			}
			
			// Deck indices come from the final order, then index is renumbered to match array
			// positions.
			if (team == Team.Red) {
				redTeamElfData = teamData.ToArray ();
				SetDeckIndexWithOrder (redTeamElfData);
				SetIndexWithOrder (redTeamElfData);
			}
			if (team == Team.Blue) {
				blueTeamElfData = teamData.ToArray ();
				SetDeckIndexWithOrder (blueTeamElfData);
				SetIndexWithOrder (blueTeamElfData);
			}
		}
		
		/// <summary>
		/// Returns null for a team other than Blue or Red or an index outside the array. The buff
		/// and knock-out methods below use the result without a null check, so they need a valid
		/// team and index.
		/// </summary>
		public BattleElfData GetElfDataByIndex(Team team, int index)
		{
			if (team == Team.Blue)
			{
				return GetBlueTeamElfDataByIndex(index);
			}

			if (team == Team.Red)
			{
				return GetRedTeamElfDataByIndex(index);
			}

			return null;
		}

		public BattleElfData[] GetBlueTeamElfData()
		{
			return blueTeamElfData;
		}

		public BattleElfData[] GetRedTeamElfData()
		{
			return redTeamElfData;
		}

		public BattleElfData GetBlueTeamElfDataByIndex(int index)
		{
			if (index < 0 || index >= blueTeamElfData.Length)
			{
				return null;
			}
			return blueTeamElfData[index];
		}

		public BattleElfData GetRedTeamElfDataByIndex(int index)
		{
			if (index < 0 || index >= redTeamElfData.Length)
			{
				return null;
			}
			return redTeamElfData[index];
		}
		
		/// <summary>
		/// Returns a copy, so changing it does not move the elf; moves go through
		/// SetElfPositionByIndex.
		/// </summary>
		public PositionData GetElfPositionByIndex(Team team, int index)
		{
			BattleElfData data = GetElfDataByIndex(team, index);
			if (data == null)
			{
				return null;
			}
			return (PositionData)data.position.Clone();
		}
		
		/// <summary>
		/// Looks up the elf type's shared definition by typeId rather than the per-battle state.
		/// </summary>
		public Common.Elf_Chess.ElfData GetBaseElfDataByIndex(Team team, int index)
		{
			BattleElfData data = GetElfDataByIndex(team, index);
			if (data == null)
			{
				return null;
			}
			return ElfDataController.GetInstance().GetElfData(data.typeId);
		}
		
		/// <summary>
		/// Returns the elf's live buff array, which may be null; SetBuff on append and the Decrease
		/// methods assign a new array, so a held reference no longer matches after they run.
		/// </summary>
		public BattleElfBuffData[] GetAllBuffData(Team team, int index)
		{
			BattleElfData data = GetElfDataByIndex(team, index);
			return 		data.buff;
		}
		
		/// <summary>
		/// Overwrites attribute, value and time of the first buff with the same name; it does
		/// nothing when the elf has no buffs, the name is empty or no name matches, and unlike
		/// SetBuff it never appends.
		/// </summary>
		public void ReplaceBuff(Team team, int index, BattleElfBuffData buffData)
		{
			BattleElfData data = GetElfDataByIndex(team, index);

			if (data.buff == null || data.buff.Length == 0) {

				return;
			}

			if (buffData.name == string.Empty)
			{
				
				return;
			}

			for (int i = 0;i < data.buff.Length; ++i) {

				if (data.buff [i].name == buffData.name) {
					
					data.buff[i].attribute = buffData.attribute;
					data.buff[i].value = buffData.value;
					data.buff[i].time = buffData.time;
		
					return;
				}
			}
		}
		
		/// <summary>
		/// A same-named buff merges by keeping the larger value and the longer time, where a time of
		/// -1 never expires. A buff with an empty name never merges and is always appended.
		/// </summary>
		public void SetBuff(Team team, int index, BattleElfBuffData buffData)
		{
			BattleElfData data = GetElfDataByIndex(team, index);

			List<BattleElfBuffData> buffDataInBattle = new List<BattleElfBuffData>();

			// The first buff makes a one-element array, even when its name is empty.
			if (data.buff == null || data.buff.Length == 0) {
				buffDataInBattle.Add (buffData);
				data.buff = buffDataInBattle.ToArray ();
				return;
			}

			if (buffData.name != string.Empty) {
				for (int i = 0; i < data.buff.Length; ++i) {

					if (data.buff [i].name == buffData.name) {
					
						if (data.buff [i].value < buffData.value) {
						
							data.buff [i].value = buffData.value;
						}

						// An existing -1 time is never shortened, an incoming -1 makes it
						// permanent, and otherwise the longer time wins. Example: existing value 5
						// time 2 and incoming value 4 time 3 leave value 5 time 3; a merge does
						// not change the attribute.
						if (data.buff [i].time != -1 && (buffData.time == -1 || data.buff [i].time < buffData.time)) {
						
							data.buff [i].time = buffData.time;
						}
					
						return;
					}
				}
			}
			
			// No match, or an empty name: copy the old buffs and append, giving an array one
			// longer.
			for (int i = 0; i < data.buff.Length; ++i)
			{
				buffDataInBattle.Add(data.buff[i]);
			}
			buffDataInBattle.Add (buffData);
			
			data.buff = buffDataInBattle.ToArray ();
		}

		//数值只算Buff的了
		public int GetBuff(Team team, int index, Common.Elf_Chess.Attribute attribute)
		{
			BattleElfData data = GetElfDataByIndex(team, index);
			if (data.buff == null || data.buff.Length == 0) {
				return 0;
			}
			
			// Sums the values of buffs with the asked attribute whose time is not 0; a -1 time
			// counts. Example: values 2 with time 1 and 3 with time -1 give 5; an elf with no
			// buffs gives 0.
			int value = 0;	
			for (int i = 0; i < data.buff.Length; ++i) {
				BattleElfBuffData buffData = data.buff[i];
				if (buffData.time == 0) {

					continue;
				}
				if (buffData.attribute == attribute) {
					value += buffData.value ;
				}
			}
			return value;
		}
		
		public void DecreaseElfBuffTime(Team team, int index)
		{
			BattleElfData data = GetElfDataByIndex(team, index);
			if (data.buff == null || data.buff.Length == 0) {
				return;
			}
			
			// BattleElfBuffData is a reference type, so buffData below sees the decrement made
			// through the list.
			List<BattleElfBuffData> buffDataInBattle = new List<BattleElfBuffData>(data.buff);
			for (int i = 0; i < buffDataInBattle.Count; ++i) {
				BattleElfBuffData buffData = buffDataInBattle[i];
				if (buffData.time == -1) {
					continue;
				}
				buffDataInBattle [i].time--;
				// A buff is removed once its time falls to 0 or below: time 1 expires on this
				// call, and a stored time of 0 goes to -1 and is removed too. An expiring Life
				// buff takes its value back off hpLoss, floored at 0, e.g. hpLoss 7 minus 10 gives
				// 0.
				if (buffData.time <= 0) {
					if(buffData.attribute == Common.Elf_Chess.Attribute.Life){
						data.hpLoss -= buffData.value;
						if(data.hpLoss < 0){
							data.hpLoss = 0;
						}
					}
					buffDataInBattle.RemoveAt (i);
					// Step back so the element shifted into slot i is not skipped.
					i--;
				}
			}

			data.buff = buffDataInBattle.ToArray ();
		}
		
		/// <summary>
		/// Like DecreaseElfBuffTime, this skips a time of -1, which never expires.
		/// </summary>
		public void DecreaseAllElfBuffTime()
		{
			// Same countdown as DecreaseElfBuffTime, applied to every elf of the blue team and
			// then the red team; elves without buffs keep their array.
			for (int t = 0; t < blueTeamElfData.Length; ++t) {
				if (blueTeamElfData [t].buff == null || blueTeamElfData [t].buff.Length == 0) {
					continue;
				}
				
				List<BattleElfBuffData> buffDataInBattle = new List<BattleElfBuffData> (blueTeamElfData [t].buff);
				for (int i = 0; i < buffDataInBattle.Count; ++i) {
					if (buffDataInBattle [i].time == -1) {
						continue;
					}
					buffDataInBattle [i].time--;
					if (buffDataInBattle [i].time <= 0) {
						if (buffDataInBattle [i].attribute == Common.Elf_Chess.Attribute.Life) {
							blueTeamElfData [t].hpLoss -= buffDataInBattle [i].value;
							if (blueTeamElfData [t].hpLoss < 0) {
								blueTeamElfData [t].hpLoss = 0;
							}
						}
						buffDataInBattle.RemoveAt (i);
						i--;
					}
				}

				blueTeamElfData [t].buff = buffDataInBattle.ToArray ();
			}
			
			for (int t = 0; t < redTeamElfData.Length; ++t) {
				if (redTeamElfData [t].buff == null || redTeamElfData [t].buff.Length == 0) {

					continue;
				}
				
				List<BattleElfBuffData> buffDataInBattle = new List<BattleElfBuffData> (redTeamElfData [t].buff);
				for (int i = 0; i < buffDataInBattle.Count; ++i) {
					if (buffDataInBattle [i].time == -1) {
						continue;
					}
					buffDataInBattle [i].time--;
					if (buffDataInBattle [i].time <= 0) {
						if (buffDataInBattle [i].attribute == Common.Elf_Chess.Attribute.Life) {
							redTeamElfData [t].hpLoss -= buffDataInBattle [i].value;
							if (redTeamElfData [t].hpLoss < 0) {
								redTeamElfData [t].hpLoss = 0;
							}
						}
						buffDataInBattle.RemoveAt (i);
						i--;
					}
				}

				redTeamElfData [t].buff = buffDataInBattle.ToArray ();
			}
		}

		/// <summary>
		/// Edits the existing position object in place; an unknown team or index is ignored.
		/// </summary>
		public void SetElfPositionByIndex(Team team, int index, int x, int y)
		{
			BattleElfData data = GetElfDataByIndex(team, index);
			if(data != null){
				data.position.x = x;
				data.position.y = y;
			}
		}
		
		/// <summary>
		/// Sets hpLoss to loss rather than adding it; an unknown team or index is ignored.
		/// </summary>
		public void SetElfHpLossByIndex(int loss, Team team, int index)
		{
			BattleElfData data = GetElfDataByIndex(team, index);
			if(data != null){
				data.hpLoss = loss;
			}
		}
		
		/// <summary>
		/// Marks the elf as out and gives it the caller's deck slot; SetElfGoBack undoes both with
		/// deckIndex -1, the same value SetDeckIndexWithOrder gives elves on the board.
		/// </summary>
		public void SetElfKnockOut(Team team, int index, int deckIndex)
		{
			BattleElfData data = GetElfDataByIndex(team, index);
			
			data.isKonckOut = true;
			data.deckIndex = deckIndex;
		}
		
		public void SetElfGoBack(Team team, int index)
		{
			BattleElfData data = GetElfDataByIndex(team, index);
			
			data.isKonckOut = false;
			data.deckIndex = -1;
		}
		
		/// <summary>
		/// Writes hpLoss straight into the team array without GetElfDataByIndex, so an out-of-range
		/// index throws instead of being ignored; other team values do nothing.
		/// </summary>
		public void SetElfDead(Team team, int index)
		{
			switch (team)
			{
				case Team.Blue:
					blueTeamElfData[index].hpLoss = 99;
					break;
				case Team.Red:
					redTeamElfData[index].hpLoss = 99;
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Numbers knocked-out elves 0, 1, 2 and so on in array order and gives the rest -1.
		/// Example: flags true, true, false, true give 0, 1, -1, 2.
		/// </summary>
		private void SetDeckIndexWithOrder(BattleElfData[] elfData)
		{
			int deckIndex = 0;
			for (int i = 0 ;i < elfData.Length; i++) {
				BattleElfData data = elfData[i];
				if(data.isKonckOut == true){
					data.deckIndex = deckIndex;
					deckIndex ++;
				}else{
					data.deckIndex = -1;
				}
			}
		}
		
		/// <summary>
		/// Sets each index to the elf's array position, 0 to Length - 1.
		/// </summary>
		private void SetIndexWithOrder(BattleElfData[] elfData)
		{
			int index = 0;
			for (int i = 0 ;i < elfData.Length; i++) {
				BattleElfData data = elfData[i];
				data.index = index;
				index ++;
			}
		}
		
		public void TestRedTeamNoMovable()
		{
			TestDataForNoMovable (blueTeamElfData, redTeamElfData, false, true);
		}
		
		/// <summary>
		/// Red is opTeam here, so the layout is mirrored to the other side.
		/// </summary>
		public void TestBlueTeamNoMovable()
		{
			TestDataForNoMovable (redTeamElfData, blueTeamElfData, true, true);
		}
		
		/// <summary>
		/// Places the no-move team's king at (0, 3) and sends its other elves to the deck with
		/// hpLoss 999; opTeam entries at indices 0 to 3 that are not kings go to (0, 1), (1, 1),
		/// (1, 2) and (2, 1), and later entries go to the deck. afterOp false moves the (1, 1) cell
		/// to (0, 2).
		/// </summary>
		public void TestDataForNoMovable(BattleElfData[] opTeam, BattleElfData[] noMoveTeam, bool reverse, bool afterOp)
		{
			PositionData noMovable00 = new PositionData (0, 3);
			PositionData noMovable01 = new PositionData (0, 1);
			PositionData noMovable10 = new PositionData (1, 1);
			PositionData noMovable11 = new PositionData (1, 2);
			PositionData noMovable20 = new PositionData (2, 1);
			if (!afterOp) {
				noMovable10.x = 0;
				noMovable10.y = 2;
			}
			
			// reverse mirrors every cell to the opposite side, e.g. (0, 3) becomes (4, 3) and (1,
			// 2) becomes (3, 4).
			if(reverse){
				noMovable00.x = Config.BattleBoardColumn - noMovable00.x - 1;
				noMovable00.y = Config.BattleBoardRow - noMovable00.y - 1;
				noMovable01.x = Config.BattleBoardColumn - noMovable01.x - 1;
				noMovable01.y = Config.BattleBoardRow - noMovable01.y - 1;
				noMovable10.x = Config.BattleBoardColumn - noMovable10.x - 1;
				noMovable10.y = Config.BattleBoardRow - noMovable10.y - 1;
				noMovable11.x = Config.BattleBoardColumn - noMovable11.x - 1;
				noMovable11.y = Config.BattleBoardRow - noMovable11.y - 1;
				noMovable20.x = Config.BattleBoardColumn - noMovable20.x - 1;
				noMovable20.y = Config.BattleBoardRow - noMovable20.y - 1;
			}
			
			for(int i = 0;i < noMoveTeam.Length;i++){
				if(noMoveTeam[i].typeId != Config.KingElfId){
					noMoveTeam[i].hpLoss = 999;
					noMoveTeam[i].isKonckOut = true;
				}else{
					noMoveTeam[i].hpLoss = 0;
					noMoveTeam[i].isKonckOut = false;
					noMoveTeam[i].position = noMovable00;
				}
			}
			
			for(int i = 0;i < opTeam.Length;i++){
				opTeam[i].isKonckOut = false;
				if (opTeam[i].typeId == Config.KingElfId) {
					continue;
				}
				switch(i){
				case 0:
					opTeam[i].position = noMovable01;
					break;
				case 1:
					opTeam[i].position = noMovable10;
					break;
				case 2:
					opTeam[i].position = noMovable11;
					break;
				case 3:
					opTeam[i].position = noMovable20;
					break;
				default:
					opTeam[i].isKonckOut = true;
					break;
				}	
			}
		}
		
		/// <summary>
		/// The four wrappers choose which team forms the chain, mirrored when red does, and whether
		/// both kings start with hpLoss 5.
		/// </summary>
		public void TestBlueTeamTriggerChainExplosion()
		{
			TestDataForChainExplosion (blueTeamElfData, redTeamElfData, false, false);
		}
		
		public void TestRedTeamTriggerChainExplosion()
		{
			TestDataForChainExplosion (redTeamElfData, blueTeamElfData, true, false);
		}
		
		public void TestBlueTeamTriggerChainExplosionKillKing()
		{
			TestDataForChainExplosion (blueTeamElfData, redTeamElfData, false, true);
		}
		
		public void TestRedTeamTriggerChainExplosionKillKing()
		{
			TestDataForChainExplosion (redTeamElfData, blueTeamElfData, true, true);
		}
		
		/// <summary>
		/// opTeam needs at least 5 entries and lastTeam at least 3.
		/// </summary>
		public void TestDataForChainExplosion(BattleElfData[] opTeam, BattleElfData[] lastTeam, bool reverse, bool killBothKing)
		{
			
			PositionData connectPosition00 = new PositionData (1, 1);
			PositionData connectPosition01 = new PositionData (2, 1);
			PositionData connectPosition10 = new PositionData (1, 2);
			PositionData connectPosition11 = new PositionData (3, 2);
			PositionData connectPosition12 = new PositionData (2, 3);
			PositionData connectPosition13 = new PositionData (0, 3);
			// reverse mirrors each cell, e.g. the chain end (0, 3) becomes (4, 3), and below the
			// enemy king cell (4, 2) becomes (0, 4).
			if (reverse) {
				connectPosition00.x = Config.BattleBoardColumn - connectPosition00.x - 1;
				connectPosition00.y = Config.BattleBoardRow - connectPosition00.y - 1;
				connectPosition01.x = Config.BattleBoardColumn - connectPosition01.x - 1;
				connectPosition01.y = Config.BattleBoardRow - connectPosition01.y - 1;
				connectPosition10.x = Config.BattleBoardColumn - connectPosition10.x - 1;
				connectPosition10.y = Config.BattleBoardRow - connectPosition10.y - 1;
				connectPosition11.x = Config.BattleBoardColumn - connectPosition11.x - 1;
				connectPosition11.y = Config.BattleBoardRow - connectPosition11.y - 1;
				connectPosition12.x = Config.BattleBoardColumn - connectPosition12.x - 1;
				connectPosition12.y = Config.BattleBoardRow - connectPosition12.y - 1;
				connectPosition13.x = Config.BattleBoardColumn - connectPosition13.x - 1;
				connectPosition13.y = Config.BattleBoardRow - connectPosition13.y - 1;
			}
			
			PositionData enemyPosition00 = new PositionData (2, 2);
			PositionData enemyPosition10 = new PositionData (1, 3);
			PositionData enemyPosition11 = new PositionData (2, 4);
			PositionData enemyPosition20 = new PositionData (4, 2);

			if (reverse) {
				enemyPosition00.x = Config.BattleBoardColumn - enemyPosition00.x - 1;
				enemyPosition00.y = Config.BattleBoardRow - enemyPosition00.y - 1;
				
				enemyPosition10.x = Config.BattleBoardColumn - enemyPosition10.x - 1;
				enemyPosition10.y = Config.BattleBoardRow - enemyPosition10.y - 1;
				
				enemyPosition11.x = Config.BattleBoardColumn - enemyPosition11.x - 1;
				enemyPosition11.y = Config.BattleBoardRow - enemyPosition11.y - 1;
				
				enemyPosition20.x = Config.BattleBoardColumn - enemyPosition20.x - 1;
				enemyPosition20.y = Config.BattleBoardRow - enemyPosition20.y - 1;
			}
			
			// The first five opTeam entries become type 2 on the board at the chain cells, and the
			// first three lastTeam entries become type 2 at the enemy cells; since typeId is
			// overwritten, a king among those entries is no longer found by the king searches
			// below.
			for(int i = 0;i < 5;i++){
				opTeam[i].isKonckOut = false;

				opTeam[i].typeId = 2;
				
				switch(i){
				case 0:
					opTeam[i].position = connectPosition00;
					break;
				case 1:
					opTeam[i].position = connectPosition01;
					break;
				case 2:
					opTeam[i].position = connectPosition10;
					break;
				case 3:
					opTeam[i].position = connectPosition11;
					break;
				case 4:
					opTeam[i].position = connectPosition12;
					break;
				default:
					break;
				}
				
			}
			
			for(int i = 0;i < 3;i++){
				lastTeam[i].isKonckOut = false;
				lastTeam[i].typeId = 2;
				switch(i){
				case 0:
					lastTeam[i].position = enemyPosition00;
					break;
				case 1:
					lastTeam[i].position = enemyPosition10;
					break;
				case 2:
					lastTeam[i].position = enemyPosition11;
					break;
				default:
					break;
				}
				
			}

			for(int i = 0;i < opTeam.Length;i++){
				if (opTeam[i].typeId != Config.KingElfId) {
					continue;
				}
				
				// Both kings are placed at the end of the chain and beside the enemies; to be
				// killed, they start with an hpLoss of 5.
				if (killBothKing) {
					opTeam[i].hpLoss = 5;
				}
				opTeam[i].position = connectPosition13;
				break;
			}
			
			for(int i = 0;i < lastTeam.Length;i++){
				if (lastTeam[i].typeId != Config.KingElfId) {
					continue;
				}
				
				if (killBothKing) {
					lastTeam[i].hpLoss = 5;
				}
				lastTeam[i].position = enemyPosition20;
				break;
			}
		}
		
		/// <summary>
		/// Puts blue's first entry on the board at corner (0, 0).
		/// </summary>
		public void TestDataForCheatMove()
		{
			blueTeamElfData [0].isKonckOut = false;
			blueTeamElfData [0].position = new PositionData (0, 0);
		}
		
		/// <summary>
		/// Blue's first entry goes to (0, 0) and red's first to (1, 1), its diagonal neighbour.
		/// </summary>
		public void TestDataForCheatJump()
		{
			blueTeamElfData[0].isKonckOut = false;
			blueTeamElfData[0].position = new PositionData(0, 0);
			
			redTeamElfData[0].isKonckOut = false;
			redTeamElfData[0].position = new PositionData(1, 1);
		}
		
		/// <summary>
		/// Blue's first entry becomes type 3 at (0, 4) and red's first becomes type 2 at (0, 5),
		/// the next row in the same column.
		/// </summary>
		public void TestDataForDeadAfterTouchDown()
		{
			blueTeamElfData[0].isKonckOut = false;
			blueTeamElfData[0].typeId = 3;
			blueTeamElfData[0].position = new PositionData(0,4);
				
			redTeamElfData[0].isKonckOut = false;
			redTeamElfData[0].position = new PositionData(0,5);
			redTeamElfData[0].typeId = 2;
		}
	}
}
