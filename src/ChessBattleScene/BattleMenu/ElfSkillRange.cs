/*
 * Answers skill-targeting queries on the battle board: given a casting elf, it returns the living
 * elves around it, on its side or on the other side, or one elf drawn at random. Each public query
 * reads the current ElfGroup through MainController's battle menu. Each elf query drops pieces
 * that are knocked out or have life at or below zero. Geometric queries first build candidate
 * coordinates with the private position helpers, which keep only cells that
 * Checkerboard.IsValidGrid accepts. Random draws sort their candidates with SortElfListByIndex
 * before picking an index, so a given index maps to that sorted order rather than to ElfGroup's
 * list order.
 */
using Common.Datacache;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ChessBattleScene.BattleMenu
{
    public class ElfSkillRange
    {
		/// <summary>
		/// 調查場面上的所有精靈
		/// </summary>
		public List<Elf> GetAllElfInGroundExceptSelf(Elf elf)
		{
			List<Elf> elfList = new List<Elf>();
			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
			Team team = elf.GetTeam();

			List<Elf> blueTeamElf = elfGroup.GetAllBlueTeamElf();
			List<Elf> redTeamElf = elfGroup.GetAllRedTeamElf();

			int countBlue = blueTeamElf.Count;
			for (int i = 0; i < countBlue; i++)
			{
				if(elf == blueTeamElf[i] && team == Team.Blue)
				{
					continue;
				}

				if (blueTeamElf[i].GetIsKnockOut() || blueTeamElf[i].GetCurrentLife() <= 0)
				{
					continue;
				}

				elfList.Add(blueTeamElf[i]);
			}

			int countRed = redTeamElf.Count;
			for (int i = 0; i < countRed; i++)
			{
				if (elf == redTeamElf[i] && team == Team.Red)
				{
					continue;
				}

				if (redTeamElf[i].GetIsKnockOut() || redTeamElf[i].GetCurrentLife() <= 0)
				{
					continue;
				}

				elfList.Add(redTeamElf[i]);
			}

			return elfList;
		}

		/// <summary>
		/// 調查跟自己同陣營的其他精靈
		/// </summary>
		public List<Elf> GetAllAllianceExceptSelf(Elf elf)
		{
			List<Elf> elfList = new List<Elf>();
			Team team = elf.GetTeam();
			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

			List<Elf> elfListAll = elfGroup.GetAllElfByTeam(team);
			int count = elfListAll.Count;
			for (int i = 0; i < count; i++)
			{
				if (elfListAll[i] == elf)
				{
					continue;
				}

				if (elfListAll[i].GetIsKnockOut() || elfListAll[i].GetCurrentLife() <= 0)
				{
					continue;
				}

				elfList.Add(elfListAll[i]);
			}

			return elfList;
		}

		/// <summary>
		/// 尋找 x +-1, y +-1 範圍的所有存在同陣營精靈
		/// </summary>
		public List<Elf> GetAllNeighbourAlliance(Elf elf)
		{
			List<Elf> elfList = new List<Elf>();
			Team team = elf.GetTeam();
			PositionData position = elf.GetPosition();
			List<PositionData> positionList = this.GetAllNeighbourPosition(position);

			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

			int count = positionList.Count;
			for (int i = 0; i < count; i++)
			{
				// A null result means the cell is empty or holds a piece from the other team;
				// either way that cell is skipped.
				GameObject elfObj = elfGroup.GetAllianceElfByPosition(team, positionList[i].x, positionList[i].y);
				if(elfObj == null)
				{
					continue;
				}

				Elf neighbour = elfObj.GetComponent<Elf>();
				if (neighbour.GetIsKnockOut() || neighbour.GetCurrentLife() <= 0)
				{
					continue;
				}

				elfList.Add(neighbour);
			}

			return elfList;
		}

		/// <summary>
		/// 尋找 x +-1, y +-1 範圍的所有存在的精靈
		/// </summary>
		public List<Elf> GetAllNeighbour(Elf elf)
		{
			List<Elf> elfList = new List<Elf>();
			Team team = elf.GetTeam();
			PositionData position = elf.GetPosition();
			List<PositionData> positionList = this.GetAllNeighbourPosition(position);

			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

			int count = positionList.Count;
			for (int i = 0; i < count; i++)
			{
				GameObject elfObj = elfGroup.GetElfByPosition(positionList[i].x, positionList[i].y);
				if (elfObj == null)
				{
					continue;
				}

				Elf neighbour = elfObj.GetComponent<Elf>();
				if (neighbour.GetIsKnockOut() || neighbour.GetCurrentLife() <= 0)
				{
					continue;
				}

				elfList.Add(neighbour);
			}

			return elfList;
		}

		/// <summary>
		/// 尋找 x +-1, y +-1 範圍的所有存在敵軍
		/// </summary>
		public List<Elf> GetAllNeighbourEnemy(Elf elf)
		{
			List<Elf> elfList = new List<Elf>();
			Team team = elf.GetTeam();
			PositionData position = elf.GetPosition();
			List<PositionData> positionList = this.GetAllNeighbourPosition(position);

			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

			int count = positionList.Count;
			for (int i = 0; i < count; i++)
			{
				GameObject elfObj = elfGroup.GetEnemyElfByPosition(team, positionList[i].x, positionList[i].y);
				if (elfObj == null)
				{
					continue;
				}

				Elf neighbour = elfObj.GetComponent<Elf>();
				if (neighbour.GetIsKnockOut() || neighbour.GetCurrentLife() <= 0)
				{
					continue;
				}

				elfList.Add(neighbour);
			}

			return elfList;
		}

		/// <summary>
		/// 尋找 十字範圍的所有存在敵軍
		/// </summary>
		public List<Elf> GetAllCrossNeighbourEnemy(Elf elf)
		{
			List<Elf> elfList = new List<Elf>();
			Team team = elf.GetTeam();
			PositionData position = elf.GetPosition();
			List<PositionData> positionList = this.GetAllCrossNeighbourPosition(position);

			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

			int count = positionList.Count;
			for (int i = 0; i < count; i++)
			{
				GameObject elfObj = elfGroup.GetEnemyElfByPosition(team, positionList[i].x, positionList[i].y);
				if (elfObj == null)
				{
					continue;
				}

				Elf neighbour = elfObj.GetComponent<Elf>();
				if (neighbour.GetIsKnockOut() || neighbour.GetCurrentLife() <= 0)
				{
					continue;
				}

				elfList.Add(neighbour);
			}

			return elfList;
		}

		/// <summary>
		/// 尋找隨機一個國王以外的同陣營精靈
		/// </summary>
		public Elf GetRandomAllianceExcludeKing(Elf elf)
		{
			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

			Team team = elf.GetTeam();
			PositionData position = elf.GetPosition();

			List<Elf> elfList = elfGroup.GetAllElfByTeam(team);
			List<Elf> allianceList = new List<Elf>();

			int count = elfList.Count;
			for (int i = 0; i < count; i++)
			{
				Elf alliance = elfList[i];
				if (alliance.GetIsKnockOut())
				{
					continue;
				}

				if (alliance == elf)
				{
					continue;
				}

				if (alliance.GetCurrentLife() <= 0)
				{
					continue;
				}

				if (alliance.IsKing())
				{
					continue;
				}

				allianceList.Add(alliance);
			}

			int size = allianceList.Count;

			if (size == 0)
			{
				return null;
			}

			elfGroup.SortElfListByIndex(allianceList);

			// The integer Random.Range excludes its upper bound, so with 3 candidates the index is
			// 0, 1 or 2.
			int rndIndex = UnityEngine.Random.Range(0, size);
			return allianceList[rndIndex];
		}

		/// <summary>
		/// 尋找隨機一個同陣營精靈
		/// </summary>
		public Elf GetRandomAlliance(Elf elf)
		{
			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

			Team team = elf.GetTeam();
			PositionData position = elf.GetPosition();

			List<Elf> elfList = elfGroup.GetAllElfByTeam(team);
			List<Elf> allianceList = new List<Elf>();

			int count = elfList.Count;
			for (int i = 0; i < count; i++)
			{
				Elf alliance = elfList[i];
				if (alliance.GetIsKnockOut())
				{
					continue;
				}

				if (alliance == elf)
				{
					continue;
				}

				if (alliance.GetCurrentLife() <= 0)
				{
					continue;
				}
				allianceList.Add(alliance);
			}

			int size = allianceList.Count;

			if (size == 0)
			{
				return null;
			}

			elfGroup.SortElfListByIndex(allianceList);

			int rndIndex = UnityEngine.Random.Range(0, size);
			return allianceList[rndIndex];
		}


		/// <summary>
		/// 尋找隨機一個受傷同陣營精靈
		/// </summary>
		public Elf GetRandomHurtAlliance(Elf elf)
		{
			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

			Team team = elf.GetTeam();
			PositionData position = elf.GetPosition();

			List<Elf> elfList = elfGroup.GetAllElfByTeam(team);
			List<Elf> allianceList = new List<Elf>();

			int count = elfList.Count;
			for (int i = 0; i < count; i++)
			{
				Elf alliance = elfList[i];
				if (alliance.GetIsKnockOut())
				{
					continue;
				}

				if (alliance == elf)
				{
					continue;
				}

				if (alliance.GetCurrentLife() <= 0)
				{
					continue;
				}

				if (alliance.IsHurt())
				{
					allianceList.Add(alliance);
				}
			}

			int size = allianceList.Count;

			if (size == 0)
			{
				return null;
			}

			elfGroup.SortElfListByIndex(allianceList);

			int rndIndex = UnityEngine.Random.Range(0, size);
			return allianceList[rndIndex];
		}

		/// <summary>
		/// 隨機挑選 number 個敵人
		/// </summary>
		public List<Elf> GetRandomMultiEnemy(Elf elf, int number)
		{
			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
			List<Elf> randomList = new List<Elf>();

			Team team = Team.Red;
			if (elf.GetTeam() == Team.Red)
			{
				team = Team.Blue;
			}

			List<Elf> elfList = elfGroup.GetAllElfByTeam(team);
			if (elfList.Count == 0)
			{
				return randomList;
			}

			List<Elf> newList = new List<Elf>();
			int size = elfList.Count;
			for (int i = 0; i < size; i++)
			{
				if (elfList[i].GetIsKnockOut() || elfList[i].GetCurrentLife() <= 0)
				{
					continue;
				}
				newList.Add(elfList[i]);
			}

			if (newList.Count == 0)
			{
				return randomList;
			}

			// When there are no more living enemies than requested, all of them are returned in
			// ElfGroup's order, with no sorting or draw.
			if(newList.Count <= number)
			{
				return newList;
			}

			elfGroup.SortElfListByIndex(newList);

			// The start index ranges over 0..Count-1 and the step over 1..Count-1.
			int index = UnityEngine.Random.Range(0, newList.Count);
			int diff = UnityEngine.Random.Range(1, newList.Count);
			// A step that shares a factor with the count would revisit pieces before using all of
			// them, so it is forced to 1. For example, with 6 enemies and step 4 from index 0, the
			// walk would go 0, 4, 2, 0, 4.
			int common = newList.Count;
			// Euclid's algorithm leaves the greatest common divisor in common. For 9 enemies and
			// step 6: (9,6)→(6,3)→(3,0), giving 3, so the step becomes 1. For 5 and 3:
			// (5,3)→(3,2)→(2,1)→(1,0), giving 1, so the step is kept.
			for (int rest = diff; rest != 0; )
			{
				int next = common % rest;
				common = rest;
				rest = next;
			}
			if (diff != 1 && common != 1)
			{
				diff = 1;
			}

			// With a step coprime to Count and number below Count, no index repeats. For 5
			// enemies, start 2, step 3 and number 3, the picks are 2, 0, 3.
			for(int i = 0; i < number; i++)
			{
				randomList.Add(newList[index]);
				index += diff;
				// Both index and step are below Count, so one subtraction is enough to wrap back
				// into range.
				if(index >= newList.Count)
				{
					index -= newList.Count;
				}
			}
			return randomList;
		}

		/// <summary>
		/// 隨機挑選一個敵人
		/// </summary>
		public Elf GetRandomEnemy(Elf elf)
		{
			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
			Team team = Team.Red;
			if (elf.GetTeam() == Team.Red)
			{
				team = Team.Blue;
			}

			List<Elf> elfList = elfGroup.GetAllElfByTeam(team);
			if (elfList.Count == 0)
			{
				return null;
			}

			List<Elf> newList = new List<Elf>(); 
			int size = elfList.Count;
			for (int i = 0; i < size; i++)
			{
				if(elfList[i].GetIsKnockOut() || elfList[i].GetCurrentLife() <= 0)
				{
					continue;
				}
				newList.Add(elfList[i]);
			}

			if (newList.Count == 0)
			{
				return null;
			}

			elfGroup.SortElfListByIndex(newList);
			int index = UnityEngine.Random.Range(0, newList.Count);
			UnityEngine.Debug.Log("Random Index : " + index);
			return newList[index];
		}

		/// <summary>
		/// 尋找對方玩家
		/// </summary>
		public Elf GetEnemyKing(Elf elf)
		{
			ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
			Team team = Team.Red;
			if (elf.GetTeam() == Team.Red)
			{
				team = Team.Blue;
			}

			GameObject elfObj = elfGroup.GetKingElf(team);
			if(elfObj == null)
			{
				return null;
			}
			return elfObj.GetComponent<Elf>();
		}

		/// <summary>
		/// 找到十字範圍的座標
		/// </summary>
		private List<PositionData> GetAllCrossNeighbourPosition(PositionData position)
		{
			List<PositionData> posList = new List<PositionData>();

			Checkerboard checkerboard = MainController.GetInstance().battleMenu.checkerboard.GetComponent<Checkerboard>();

			PositionData upPosition = new PositionData(position.x, position.y + 1);
			PositionData downPosition = new PositionData(position.x, position.y - 1);
			PositionData leftPosition = new PositionData(position.x - 1, position.y);
			PositionData rightPosition = new PositionData(position.x + 1, position.y);

			if (checkerboard.IsValidGrid(upPosition.x, upPosition.y))
			{
				posList.Add(upPosition);
			}

			if (checkerboard.IsValidGrid(downPosition.x, downPosition.y))
			{
				posList.Add(downPosition);
			}

			if (checkerboard.IsValidGrid(leftPosition.x, leftPosition.y))
			{
				posList.Add(leftPosition);
			}

			if (checkerboard.IsValidGrid(rightPosition.x, rightPosition.y))
			{
				posList.Add(rightPosition);
			}

			return posList;
		}

		/// <summary>
		/// 找到 x +-1, y +-1 範圍的座標
		/// </summary>
		private List<PositionData> GetAllNeighbourPosition(PositionData position)
		{
			List<PositionData> posList = new List<PositionData>();

			Checkerboard checkerboard = MainController.GetInstance().battleMenu.checkerboard.GetComponent<Checkerboard>();

			PositionData upRightPosition = new PositionData(position.x + 1, position.y + 1);
			PositionData upLeftPosition = new PositionData(position.x - 1, position.y + 1);
			PositionData downRightPosition = new PositionData(position.x + 1, position.y - 1);
			PositionData downLeftPosition = new PositionData(position.x - 1, position.y - 1);
			PositionData upPosition = new PositionData(position.x, position.y + 1);
			PositionData downPosition = new PositionData(position.x, position.y - 1);
			PositionData leftPosition = new PositionData(position.x - 1, position.y);
			PositionData rightPosition = new PositionData(position.x + 1, position.y);

			if (checkerboard.IsValidGrid(upRightPosition.x, upRightPosition.y))
			{
				posList.Add(upRightPosition);
			}

			if (checkerboard.IsValidGrid(upLeftPosition.x, upLeftPosition.y))
			{
				posList.Add(upLeftPosition);
			}

			if (checkerboard.IsValidGrid(downRightPosition.x, downRightPosition.y))
			{
				posList.Add(downRightPosition);
			}

			if (checkerboard.IsValidGrid(downLeftPosition.x, downLeftPosition.y))
			{
				posList.Add(downLeftPosition);
			}

			if (checkerboard.IsValidGrid(upPosition.x, upPosition.y))
			{
				posList.Add(upPosition);
			}

			if (checkerboard.IsValidGrid(downPosition.x, downPosition.y))
			{
				posList.Add(downPosition);
			}

			if (checkerboard.IsValidGrid(leftPosition.x, leftPosition.y))
			{
				posList.Add(leftPosition);
			}

			if (checkerboard.IsValidGrid(rightPosition.x, rightPosition.y))
			{
				posList.Add(rightPosition);
			}

			return posList;
		}


		/// <summary>
		/// 找到 x +-1, y +-1 斜角, 且該座標為同陣營的精靈
		/// </summary>
		private List<PositionData> GetAllNeighbourAlliancePosition(Team team, PositionData position)
		{
			List<PositionData> posList = new List<PositionData>();

			Checkerboard checkerboard = MainController.GetInstance().battleMenu.checkerboard.GetComponent<Checkerboard>();
			ElfGroup elfGroup = MainController.GetInstance().battleMenu.elfGroup.GetComponent<ElfGroup>();

			PositionData upRightPosition = new PositionData(position.x + 1, position.y + 1);
			PositionData upLeftPosition = new PositionData(position.x - 1, position.y + 1);
			PositionData downRightPosition = new PositionData(position.x + 1, position.y - 1);
			PositionData downLeftPosition = new PositionData(position.x - 1, position.y - 1);

			if (checkerboard.IsValidGrid(upRightPosition.x, upRightPosition.y) && elfGroup.GetAllianceElfByPosition(team, upRightPosition.x, upRightPosition.y) != null)
			{
				posList.Add(upRightPosition);
			}


			if (checkerboard.IsValidGrid(upLeftPosition.x, upLeftPosition.y) && elfGroup.GetAllianceElfByPosition(team, upLeftPosition.x, upLeftPosition.y) != null)
			{
				posList.Add(upLeftPosition);
			}

			if (checkerboard.IsValidGrid(downRightPosition.x, downRightPosition.y) && elfGroup.GetAllianceElfByPosition(team, downRightPosition.x, downRightPosition.y) != null)
			{
				posList.Add(downRightPosition);
			}

			if (checkerboard.IsValidGrid(downLeftPosition.x, downLeftPosition.y) && elfGroup.GetAllianceElfByPosition(team, downLeftPosition.x, downLeftPosition.y) != null)
			{
				posList.Add(downLeftPosition);
			}


			return posList;
		}

		/// <summary>
		/// 找到指定陣營國王的座標(會有一個或0個座標)
		/// </summary>
		private List<PositionData> GetKingAlliancePosition(Team team, PositionData position)
		{
			ElfGroup elfGroup = MainController.GetInstance().battleMenu.elfGroup.GetComponent<ElfGroup>();

			// (-1, -1) means "no king found". It also stays in place for any team other than Blue
			// or Red.
			PositionData kingPosition = new PositionData(-1, -1);

			switch (team)
			{
				case Team.Blue:
					{
						kingPosition = elfGroup.GetBlueKingPosition();
						break;
					}
				case Team.Red:
					{
						kingPosition = elfGroup.GetRedKingPosition();
						break;
					}
			}

			List<PositionData> posList = new List<PositionData>();
			// If either coordinate is -1, the list stays empty, so the result holds one or zero
			// positions.
			if (kingPosition.x != -1 && kingPosition.y != -1)
			{
				posList.Add(kingPosition);
			}
			
			return posList;
		}

		/// <summary>
		/// 找到指定陣營，但 除了使用者精靈自己 及 國王 以外的座標
		/// </summary>
		private List<PositionData> GetAllAllianceExceptKingPosition(Team team, PositionData position)
		{
			ElfGroup elfGroup = MainController.GetInstance().battleMenu.elfGroup.GetComponent<ElfGroup>();

			List<PositionData> allPositionList = new List<PositionData>();

			PositionData kingPosition = new PositionData(-1, -1);

			switch (team)
			{
				case Team.Blue:
					{
						allPositionList = elfGroup.GetAllBlueTeamElfPosition();
						kingPosition = elfGroup.GetBlueKingPosition();
						break;
					}
				case Team.Red:
					{
						allPositionList = elfGroup.GetAllRedTeamElfPosition();
						kingPosition = elfGroup.GetRedKingPosition();
						break;
					}
			}

			List<PositionData> posList = new List<PositionData>();
			int size = allPositionList.Count;
			for(int i = 0; i < size; i++)
			{
				if(allPositionList[i].x == position.x && allPositionList[i].y == position.y)
				{
					continue;
				}

				if (allPositionList[i].x == kingPosition.x && allPositionList[i].y == kingPosition.y)
				{
					continue;
				}

				posList.Add(allPositionList[i]);
			}

			return posList;
		}
	}
}
