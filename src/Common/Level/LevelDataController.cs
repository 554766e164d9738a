/*
 * A lazily created singleton, not a component, that maps a LevelType to a display name, a victory
 * reward, a daily reward count and a tier color. Each lookup is a switch over the same fifteen
 * levels, five tiers of three. Any value not listed falls back to BronzeLv1's result.
 */
namespace Common.Level {
	using UnityEngine;

	public class LevelDataController {

		/// <summary>
		/// Created on the first call to GetInstance and shared afterwards.
		/// </summary>
		private static LevelDataController instance;

		public static LevelDataController GetInstance() {
			if (instance == null) {
				instance = new LevelDataController();
			}
			return instance;
		}

		//取得pvp勝利獎勵
		public int GetPvPRewardByLevel(LevelType level) {
			// PvP rewards are the same as GetLevelReward.
			return GetLevelReward(level);
		}

		/// <summary>
		/// 最高等級的int值
		/// </summary>
		/// <returns></returns>
		public int GetMaxLevelIntValue() {
			// 15 matches the fifteen levels handled in the switches below.
			return 15;
		}

		public int GetMinLevelIntValue() {
			return 1;
		}

		// 取得等級名稱
		public string GetLevelName(LevelType level) {
			switch (level) {
			case LevelType.BronzeLv1:
				return "銅牌貢丸一級";
			case LevelType.BronzeLv2:
				return "銅牌貢丸二級";
			case LevelType.BronzeLv3:
				return "銅牌貢丸三級";
			case LevelType.SilverLv1:
				return "銀牌貢丸一級";
			case LevelType.SilverLv2:
				return "銀牌貢丸二級";
			case LevelType.SilverLv3:
				return "銀牌貢丸三級";
			case LevelType.GoldLv1:
				return "金牌貢丸一級";
			case LevelType.GoldLv2:
				return "金牌貢丸二級";
			case LevelType.GoldLv3:
				return "金牌貢丸三級";
			case LevelType.EpicLv1:
				return "史詩貢丸一級";
			case LevelType.EpicLv2:
				return "史詩貢丸二級";
			case LevelType.EpicLv3:
				return "史詩貢丸三級";
			case LevelType.LegendLv1:
				return "傳說貢丸一級";
			case LevelType.LegendLv2:
				return "傳說貢丸二級";
			case LevelType.LegendLv3:
				return "傳說貢丸三級";
			default:
				// Unknown levels show the BronzeLv1 name.
				return "銅牌貢丸一級";
			}
		}

		// 取得勝利獲得的獎勵丸鑽數
		public int GetLevelReward(LevelType level) {
			// The reward is 22 plus 2 per step in this order; for example, GoldLv2 is the eighth
			// level, so 22 + 2 × 7 = 36.
			switch (level) {
			case LevelType.BronzeLv1:
				return 22;
			case LevelType.BronzeLv2:
				return 24;
			case LevelType.BronzeLv3:
				return 26;
			case LevelType.SilverLv1:
				return 28;
			case LevelType.SilverLv2:
				return 30;
			case LevelType.SilverLv3:
				return 32;
			case LevelType.GoldLv1:
				return 34;
			case LevelType.GoldLv2:
				return 36;
			case LevelType.GoldLv3:
				return 38;
			case LevelType.EpicLv1:
				return 40;
			case LevelType.EpicLv2:
				return 42;
			case LevelType.EpicLv3:
				return 44;
			case LevelType.LegendLv1:
				return 46;
			case LevelType.LegendLv2:
				return 48;
			case LevelType.LegendLv3:
				return 50;
			default:
				return 22;
			}
		}

		// 取得每日勝利獎勵次數
		public int GetLevelRewardTimes(LevelType level) {
			// Every level, including the default, returns 8.
			switch (level) {
			case LevelType.BronzeLv1:
				return 8;
			case LevelType.BronzeLv2:
				return 8;
			case LevelType.BronzeLv3:
				return 8;
			case LevelType.SilverLv1:
				return 8;
			case LevelType.SilverLv2:
				return 8;
			case LevelType.SilverLv3:
				return 8;
			case LevelType.GoldLv1:
				return 8;
			case LevelType.GoldLv2:
				return 8;
			case LevelType.GoldLv3:
				return 8;
			case LevelType.EpicLv1:
				return 8;
			case LevelType.EpicLv2:
				return 8;
			case LevelType.EpicLv3:
				return 8;
			case LevelType.LegendLv1:
				return 8;
			case LevelType.LegendLv2:
				return 8;
			case LevelType.LegendLv3:
				return 8;
			default:
				return 8;
			}
		}

		// 取得等級顏色
		public Color GetLevelColor(LevelType level) {
			// Levels share one color per tier, with each channel written as a value from 0 to 255
			// divided by 255.
			switch (level) {
			case LevelType.BronzeLv1:
			case LevelType.BronzeLv2:
			case LevelType.BronzeLv3:
				return new Color(120f / 255f, 120f / 255f, 120f / 255f);
			case LevelType.SilverLv1:
			case LevelType.SilverLv2:
			case LevelType.SilverLv3:
				return new Color(68f / 255f, 135f / 255f, 1f);
			case LevelType.GoldLv1:
			case LevelType.GoldLv2:
			case LevelType.GoldLv3:
				return new Color(1f, 188f / 255f, 50f / 255f);
			case LevelType.EpicLv1:
			case LevelType.EpicLv2:
			case LevelType.EpicLv3:
				// 88f / 255 is float division because 88f is a float, so green comes out at about
				// 0.345.
				return new Color(1f, 88f / 255, 1);
			case LevelType.LegendLv1:
			case LevelType.LegendLv2:
			case LevelType.LegendLv3:
				return new Color(1, 0, 0);
			default:
				return new Color(120f / 255f, 120f / 255f, 120f / 255f);
			}
		}
	}
}
