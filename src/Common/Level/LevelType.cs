/*
 * Fifteen ranks in five tiers of three levels, starting at 1, so the default value 0 matches no
 * member.
 */
using UnityEngine;

namespace Common.Level
{
    public enum LevelType
    {
        BronzeLv1 = 1,
        BronzeLv2,
        BronzeLv3,
        SilverLv1,
        SilverLv2,
        SilverLv3,
        GoldLv1,
        GoldLv2,
        GoldLv3,
        EpicLv1,
        EpicLv2,
        EpicLv3,
        LegendLv1,
        LegendLv2,
        LegendLv3,
    }
}
