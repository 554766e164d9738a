/*
 * Holds the game's fixed settings as constants and static arrays: elf type ids grouped into price
 * tiers, scene indices, PvP domain numbers, server and connectivity-check hosts, battle board
 * dimensions and lobby names. Private constants reach callers only through the getter methods, so
 * a getter's return value is the one place to change what callers receive.
 */
using UnityEngine;

namespace Base
{
	public static class Config
	{
		/// <summary>
		/// Elf type ids grouped by tier; ids run from MinElfTypeId to MaxElfTypeId, and id 0 is
		/// KingElfId, which appears in none of these arrays.
		/// </summary>
		public static int[] ThreePigElfId = {57,81,82};
		public static int[] BasicElfId = {1, 5, 8, 12, 17, 18, 20, 25, 30, 61, 63, 78};
		public static int[] LowPriceElfId = {9, 11, 27, 37, 38, 43, 45, 49, 52, 53, 54, 55};
		public static int[] MidPriceElfId = {3, 10, 14, 15, 19, 39, 42, 46, 47, 48, 58, 60, 66, 73, 74};
		public static int[] HighPriceElfId = {2, 4, 6, 7, 13, 16, 21, 22, 23, 24, 26, 28, 29, 31, 32, 33, 34, 35, 36, 40, 41, 44, 50, 51, 56, 59, 62, 64, 65, 67, 68, 69, 70, 71, 72, 75, 76, 77, 79, 80};

		public const EnvCode Env = EnvCode.Production;
		public const string Version = "1.0.1.0";

		public const int LoadingSceneIndex = 0;
		public const int PrepareSceneIndex = 1;
		public const int LoginSceneIndex = 2;
		public const int StartSceneIndex = 3;
		public const int BattleSceneIndex = 4;

		private const int CasualModeDomain = 1;
		private const int ScoreModeDomain = 2;
		private const int FriendModeDomain = 3;
		/// <summary>
		/// Each test domain is its mode's domain plus 100, e.g. 2 and 102 for score mode; the
		/// getters below return only the non-test values.
		/// </summary>
		private const int CasualModeTestDomain = 101;
		private const int ScoreModeTestDomain = 102;
		private const int FriendModeTestDomain = 103;
		public const int aiChallengeChapterCode = 1000000;
		public const int aiChallengeStageCode = 1000000;
		public const int MaxFriendNumber = 50;

		public static int GetPvPCasualModeDomain()
		{
			return CasualModeDomain;
		}

		public static int GetPvPScoreModeDomain()
		{
			return ScoreModeDomain;
		}

		public static int GetPvPFriendModeDomain()
		{
			return FriendModeDomain;
		}

		private const string ProductionApiHost = "https://api.elrizo.example";
		private const string TestApiHost = "https://game-test-api-001.example";
		private const string LocalApiHost = "http://localhost:8080";
		
		/// <summary>
		/// Returns the production host directly; Env is not consulted when choosing it.
		/// </summary>
		public static string GetApiHost()
		{
			return ProductionApiHost;
		}

		/// <summary>
		/// The result joins the prefix and Version, e.g. "elrizo.magicball.1.0.1.0".
		/// </summary>
		public static string GetPvPGameVersionCode()
		{
			string prefix = "elrizo.magicball.";
			return prefix + Version;
		}

		private const string CheckNetHost01 = "https://www.google.com";
		private const string CheckNetHost02 = "https://www.apple.com/";
		private const string CheckNetHost03 = "https://zh.wikipedia.org/";
		private const string CheckNetHost04 = "https://www.ubuntu.com";
		private const string CheckNetBackupHost = "https://www.microsoft.com";
		
		public static string GetCheckNetHost01()
		{
			return CheckNetHost01;
		}
		
		public static string GetCheckNetHost02()
		{
			return CheckNetHost02;
		}
		
		public static string GetCheckNetHost03()
		{
			return CheckNetHost03;
		}
		
		public static string GetCheckNetHost04()
		{
			return CheckNetHost04;
		}
		
		public static string GetCheckNetBackupHost()
		{
			return CheckNetBackupHost;
		}
		
		public const int KingElfId = 0;
		public const int MinElfTypeId = 0;
		public const int MaxElfTypeId = 82;

		/// <summary>
		/// The board is 5 columns by 7 rows, so column indices run 0 to 4 and row indices 0 to 6,
		/// and the middle column is (5 - 1) / 2 = 2. The battle controller mirrors a cell to the
		/// other side as (Column - x - 1, Row - y - 1).
		/// </summary>
		public const int BattleBoardColumn = 5; 
		public const int BattleBoardRow = 7;
		public const int MaxBattleBoardColumnIndex = 4;
		public const int MaxBattleBoardRowIndex = 6;
		public const int MiddleBattleBoardColumnIndex = 2;
		public const int MinBattleElfConsume = 3;
		public const int MaxBattleElfConsume = 10;
		/// <summary>
		/// Three non-king elves plus the king make four slots, and BattleKingIndex 3 is the last of
		/// slots 0 to 3.
		/// </summary>
		public const int BattleElfNumber = 3;
		public const int BattleElfNumberIncludeKing = 4;
		public const int BattleKingIndex = 3;
		public const int ReloginTimeWhenUnforcus = 3600;
		public const int ReloginTimeWhenUnforcusForBattle = 3600;
		
		public const bool ElfPunchEnable = false;
		public const bool ElComboJumpEnable = false;
		
		
		public const string passPhase = "PASS_PHRASE_PLACEHOLDER";
		
		public const string ScoreLobbyName = "MagicBallScoreLobby";
		public const string CasualLobbyName = "MagicBallCasualLobby";
		public const string FriendLobbyName = "MagicBallFriendLobby";
	}
}
