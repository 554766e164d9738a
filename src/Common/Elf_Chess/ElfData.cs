/*
 * Serializable elf definitions: stats, cost, descriptive text and skill trigger, along with a
 * container array. Both types return copies through Clone. These are separate from the
 * Common.Datacache types of the same names.
 */
using System;
namespace Common.Elf_Chess
{
    [Serializable]
    public class AllElfData : ICloneable
    {
        public ElfData[] allElfData;

        public object Clone()
        {
            // Each element is cloned through ElfData.Clone, so the new array does not share elf
            // objects. allElfData must be non-null, because Array.ConvertAll throws
            // ArgumentNullException on a null array.
            return new AllElfData()
            {
                allElfData = Array.ConvertAll(this.allElfData, elf => (ElfData)elf.Clone())
            };
        }
    }

    [Serializable]
    public class ElfData : ICloneable
    {
        public int typeId;          //精靈類型編號
        public string typeName;     //精靈類型名稱
        public string imagePath;    //精靈類型圖片路徑
        public int life;            //精靈血量
        public int attack;          //精靈攻擊力
        public int consume;         //精靈上場金額
        public string intro;        //精靈簡介
        public string skillInfo;    //精靈技能描述
        public string skillFunc;    //精靈技能功能
        public SkillTrigger skillTrigger;   //精靈技能發動條件

        /// <summary>
        /// Field-by-field copy. skillTrigger is copied by assignment, so it is shared if
        /// SkillTrigger is a reference type.
        /// </summary>
        public object Clone()
        {
            return new ElfData()
            {
                typeId = this.typeId,
                typeName = this.typeName,
                imagePath = this.imagePath,
                life = this.life,
                attack = this.attack,
                consume = this.consume,
                intro = this.intro,
                skillInfo = this.skillInfo,
                skillFunc = this.skillFunc,
                skillTrigger = this.skillTrigger
            };
        }
    }
}
