/*
 * Two serializable enums, skill trigger events and the attribute affected. Each has None as value
 * 0 and the default.
 */
using System;
using UnityEngine;

namespace Common.Elf_Chess
{
    [Serializable]
    public enum SkillTrigger
    {
        None,
        AfterSelfAttack,
        AfterSelfDead,
        AfterSelfTouchdown,
        AfterSelfReturn,
        AfterSelfKillEnemy,
        SelfLifeChange,
    }

    [Serializable]
    public enum Attribute
    {
        None,
        Life,
        Attack,
    }
}
