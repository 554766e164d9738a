/*
 * Runs the battle skills of elves as timed coroutines that play effects and sounds, then change
 * life, attack and buffs. A caller passes a skill name to Excute, which finds the public method of
 * that name by reflection and calls it with the GameObject array. Each skill entry method sets the
 * shared lunachFinished flag to false and starts its coroutine on MainController, because ElfSkill
 * is a plain class and cannot host coroutines itself. The coroutine clears the flag on each exit
 * path, so other code can poll IsSkillLunachFinished to wait for the animation and the stat
 * changes to end. Skills reach the board state through the singletons MainController,
 * EffectController, AudioController, PositionTool and FlowTextFrontController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;
using UnityEngine.UI;

using Base;
using Common.Datacache;
using Common.Elf_Chess;
using Common.Effect;
using Common.FlowText;
using Common.Movement;
using Common.Tool;

using PrepareScene;

using Attribute = Common.Elf_Chess.Attribute;

namespace ChessBattleScene.BattleMenu
{
    //负责处理每个精灵的技能动作
    public class ElfSkill
    {
        /// <summary>
        /// Shared busy flag for the one skill running at a time. It is true when idle, false from
        /// an entry method's SetSkillStart until its coroutine calls SetSkillFinished. A second
        /// skill started before the first ends resets it too, so the flag only tracks the most
        /// recent start and finish calls.
        /// </summary>
        private bool lunachFinished = true;
        /// <summary>
        /// Text colour used for attack gains, combined "+x/+y" gains and the AxeWeak "-1" text.
        /// </summary>
        private Color orange001 = new Color(1.0f, 0.3921569f, 0.1960784f, 1.0f);
        /// <summary>
        /// Text colour used for most life gains and heal amounts.
        /// </summary>
        private Color green001 = new Color(0.3137255f, 1.0f, 0.3137255f, 1.0f);

        public ElfSkill() { }

        //传入技能名字和参数，运行对应的协程
        public void Excute(string funcName, GameObject[] parameters, float delay)
        {
            // GetMethod(string) finds only public methods. Every skill must therefore stay public
            // and keep a unique name: an unknown name gives null and a NullReferenceException on
            // Invoke, and an overloaded name throws AmbiguousMatchException.
            Type type = this.GetType();
            MethodInfo methdInfo = type.GetMethod(funcName);

            // A null or empty array invokes with no arguments, which only fits public
            // parameterless methods such as SetSkillStart. Any skill method, which takes one
            // GameObject[] parameter, would throw TargetParameterCountException on that path.
            if (parameters == null || parameters.Length == 0)
                methdInfo.Invoke(this, null);
            else
                methdInfo.Invoke(this, new object[] { parameters });
        }

        /// <summary>
        /// True when no skill coroutine is in progress. Skill callers poll this to know when the
        /// effects and stat changes have finished.
        /// </summary>
        public bool IsSkillLunachFinished()
        {
            return lunachFinished;
        }

        /// <summary>
        /// Called by each entry method before StartCoroutine, never inside the coroutine.
        /// </summary>
        public void SetSkillStart()
        {
            lunachFinished = false;
        }

        /// <summary>
        /// Called by a skill coroutine at the end and on each early exit, so a skill that cannot
        /// apply still releases waiting callers.
        /// </summary>
        public void SetSkillFinished()
        {
            lunachFinished = true;
        }

        //王者之力
        public void KingPower(GameObject[] parameters)
        {
            // The flag must be cleared before StartCoroutine. Unity runs the coroutine
            // synchronously up to its first yield, so an early exit such as a non-king target
            // calls SetSkillFinished before StartCoroutine returns. Setting the start flag
            // afterwards would leave it false for good.
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            // parameters[0] is the attacking elf and parameters[1] the elf it attacked. A shorter
            // array throws IndexOutOfRangeException here, before any coroutine starts, with the
            // flag already false.
            controller.StartCoroutine(KingPowerEffect(parameters[0], parameters[1]));
        }

        public IEnumerator KingPowerEffect(GameObject attackingElfObj, GameObject attackedElfObj)
        {
            Elf attackedElf = attackedElfObj.GetComponent<Elf>();
            // This only fires against the opposing king; any other target ends the skill at once
            // with no effect or damage.
            if (!attackedElf.IsKing())
            {
                SetSkillFinished();
                yield break;
            }

            AudioController audioController = AudioController.GetInstance();
            Elf kingElf = attackingElfObj.GetComponent<Elf>();
            GameObject enhanceEffect = EffectController.GetInstance().GetEffect("EnhanceEffect");
            // A brief power-up burst sits on the king for 0.35 s and is destroyed before the
            // projectile starts.
            PositionTool.GetInstance().SetPositionA2B(enhanceEffect, kingElf.gameObject);
            yield return MainController.GetInstance().Wait(0.35f);
            GameObject.Destroy(enhanceEffect);
            
            GameObject kingEffect = EffectController.GetInstance().GetEffect("KingSpiritEffect001");
            // The king is hidden while its spirit effect flies to the target and back. Alpha is
            // restored only after the return trip, so the king appears to travel with the effect.
            kingElf.SetAlpha(0);
            audioController.PlaySound(audioController.energyBall);
            PositionTool.GetInstance().SetPositionA2B(kingEffect, kingElf.gameObject);
            PositionData attackedPos = attackedElf.GetPosition();
            PositionData attackingPos = kingElf.GetPosition();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            // The flight uses the board grid objects under each elf rather than the elves
            // themselves, so the path runs cell to cell even while the king is invisible.
            GameObject attackedGridObj = checkerboard.GetGridObject(attackedPos.x, attackedPos.y);
            GameObject attackingGridObj = checkerboard.GetGridObject(attackingPos.x, attackingPos.y);
            kingEffect.GetComponent<SplineWalker>().MoveLinear(attackingGridObj, attackedGridObj, false, 0.33f, SplineWalkerMode.Once);
            // The wait matches the 0.33 s MoveLinear duration, so the hit lands when the effect
            // reaches the target cell.
            yield return MainController.GetInstance().Wait(0.33f);

            //攻击特效
            GameObject attackTargetEffect = EffectController.GetInstance().GetEffect("AttackTargetEffect001");
            PositionTool.GetInstance().SetPositionA2B(attackTargetEffect, attackedElf.gameObject);
            audioController.PlaySound(audioController.elfAttack);
            // A 999 damage hit works as a kill on any ordinary life value. This coroutine runs no
            // death sequence itself.
            attackedElf.GainDamage(999);

            //特效返回
            kingEffect.GetComponent<SplineWalker>().MoveLinear(attackedGridObj, attackingGridObj, false, 0.33f, SplineWalkerMode.Once);
            yield return MainController.GetInstance().Wait(0.33f);

            
            // Alpha returns to 1 only once the effect is back, then a 0.2 s pause lets the hit
            // effect play before both effects are destroyed.
            kingElf.SetAlpha(1);
            yield return MainController.GetInstance().Wait(0.2f);
            GameObject.Destroy(attackTargetEffect);
            GameObject.Destroy(kingEffect);
            SetSkillFinished();
        }

        //我喷射
        public void SauceBurst(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            // The caster is the only parameter used.
            controller.StartCoroutine(SauceBurstEffect(parameters[0]));
        }

        private IEnumerator SauceBurstEffect(GameObject elfObj)
        {
            Debug.Log("SauceBurst");
            EffectController effectController = EffectController.GetInstance();
            Elf elf = elfObj.GetComponent<Elf>();
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            // Targets are the enemies that GetAllCrossNeighbourEnemy returns for the caster,
            // collected before any damage is done.
            List<Elf> allEnemy = elfSkillRange.GetAllCrossNeighbourEnemy(elf);

            GameObject explosionEffect = EffectController.GetInstance().GetEffect("ExplosionEffect001");
            PositionTool.GetInstance().SetPositionA2B(explosionEffect, elfObj);
            // The caster is hidden behind the explosion and is not shown again inside this
            // coroutine.
            elf.SetAlpha(0);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().explosionFireball);

            // Every target takes its 1 damage and life refresh first. Only after that do deaths
            // get handled, so all hits show together and the life checks below see the final
            // values.
            for (int i = 0; i < allEnemy.Count; i++)
            {
                allEnemy[i].GainDamage(1);
                allEnemy[i].RefreshLife();
            }

            // The pause runs only when someone was hit, so an explosion with no targets goes
            // straight to the 0.8 s tail.
            if (allEnemy.Count > 0)
                yield return MainController.GetInstance().Wait(0.25f);

            // Deaths are handled one at a time: each yield waits for that elf's death sequence
            // before checking the next, so chained death skills don't overlap.
            for (int i = 0; i < allEnemy.Count; i++)
            {
                if (allEnemy[i].GetCurrentLife() <= 0)
                    yield return elfAction.DeadActionWithNewSkillProcess(allEnemy[i]);
            }

            // The effect is destroyed only after this tail, then the skill is marked finished.
            yield return MainController.GetInstance().Wait(0.8f);
            GameObject.Destroy(explosionEffect);
            SetSkillFinished();
        }

        //上帝指引
        public void GodGuide(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(GodGuideEffect(parameters[0]));
        }

        private IEnumerator GodGuideEffect(GameObject elfObj)
        {
            Debug.Log("GodGuide");
            
            Elf selfElf = elfObj.GetComponent<Elf>();
            string buffName = "GodGuide";

            // The stored buff name is "Life" + "GodGuide" = "LifeGodGuide". Finding it means this
            // elf already received the boost, so the skill does nothing a second time.
            if (selfElf.CheckBuffExist("Life" + buffName))
            {
                SetSkillFinished();
                yield break;
            }
            
            // The large RecoverLife call runs before the +1 life and +1 attack buffs are added.
            // The floating text below shows only "+1", not the amount recovered.
            selfElf.RecoverLife(1000);
            // The "Life…" buff doubles as the once-only marker checked above. Both buffs pass -1
            // and value 1.
            selfElf.AddBuff("Life" + buffName, Attribute.Life, -1, 1);
            selfElf.AddBuff("Attack" + buffName, Attribute.Attack, -1, 1);

            GameObject saintLightHealEffect = EffectController.GetInstance().GetEffect("SaintLightHealEffect");
            PositionTool.GetInstance().SetPositionA2B(saintLightHealEffect, elfObj);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().saintLightHeal);

            // The 0.15 s delay lets the heal effect start before the "+1" text rises. The text
            // runs as its own coroutine, so this one does not wait for it.
            yield return MainController.GetInstance().Wait(0.15f);
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", green001, elfObj));
            yield return MainController.GetInstance().Wait(0.8f);
            GameObject.Destroy(saintLightHealEffect);
            SetSkillFinished();
        }

        //自我回复
        public void SelfRecoverLife(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(SelfRecoverLifeEffect(parameters[0]));
        }

        public IEnumerator SelfRecoverLifeEffect(GameObject elfObj)
        {
            Debug.Log("SelfRecoverLife");
            Elf elf = elfObj.GetComponent<Elf>();
            // Heals the caster by 1 at once, before any effect plays. There is no condition, so it
            // runs even at full life.
            elf.RecoverLife(1);

            GameObject smallHealEffect = EffectController.GetInstance().GetEffect("SmallHealEffect");
            PositionTool.GetInstance().SetPositionA2B(smallHealEffect, elfObj);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().smallHeal);

            // Text appears 0.1 s in and the effect stays 0.6 s more before being destroyed.
            yield return MainController.GetInstance().Wait(0.1f);
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", green001, elfObj));
            yield return MainController.GetInstance().Wait(0.6f);
            GameObject.Destroy(smallHealEffect);
            SetSkillFinished();
        }

        //随机回复
        public void RandomSmallHeal(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(RandomSmallHealEffect(parameters[0]));
        }

        public IEnumerator RandomSmallHealEffect(GameObject elfObj)
        {
            Debug.Log("RandomSmallHeal");
            Elf elf = elfObj.GetComponent<Elf>();

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            // GetRandomHurtAlliance picks an ally of the caster for the heal. A null result means
            // no candidate, and the skill ends with no animation.
            Elf randomHurtElf = elfSkillRange.GetRandomHurtAlliance(elf);

            if (randomHurtElf == null)
            {
                SetSkillFinished();
                yield break;
            }

            // The caster's touch animation plays 0.5 s before the orb leaves.
            elf.PlayTouchAnimation();

            yield return MainController.GetInstance().Wait(0.5f);

            GameObject healOrbEffect = EffectController.GetInstance().GetEffect("HealOrbEffect");
            PositionTool.GetInstance().SetPositionA2B(healOrbEffect, elfObj);

            // The orb travels from the caster to the chosen ally over 0.5 s, and the following
            // wait has the same length. The heal is applied only after the orb is destroyed on
            // arrival.
            healOrbEffect.GetComponent<SplineWalker>().MoveLinear(elfObj, randomHurtElf.gameObject, false, 0.5f, SplineWalkerMode.Once);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().smallHeal);
            yield return MainController.GetInstance().Wait(0.5f);

            GameObject.Destroy(healOrbEffect);
            // The target heals by 1 here, before its heal effect and text appear.
            randomHurtElf.RecoverLife(1);

            GameObject smallHealEffect = EffectController.GetInstance().GetEffect("SmallHealEffect001");
            PositionTool.GetInstance().SetPositionA2B(smallHealEffect, randomHurtElf.gameObject);

            yield return MainController.GetInstance().Wait(0.1f);
            // The text is anchored to the healed ally, not the caster.
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", green001, randomHurtElf.gameObject));
            yield return MainController.GetInstance().Wait(0.6f);
            GameObject.Destroy(smallHealEffect);
            SetSkillFinished();
        }

        //杀戮攻击
        public void KillGrowAttack(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(KillGrowAttackEffect(parameters[0]));
        }

        public IEnumerator KillGrowAttackEffect(GameObject elfObj)
        {
            Debug.Log("KillGrowAttack");
            Elf elf = elfObj.GetComponent<Elf>();

            // Time.time is floored to whole seconds to build a buff name that differs between
            // casts, so repeated casts add separate buffs instead of reusing one name. Time.time
            // 12.7 gives "KillGrowAttack12". Two casts inside the same whole second produce the
            // same name.
            int t = Mathf.FloorToInt(Time.time);

            string name = "KillGrowAttack" + t.ToString();
            // Adds 2 attack to the caster with the -1 argument. No RefreshAttack call follows
            // here.
            elf.AddBuff(name, Attribute.Attack, -1, 2);

            GameObject darkPowerUpEffect = EffectController.GetInstance().GetEffect("DarkPowerUpEffect");
            PositionTool.GetInstance().SetPositionA2B(darkPowerUpEffect, elfObj);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().smallFocusPower);

            yield return MainController.GetInstance().Wait(0.1f);
            // Orange "+2" matches the attack value added above.
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+2", orange001, elfObj));

            elf.PlayTouchAnimation();

            yield return MainController.GetInstance().Wait(0.8f);
            SetSkillFinished();
        }

        //随机热狗回复
        public void RandomHotDogHeal(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(RandomHotDogHealEffect(parameters[0]));
        }

        public IEnumerator RandomHotDogHealEffect(GameObject elfObj)
        {
            Debug.Log("RandomHotDogHeal");
            Elf elf = elfObj.GetComponent<Elf>();

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            // Same target choice and early exit as RandomSmallHeal. The only differences are the
            // hot dog effect and a heal of 2 instead of 1.
            Elf randomHurtElf = elfSkillRange.GetRandomHurtAlliance(elf);

            if (randomHurtElf == null)
            {
                SetSkillFinished();
                yield break;
            }

            elf.PlayTouchAnimation();

            yield return MainController.GetInstance().Wait(0.5f);

            GameObject hotDogEffect = EffectController.GetInstance().GetEffect("HotDogEffect");
            PositionTool.GetInstance().SetPositionA2B(hotDogEffect, elfObj);

            hotDogEffect.GetComponent<SplineWalker>().MoveLinear(elfObj, randomHurtElf.gameObject, false, 0.5f, SplineWalkerMode.Once);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().smallHeal);
            yield return MainController.GetInstance().Wait(0.5f);

            GameObject.Destroy(hotDogEffect);
            // Heal of 2, matching the "+2" text shown 0.1 s later.
            randomHurtElf.RecoverLife(2);

            GameObject smallHealEffect = EffectController.GetInstance().GetEffect("SmallHealEffect001");
            PositionTool.GetInstance().SetPositionA2B(smallHealEffect, randomHurtElf.gameObject);

            yield return MainController.GetInstance().Wait(0.1f);
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+2", green001, randomHurtElf.gameObject));
            yield return MainController.GetInstance().Wait(0.6f);
            GameObject.Destroy(smallHealEffect);
            SetSkillFinished();
        }

        //AI成长
        public void AIGrow(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(AIGrowEffect(parameters[0]));
        }

        public IEnumerator AIGrowEffect(GameObject elfObj)
        {
            Debug.Log("AIGrowEffect");
            Elf elf = elfObj.GetComponent<Elf>();

            // Same per-second buff naming as KillGrowAttack, giving names such as
            // "AIGrowEffect12".
            int t = Mathf.FloorToInt(Time.time);

            string name = "AIGrowEffect" + t.ToString();
            // +1 attack to the caster. Unlike most skills, the text starts at the same moment as
            // the effect, with no delay.
            elf.AddBuff(name, Attribute.Attack, -1, 1);

            GameObject aIPoweUpEffect = EffectController.GetInstance().GetEffect("AIPoweUpEffect");

            PositionTool.GetInstance().SetPositionA2B(aIPoweUpEffect, elfObj);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().smallFocusPower);

            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", orange001, elfObj));

            // A single 0.7 s wait covers both the effect and the text before cleanup.
            yield return MainController.GetInstance().Wait(0.7f);
            GameObject.Destroy(aIPoweUpEffect);
            SetSkillFinished();
        }

        //训练buff
        public void RandomTrainingBuff(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(RandomTrainingBuffEffect(parameters[0]));
        }

        public IEnumerator RandomTrainingBuffEffect(GameObject elfObj)
        {
            Debug.Log("RandomTrainingBuff");

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            Elf elf = elfObj.GetComponent<Elf>();

            // GetRandomAlliance picks any ally of the caster, hurt or not. A null result ends the
            // skill with nothing shown.
            Elf randomAlliance = elfSkillRange.GetRandomAlliance(elf);

            if (randomAlliance == null)
            {
                SetSkillFinished();
                yield break;
            }

            elf.PlayTouchAnimation();

            GameObject angryOrb = EffectController.GetInstance().GetEffect("AngryOrbEffect");
            PositionTool.GetInstance().SetPositionA2B(angryOrb, elf.gameObject);
            // The orb flies from the caster to the ally over 0.5 s and is destroyed when the
            // matching wait ends.
            angryOrb.GetComponent<SplineWalker>().MoveLinear(elfObj, randomAlliance.gameObject, false, 0.5f, SplineWalkerMode.Once);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().angryYell);
            yield return MainController.GetInstance().Wait(0.5f);
            GameObject.Destroy(angryOrb);
            GameObject angryPowerUpEffect = EffectController.GetInstance().GetEffect("AngryPowerUpEffect");
            PositionTool.GetInstance().SetPositionA2B(angryPowerUpEffect, randomAlliance.gameObject);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().angryBuff);

            yield return MainController.GetInstance().Wait(0.15f);
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+2", orange001, randomAlliance.gameObject));

            // The buff name is built only after the waits, so its second stamp comes from the
            // moment of the buff rather than the start of the cast.
            int t = Mathf.FloorToInt(Time.time);
            string name = "RandomTrainingBuff" + t.ToString();
            // Adds 2 attack with a third argument of 7, where most skills pass -1. RefreshAttack
            // then updates the shown value.
            randomAlliance.AddBuff(name, Attribute.Attack, 7, 2);
            randomAlliance.RefreshAttack();
            yield return MainController.GetInstance().Wait(0.45f);
            GameObject.Destroy(angryPowerUpEffect);
            SetSkillFinished();
        }

        //周围进攻力buff
        public void AllNeighboursAttackBuff(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(AllNeighboursAttackBuffEffect(parameters[0]));
        }

        public IEnumerator AllNeighboursAttackBuffEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            // The neighbouring allies are collected before the explosion plays, so the list
            // reflects the board at the moment of the cast.
            List<Elf> allAlliance = elfSkillRange.GetAllNeighbourAlliance(elf);

            GameObject bigLaunghExplosionEffect = EffectController.GetInstance().GetEffect("BigLaughExplosionEffect");
            PositionTool.GetInstance().SetPositionA2B(bigLaunghExplosionEffect, elfObj);
            // The caster is hidden for the explosion and is not shown again by this coroutine,
            // whether or not any ally is buffed.
            elf.SetAlpha(0);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().smallExplosion);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().goblinEvilLaugh);

            yield return MainController.GetInstance().Wait(0.7f);

            // With no neighbouring allies, the explosion still plays out in full (0.7 s + 0.3 s)
            // and the skill ends without buffs.
            if (allAlliance.Count == 0)
            {
                yield return MainController.GetInstance().Wait(0.3f);
                GameObject.Destroy(bigLaunghExplosionEffect);
                SetSkillFinished();
                yield break;
            }

            // One time stamp is taken for the whole loop, so every ally gets the same buff name,
            // such as "AllNeighboursAttackBuff12".
            int t = Mathf.FloorToInt(Time.time);

            for (int i = 0; i < allAlliance.Count; i++)
            {
                allAlliance[i].AddBuff("AllNeighboursAttackBuff" + t.ToString(), Attribute.Attack, -1, 1);
                allAlliance[i].RefreshAttack();

                MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", orange001, allAlliance[i].gameObject));

                GameObject downPowerUpEffect = EffectController.GetInstance().GetEffect("RedPowerUpEffect");
                PositionTool.GetInstance().SetPositionA2B(downPowerUpEffect, allAlliance[i].gameObject);
                // Each per-ally effect is removed by a timed destroy run on MainController, so the
                // loop doesn't wait on it.
                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), downPowerUpEffect, 0.5f);
            }

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().smallFocusPower);

            // The explosion is destroyed 0.3 s after the buffs, then a further 0.3 s passes before
            // the skill reports finished.
            yield return MainController.GetInstance().Wait(0.3f);

            GameObject.Destroy(bigLaunghExplosionEffect);
            yield return MainController.GetInstance().Wait(0.3f);

            SetSkillFinished();
        }

        //黑魔法
        public void DarkMagic(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(DarkMagicEffect(parameters[0]));
        }

        public IEnumerator DarkMagicEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

            // The target is the caster's own team king, found by team.
            GameObject kingObj = elfGroup.GetKingElf(elf.GetTeam());

            // If the team has no king on the board, nothing happens.
            if (kingObj == null)
            {
                SetSkillFinished();
                yield break;
            }

            Elf king = kingObj.GetComponent<Elf>();

            GameObject darkBloodEffect = EffectController.GetInstance().GetEffect("DarkBloodEffect");
            PositionTool.GetInstance().SetPositionA2B(darkBloodEffect, kingObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().darkWind);

            // The dark effect plays for a full second on the king before the 2 damage lands.
            yield return MainController.GetInstance().Wait(1f);

            GameObject.Destroy(darkBloodEffect);
            // The caster damages its own king by 2, then refreshes its life display.
            king.GainDamage(2);
            king.RefreshLife();

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().elfAttack);

            yield return MainController.GetInstance().Wait(0.5f);

            // On lethal damage the king's Dead method is called directly, followed by a 0.5 s
            // wait, instead of going through elfAction's death sequence as most skills do.
            if (king.GetCurrentLife() <= 0)
            {
                king.Dead();
                yield return MainController.GetInstance().Wait(0.5f);
            }

            yield return MainController.GetInstance().Wait(0.3f);

            SetSkillFinished();
        }

        //暗杀攻击
        public void DarkKill(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(DarkKillEffect(parameters[0], parameters[1]));
        }

        public IEnumerator DarkKillEffect(GameObject attackingElfObj, GameObject attackedElfObj)
        {
            Elf attackedElf = attackedElfObj.GetComponent<Elf>();

            // Like KingPower, this only runs against a king target. Any other target releases the
            // flag at once.
            if (!attackedElf.IsKing())
            {
                SetSkillFinished();
                yield break;
            }

            Elf attackingElf = attackingElfObj.GetComponent<Elf>();
            PositionData attackedPos = attackedElf.GetPosition();
            PositionData attackingPos = attackingElf.GetPosition();

            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            GameObject attackedGridObj = checkerboard.GetGridObject(attackedPos.x, attackedPos.y);
            GameObject attackingGridObj = checkerboard.GetGridObject(attackingPos.x, attackingPos.y);

            //技能协程加入
            GameObject blackCloudEffect = EffectController.GetInstance().GetEffect("BlackFogEffect");
            PositionTool.GetInstance().SetPositionA2B(blackCloudEffect, attackedElfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().darkWind02);
            // Here the attacking elf itself moves along a line from its grid to the target's grid
            // over 0.33 s, rather than sending an effect.
            attackingElfObj.GetComponent<SplineWalker>().MoveLinear(attackingGridObj, attackedGridObj, false, 0.33f, SplineWalkerMode.Once);
            yield return MainController.GetInstance().Wait(0.2f);

            // Three strikes, each 0.35 s apart. Each blood effect removes itself after 0.4 s, so
            // consecutive effects briefly overlap.
            for (int i = 0; i < 3; i++)
            {
                GameObject bloodEffect = EffectController.GetInstance().GetEffect("BloodEffect001");
                PositionTool.GetInstance().SetPositionA2B(bloodEffect, attackedElfObj);

                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), bloodEffect, 0.4f);
                AudioController.GetInstance().PlaySound(AudioController.GetInstance().swordBody);
                yield return MainController.GetInstance().Wait(0.35f);
            }

            GameObject.Destroy(blackCloudEffect);
            // The attacker starts moving back, and at the same moment the target takes 999 damage
            // without the usual hit effect. The 0.66 s wait covers the 0.33 s return and a pause.
            attackingElfObj.GetComponent<SplineWalker>().MoveLinear(attackedGridObj, attackingGridObj, false, 0.33f, SplineWalkerMode.Once);
            // No death check follows this damage inside the coroutine.
            attackedElf.GainDamageWithoutEffect(999);
            yield return MainController.GetInstance().Wait(0.66f);

            SetSkillFinished();
        }

        //冒险完成
        public void AdventureFinished(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(AdventureFinishedEffect(parameters[0]));
        }

        public IEnumerator AdventureFinishedEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            // The life buff name is the once-only marker. It is added only after the animations,
            // so the check and the add are 0.75 s apart.
            if (elf.CheckBuffExist("LifeAdventureFinished"))
            {
                SetSkillFinished();
                yield break;
            }

            GameObject starBuffEffect = EffectController.GetInstance().GetEffect("StarBuffEffect");
            PositionTool.GetInstance().SetPositionA2B(starBuffEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().adventureFinished);

            yield return MainController.GetInstance().Wait(0.25f);

            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", green001, elfObj));

            yield return MainController.GetInstance().Wait(0.5f);
            // +1 life and +1 attack, each under a fixed name, so this elf can gain them only once.
            // The green "+1" text was already shown 0.5 s before these buffs land.
            elf.AddBuff("LifeAdventureFinished", Attribute.Life, -1, 1);
            elf.AddBuff("AttackAdventureFinished", Attribute.Attack, -1, 1);
            elf.RefreshLife();
            elf.RefreshAttack();

            yield return MainController.GetInstance().Wait(0.2f);

            SetSkillFinished();
        }

        //血之狂热
        public void WildBlood(GameObject[] parameters) {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(WildBloodEffect(parameters[0]));
        }

        public IEnumerator WildBloodEffect(GameObject elfObj) {
            Elf elf = elfObj.GetComponent<Elf>();

            // The fixed buff name "WildBlood" works as both the bonus and the once-only marker.
            if (elf.CheckBuffExist("WildBlood"))
            {
                SetSkillFinished();
                yield break;
            }
            
            // The +3 attack buff is added at once, but RefreshAttack runs only 0.6 s later, after
            // the text. Until then the shown attack may lag behind.
            elf.AddBuff("WildBlood", Attribute.Attack, -1, 3);

            GameObject bloodBuffEffect = EffectController.GetInstance().GetEffect("BloodBuffEffect");
            PositionTool.GetInstance().SetPositionA2B(bloodBuffEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().darkWind03);

            yield return MainController.GetInstance().Wait(0.3f);

            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+3", orange001, elfObj));

            yield return MainController.GetInstance().Wait(0.3f);
            elf.RefreshAttack();

            yield return MainController.GetInstance().Wait(0.3f);
            GameObject.Destroy(bloodBuffEffect);
            yield return MainController.GetInstance().Wait(0.3f);

            SetSkillFinished();
        }

        //大神圣之光
        public void BigSaintLight(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(BigSaintLightEffect(parameters[0]));
        }

        public IEnumerator BigSaintLightEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            // The caster's team selects both the on-board allies and the deck menu whose elves are
            // also healed.
            Team team = elf.GetTeam();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            RestDeckMenu deckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(team);

            // The big light effect is placed on the grid at column 2, row 2, rather than on any
            // elf.
            GameObject middleGridObj = checkerboard.GetGridObject(2, 2);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().saintLightFocus);

            GameObject lightEnhanceEffect = EffectController.GetInstance().GetEffect("LightEnhanceEffect");
            PositionTool.GetInstance().SetPositionA2B(lightEnhanceEffect, elfObj);
            yield return MainController.GetInstance().Wait(0.5f);
            // The caster is hidden once the charge effect ends and is not shown again here.
            elf.SetAlpha(0);
            GameObject.Destroy(lightEnhanceEffect);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().saintLight);

            GameObject bigSaintLightEffect = EffectController.GetInstance().GetEffect("BigSainLightEffect");
            PositionTool.GetInstance().SetPositionA2B(bigSaintLightEffect, middleGridObj);

            // Allies are gathered from two places, the board group for the team and the elves held
            // in that team's deck. Both lists are walked the same way below.
            List<Elf> allAllianceInGround = elfGroup.GetAllElfByTeam(team);
            List<Elf> allAllianceInDeck = deckMenu.GetAllElfInDeck();

            //回复和飘字
            for (int i = 0; i < allAllianceInGround.Count; i++)
            {
                // The caster is excluded by reference in both lists, so it never heals itself with
                // this skill.
                if (allAllianceInGround[i] == elf)
                    continue;

                // Mathf.Abs makes the shown number positive whatever sign GetLifeLoss returns: a
                // loss of -3 or 3 both give "+3". An elf with no loss is skipped with no text.
                int loss = Mathf.Abs(allAllianceInGround[i].GetLifeLoss());

                if (loss == 0)
                    continue;

                string lossStr = "+" + loss.ToString();
                // The heal passes 9999 instead of the loss. The displayed number is the loss
                // measured before this call, not the argument.
                allAllianceInGround[i].RecoverLife(9999);
                allAllianceInGround[i].RefreshLife();
                MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText(lossStr, green001, allAllianceInGround[i].gameObject));
            }

            // Deck elves get the same heal and text as board elves, even though they are not on
            // the board.
            for (int i = 0; i < allAllianceInDeck.Count; i++)
            {
                if (allAllianceInDeck[i] == elf)
                    continue;

                int loss = Mathf.Abs(allAllianceInDeck[i].GetLifeLoss());

                if (loss == 0)
                    continue;

                string lossStr = "+" + loss.ToString();
                allAllianceInDeck[i].RecoverLife(9999);
                allAllianceInDeck[i].RefreshLife();
                MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText(lossStr, green001, allAllianceInDeck[i].gameObject));
            }

            // The floating texts run as their own coroutines, so this 0.7 s wait is the light
            // effect's time, not theirs.
            yield return MainController.GetInstance().Wait(0.7f);

            GameObject.Destroy(bigSaintLightEffect);
            yield return MainController.GetInstance().Wait(0.2f);

            SetSkillFinished();
        }

        //吸血
        public void EatBlood(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(EatBloodEffect(parameters[0]));
        }

        public IEnumerator EatBloodEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            GameObject bloodHealEffect = EffectController.GetInstance().GetEffect("BloodHealEffect");
            PositionTool.GetInstance().SetPositionA2B(bloodHealEffect, elfObj);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().eatBlood);

            // The effect runs 0.33 s before the text and another 0.33 s before the heal, so the
            // text "+2" appears slightly before the life changes.
            yield return MainController.GetInstance().Wait(0.33f);

            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+2", green001, elfObj));

            yield return MainController.GetInstance().Wait(0.33f);

            // A fixed self-heal of 2 with no condition on current loss.
            elf.RecoverLife(2);
            elf.RefreshLife();

            yield return MainController.GetInstance().Wait(0.2f);

            SetSkillFinished();
        }

        //大回复
        public void BigHeal(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(BigHealEffect(parameters[0]));
        }

        public IEnumerator BigHealEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            // Target selection and early exit are the same as RandomSmallHeal. The orb is faster,
            // 0.35 s, and the heal is 2 with a life refresh.
            Elf randomHurtElf = elfSkillRange.GetRandomHurtAlliance(elf);

            if (randomHurtElf == null)
            {
                SetSkillFinished();
                yield break;
            }

            elf.PlayTouchAnimation();

            GameObject healOrbEffect002 = EffectController.GetInstance().GetEffect("HealOrbEffect002");
            PositionTool.GetInstance().SetPositionA2B(healOrbEffect002, elfObj);

            // The 0.35 s move and the 0.35 s wait below are kept equal so the orb is destroyed on
            // arrival.
            healOrbEffect002.GetComponent<SplineWalker>().MoveLinear(elfObj, randomHurtElf.gameObject, false, 0.35f, SplineWalkerMode.Once);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().bigHeal);
            yield return MainController.GetInstance().Wait(0.35f);

            GameObject.Destroy(healOrbEffect002);

            GameObject healEffect = EffectController.GetInstance().GetEffect("HealEffect");
            PositionTool.GetInstance().SetPositionA2B(healEffect, randomHurtElf.gameObject);

            yield return MainController.GetInstance().Wait(0.15f);
            // Heals 2 and refreshes the display. The green "+2" starts in the same frame.
            randomHurtElf.RecoverLife(2);
            randomHurtElf.RefreshLife();
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+2", green001, randomHurtElf.gameObject));

            yield return MainController.GetInstance().Wait(0.3f);

            GameObject.Destroy(healEffect);
            SetSkillFinished();
        }

        //摇滚狂
        public void RockAndRoll(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(RockAndRollEffect(parameters[0]));
        }

        public IEnumerator RockAndRollEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            // Neighbouring allies are taken before the 2.5 s music effect, so an ally who arrives
            // or leaves during it is not reconsidered.
            List<Elf> allNeighbours = elfSkillRange.GetAllNeighbourAlliance(elf);

            GameObject crazyMusicEffect = EffectController.GetInstance().GetEffect("CrazyMusicEffect");
            PositionTool.GetInstance().SetPositionA2B(crazyMusicEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().crazyGuitar);
            // The long wait lets the music effect play through before any buff is given.
            yield return MainController.GetInstance().Wait(2.5f);

            // The power-up sound plays only when at least one ally will be buffed.
            if (allNeighbours.Count > 0)
                AudioController.GetInstance().PlaySound(AudioController.GetInstance().powerUp);

            // One time stamp for all allies, so they share one buff name such as "RockAndRoll12".
            int t = Mathf.FloorToInt(Time.time);

            for (int i = 0; i < allNeighbours.Count; i++)
            {
                GameObject powerUpEffect = EffectController.GetInstance().GetEffect("OrangePowerUpEffect");
                PositionTool.GetInstance().SetPositionA2B(powerUpEffect, allNeighbours[i].gameObject);

                // +1 attack with third argument 7, the same argument RandomTrainingBuff uses.
                allNeighbours[i].AddBuff("RockAndRoll" + t.ToString(), Attribute.Attack, 7, 1);
                allNeighbours[i].RefreshAttack();

                MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", orange001, allNeighbours[i].gameObject));

                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), powerUpEffect, 0.5f);
            }

            yield return MainController.GetInstance().Wait(0.5f);

            GameObject.Destroy(crazyMusicEffect);
            SetSkillFinished();
        }

        //水蓝魔法
        public void WaterMana(GameObject[] parameters)
        {
            // Unlike the other entry methods, this one neither sets nor clears lunachFinished, so
            // IsSkillLunachFinished doesn't report this skill as running.
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(WaterManaEffect(parameters[0]));
        }

        public IEnumerator WaterManaEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            // Both current values are read at once, and the buff is sized from their difference.
            // There are no waits or effects in this coroutine.
            int life = elf.GetCurrentLife();
            int attack = elf.GetCurrentAttack();

            // Equal life and attack means nothing changes and no buff is added or replaced.
            if (life == attack)
                yield break;

            // The first buff value is life minus attack: life 5 and attack 3 give +2. Life 2 and
            // attack 5 give -3, a negative attack buff.
            int newBuff = life - attack;
            BattleElfBuffData buffData = elf.GetBuffDataByName("WaterMana");

            //当没有这个buff时，直接给他buff
            if (buffData == null)
            {
                // Added through the WithoutTrigger variant, and the coroutine ends without
                // yielding any frame.
                elf.AddBuffWithoutTrigger("WaterMana", Attribute.Attack, -1, newBuff);
                yield break;
            }

            //否则替代之前的buff
            int oldValue = buffData.value;

            newBuff = life - attack + oldValue;
            elf.ReplaceBuffWithoutTrigger("WaterMana", Attribute.Attack, -1, newBuff);
        }

        //大帝之治
        public void PainTravel(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(PainTravelEffect(parameters[0]));
        }

        public IEnumerator PainTravelEffect(GameObject elfObj)
        {
            // Same sequence as BigSaintLight: charge effect, light at grid (2, 2), full heal of
            // every hurt ally on the board and in the deck except the caster. The difference is
            // that the caster is never hidden here.
            Elf elf = elfObj.GetComponent<Elf>();
            Team team = elf.GetTeam();
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            RestDeckMenu deckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(team);

            GameObject middleGridObj = checkerboard.GetGridObject(2, 2);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().saintLightFocus);

            GameObject lightEnhanceEffect = EffectController.GetInstance().GetEffect("LightEnhanceEffect");
            PositionTool.GetInstance().SetPositionA2B(lightEnhanceEffect, elfObj);
            yield return MainController.GetInstance().Wait(0.5f);

            GameObject.Destroy(lightEnhanceEffect);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().saintLight);

            GameObject bigSaintLightEffect = EffectController.GetInstance().GetEffect("BigSainLightEffect");
            PositionTool.GetInstance().SetPositionA2B(bigSaintLightEffect, middleGridObj);

            List<Elf> allAllianceInGround = elfGroup.GetAllElfByTeam(team);
            List<Elf> allAllianceInDeck = deckMenu.GetAllElfInDeck();

            //回复和飘字
            for (int i = 0; i < allAllianceInGround.Count; i++)
            {
                if (allAllianceInGround[i] == elf)
                    continue;

                // As in BigSaintLight, the absolute loss is the number shown, and allies with no
                // loss are skipped.
                int loss = Mathf.Abs(allAllianceInGround[i].GetLifeLoss());

                if (loss == 0)
                    continue;

                string lossStr = "+" + loss.ToString();
                // The heal call passes 9999. The "+" text uses the loss measured just above.
                allAllianceInGround[i].RecoverLife(9999);
                allAllianceInGround[i].RefreshLife();
                MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText(lossStr, green001, allAllianceInGround[i].gameObject));
            }

            // Deck elves are healed the same way as those on the board.
            for (int i = 0; i < allAllianceInDeck.Count; i++)
            {
                if (allAllianceInDeck[i] == elf)
                    continue;

                int loss = Mathf.Abs(allAllianceInDeck[i].GetLifeLoss());

                if (loss == 0)
                    continue;

                string lossStr = "+" + loss.ToString();
                allAllianceInDeck[i].RecoverLife(9999);
                allAllianceInDeck[i].RefreshLife();
                MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText(lossStr, green001, allAllianceInDeck[i].gameObject));
            }

            yield return MainController.GetInstance().Wait(0.7f);

            GameObject.Destroy(bigSaintLightEffect);
            yield return MainController.GetInstance().Wait(0.2f);

            SetSkillFinished();
        }

        //转球
        public void ChangeBall(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(ChangeBallEffect(parameters[0]));
        }

        public IEnumerator ChangeBallEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;

            // The target is a random ally other than the king. Null means no such ally exists, and
            // the skill ends.
            Elf randomElf = elfSkillRange.GetRandomAllianceExcludeKing(elf);

            if (randomElf == null)
            {
                SetSkillFinished();
                yield break;
            }

            elf.PlayTouchAnimation();

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().shootSomething);

            GameObject greenMedicalEffect = EffectController.GetInstance().GetEffect("GreenMedicalOrbEffect");
            PositionTool.GetInstance().SetPositionA2B(greenMedicalEffect, elfObj);

            // The orb flies 0.35 s and is replaced by an explosion on the ally, which plays 0.7 s
            // before the buff lands.
            greenMedicalEffect.GetComponent<SplineWalker>().MoveLinear(elfObj, randomElf.gameObject, false, 0.35f, SplineWalkerMode.Once);
            yield return MainController.GetInstance().Wait(0.35f);

            GameObject.Destroy(greenMedicalEffect);

            GameObject explosionEffect = EffectController.GetInstance().GetEffect("GreenNukeExplosion");
            PositionTool.GetInstance().SetPositionA2B(explosionEffect, randomElf.gameObject);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().nukeExplosion);

            yield return MainController.GetInstance().Wait(0.7f);

            // One second stamp shared by both buff names, for example "Life_ChangeBall_12" and
            // "Attack_ChangeBall_12". Repeat casts in later seconds stack new buffs.
            int currentTime = Mathf.FloorToInt(Time.time);

            // +1 life and +1 attack, then both values are refreshed so the board shows them at
            // once. The text shows only "+1".
            randomElf.AddBuff("Life_ChangeBall_" + currentTime.ToString(), Attribute.Life, -1, 1);
            randomElf.AddBuff("Attack_ChangeBall_" + currentTime.ToString(), Attribute.Attack, -1, 1);

            randomElf.RefreshLife();
            randomElf.RefreshAttack();

            GameObject greenBuffEffect = EffectController.GetInstance().GetEffect("GreenPowerUpEffect");
            PositionTool.GetInstance().SetPositionA2B(greenBuffEffect, randomElf.gameObject);
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", green001, randomElf.gameObject));

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().powerUp);

            // The explosion and the buff effect are destroyed together after 0.5 s, then a 0.3 s
            // pause ends the skill.
            yield return MainController.GetInstance().Wait(0.5f);
            GameObject.Destroy(explosionEffect);
            GameObject.Destroy(greenBuffEffect);

            yield return MainController.GetInstance().Wait(0.3f);

            SetSkillFinished();
        }

        //魔法爆炸
        public void MagicExplosion(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(MagicExplosionEffect(parameters[0]));
        }

        public IEnumerator MagicExplosionEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;

            // Unlike SauceBurst, the caster stays visible during this explosion.
            GameObject explosionEffect = EffectController.GetInstance().GetEffect("MushroomExplosionEffect");
            PositionTool.GetInstance().SetPositionA2B(explosionEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().explosionFireball);
            yield return MainController.GetInstance().Wait(0.15f);

            // The enemies are gathered 0.15 s after the explosion starts, using
            // GetAllNeighbourEnemy rather than the cross-shaped query SauceBurst uses.
            List<Elf> allNeighbourEnemy = elfSkillRange.GetAllNeighbourEnemy(elf);

            // Same two-pass pattern: 1 damage to each, then, after one 0.25 s pause when there
            // were targets, deaths handled in order.
            for (int i = 0; i < allNeighbourEnemy.Count; i++)
            {
                allNeighbourEnemy[i].GainDamage(1);
                allNeighbourEnemy[i].RefreshLife();
            }

            if (allNeighbourEnemy.Count > 0)
                yield return MainController.GetInstance().Wait(0.25f);

            for (int i = 0; i < allNeighbourEnemy.Count; i++)
            {
                // Each death is awaited in turn. An elf whose life is still above zero is skipped.
                if (allNeighbourEnemy[i].GetCurrentLife() <= 0)
                    yield return elfAction.DeadActionWithNewSkillProcess(allNeighbourEnemy[i]);
            }

            yield return MainController.GetInstance().Wait(0.66f);

            SetSkillFinished();
        }

        //行走炸弹
        public void DeadBomb(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(DeadBombEffect(parameters[0]));
        }

        public IEnumerator DeadBombEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().explosionFireball);

            GameObject deadBombExplosion = EffectController.GetInstance().GetEffect("DeadBombExplosionEffect");
            PositionTool.GetInstance().SetPositionA2B(deadBombExplosion, elfObj);
            // The caster is hidden while the explosion plays, and this coroutine never shows it
            // again.
            elf.SetAlpha(0);

            yield return MainController.GetInstance().Wait(0.15f);

            // Enemies are found 0.15 s into the explosion and each takes 2 damage, twice
            // MagicExplosion's amount.
            List<Elf> allNeighbourEnemy = elfSkillRange.GetAllNeighbourEnemy(elf);

            for (int i = 0; i < allNeighbourEnemy.Count; i++)
            {
                allNeighbourEnemy[i].GainDamage(2);
                allNeighbourEnemy[i].RefreshLife();
            }

            if (allNeighbourEnemy.Count > 0)
                yield return MainController.GetInstance().Wait(0.25f);

            // Deaths are checked only after all damage lands, so the order of the enemy list
            // decides only the order of death sequences.
            for (int i = 0; i < allNeighbourEnemy.Count; i++)
            {
                if (allNeighbourEnemy[i].GetCurrentLife() <= 0)
                    yield return elfAction.DeadActionWithNewSkillProcess(allNeighbourEnemy[i]);
            }

            yield return MainController.GetInstance().Wait(0.66f);

            GameObject.Destroy(deadBombExplosion);
            SetSkillFinished();
        }

        //血腥自吸
        public void BloodBite(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(BloodBiteEffect(parameters[0], parameters[1]));
        }

        public IEnumerator BloodBiteEffect(GameObject attackingElfObj, GameObject attackedElfObj)
        {
            Elf attackedElf = attackedElfObj.GetComponent<Elf>();

            // This only proceeds when the target's life is 2 or less after the attack. Life 3 or
            // more ends the skill with no effect.
            if (attackedElf.GetCurrentLife() > 2)
            {
                SetSkillFinished();
                yield break;
            }

            Elf attackingElf = attackingElfObj.GetComponent<Elf>();
            // Only the target's grid position is needed: PlayPunchAnimation takes the column and
            // row of the elf being punched.
            PositionData attackedPos = attackedElf.GetPosition();

            yield return MainController.GetInstance().Wait(0.5f);

            // The punch starts after a 0.5 s pause, and the blood explosion comes 0.1 s later.
            attackingElf.PlayPunchAnimation(attackedPos.x, attackedPos.y);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().sharkAttack);
            yield return MainController.GetInstance().Wait(0.1f);
            GameObject bloodExplosion = EffectController.GetInstance().GetEffect("BloodExplosion");
            PositionTool.GetInstance().SetPositionA2B(bloodExplosion, attackedElfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().elfAttack);

            yield return MainController.GetInstance().Wait(0.2f);

            // 999 damage without a hit effect follows the blood explosion. No death sequence is
            // started here.
            attackedElf.GainDamageWithoutEffect(999);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().eatingChewing);

            yield return MainController.GetInstance().Wait(0.66f);

            GameObject.Destroy(bloodExplosion);

            SetSkillFinished();
        }

        //XD暴风
        public void XDAttack(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(XDAttackEffect(parameters[0], parameters[1]));
        }

        public IEnumerator XDAttackEffect(GameObject elfObj, GameObject attackedElfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            Elf attackedElf = attackedElfObj.GetComponent<Elf>();

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;

            // The neighbouring enemies are gathered before any wait, so the list is the board as
            // the skill starts.
            List<Elf> allNeighbourEnemy = elfSkillRange.GetAllNeighbourEnemy(elf);
            yield return MainController.GetInstance().Wait(0.15f);

            GameObject xdStormEffect = EffectController.GetInstance().GetEffect("XDStormBlastEffect");
            PositionTool.GetInstance().SetPositionA2B(xdStormEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().stormSpell);

            yield return MainController.GetInstance().Wait(0.1f);


            // 1 damage to each neighbouring enemy, which can include the attacked elf if it is a
            // neighbour.
            for (int i = 0; i < allNeighbourEnemy.Count; i++)
            {
                allNeighbourEnemy[i].GainDamage(1);
                allNeighbourEnemy[i].RefreshLife();
            }

            // A longer 0.5 s pause than other area skills, used only when at least one enemy was
            // hit.
            if (allNeighbourEnemy.Count > 0)
                yield return MainController.GetInstance().Wait(0.5f);

            for (int i = 0; i < allNeighbourEnemy.Count; i++)
            {
                // The elf passed as the attack target is skipped in the death pass, so this
                // routine never runs the death sequence for it, even at zero life.
                if (allNeighbourEnemy[i] == attackedElf)
                    continue;

                if (allNeighbourEnemy[i].GetCurrentLife() <= 0)
                    yield return elfAction.DeadActionWithNewSkillProcess(allNeighbourEnemy[i]);
            }

            yield return MainController.GetInstance().Wait(0.3f);
            // DestroyObject is the older Unity name for the same Destroy call used elsewhere.
            GameObject.DestroyObject(xdStormEffect);
            SetSkillFinished();
        }

        //血耗生命
        public void AttackGrowLife(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(AttackGrowLifeEffect(parameters[0]));
        }

        public IEnumerator AttackGrowLifeEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            GameObject greenEnergyEffect = EffectController.GetInstance().GetEffect("GreenEnergyEffect");
            PositionTool.GetInstance().SetPositionA2B(greenEnergyEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().powerUp02);

            yield return MainController.GetInstance().Wait(0.3f);

            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", green001, elfObj));

            // A second-stamped name, so every cast in a different second adds another +1 life
            // buff, for example "AttackGrowLife_12".
            int currentPlayTime = Mathf.FloorToInt(Time.time);
            // The buff goes on life, while the text above already showed "+1". No RefreshLife call
            // follows.
            elf.AddBuff("AttackGrowLife_" + currentPlayTime.ToString(), Attribute.Life, -1, 1);

            yield return MainController.GetInstance().Wait(0.6f);

            GameObject.Destroy(greenEnergyEffect);
            SetSkillFinished();
        }

        //攻击随机伤害
        public void HurtAlliance(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(HurtAllianceEffect(parameters[0]));
        }

        public IEnumerator HurtAllianceEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            // The victim is a random ally of the caster chosen by GetRandomAlliance. Null means
            // none exists and the skill ends.
            Elf randomElf = elfSkillRange.GetRandomAlliance(elf);

            if (randomElf == null)
            {
                SetSkillFinished();
                yield break;
            }

            elf.PlayTouchAnimation();

            yield return MainController.GetInstance().Wait(0.15f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().shootSomething002);

            GameObject needleEffect = EffectController.GetInstance().GetEffect("NeedleEffect");
            PositionData elfPos = elf.GetPosition();
            PositionData randomElfPos = randomElf.GetPosition();

            // The angle from the caster's board position to the victim's is applied as a Z
            // rotation, so the needle faces its flight direction.
            float rotationDegree = PositionTool.GetInstance().GetFaceToRotationAngle(elfPos, randomElfPos);
            Debug.Log("rotationDegree " + rotationDegree);
            PositionTool.GetInstance().SetPositionA2B(needleEffect, elfObj);

            needleEffect.transform.rotation = Quaternion.Euler(0, 0, rotationDegree);

            // The needle flies 0.33 s and is destroyed only after the hit, with the damage applied
            // in the same frame.
            needleEffect.GetComponent<SplineWalker>().MoveLinear(elfObj, randomElf.gameObject, false, 0.33f, SplineWalkerMode.Once);

            yield return MainController.GetInstance().Wait(0.33f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().swordBody);

            GameObject bloodEffect = EffectController.GetInstance().GetEffect("BloodEffect001");
            PositionTool.GetInstance().SetPositionA2B(bloodEffect, randomElf.gameObject);

            // The ally takes 1 damage. The blood effect stays 0.66 s before its death check.
            randomElf.GainDamage(1);
            randomElf.RefreshLife();
            GameObject.Destroy(needleEffect);

            yield return MainController.GetInstance().Wait(0.66f);

            GameObject.Destroy(bloodEffect);

            // If the ally dies, its death sequence is awaited, followed by an extra 0.3 s on top
            // of the common 0.3 s tail.
            if (randomElf.GetCurrentLife() <= 0)
            {
                ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
                yield return elfAction.DeadActionWithNewSkillProcess(randomElf);
                yield return MainController.GetInstance().Wait(0.3f);
            }

            yield return MainController.GetInstance().Wait(0.3f);

            SetSkillFinished();
        }

        //自己施法伤害更大
        public void HurtSelfMore(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(HurtSelfMoreEffect(parameters[0]));
        }

        public IEnumerator HurtSelfMoreEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            GameObject greenMagicEffect = EffectController.GetInstance().GetEffect("GreenMagicEffect");
            PositionTool.GetInstance().SetPositionA2B(greenMagicEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().horrorSpell01);

            // The caster damages itself by 2 after a 0.6 s spell effect.
            yield return MainController.GetInstance().Wait(0.6f);

            elf.GainDamage(2);
            elf.RefreshLife();
            yield return MainController.GetInstance().Wait(0.3f);

            GameObject.Destroy(greenMagicEffect);

            // If that kills the caster, its own death sequence runs inside this skill. Its 0.66 s
            // wait plus the final 0.3 s keep the flag false until after it.
            if (elf.GetCurrentLife() <= 0)
            {
                ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
                yield return elfAction.DeadActionWithNewSkillProcess(elf);
                yield return MainController.GetInstance().Wait(0.66f);
            }

            yield return MainController.GetInstance().Wait(0.3f);

            SetSkillFinished();
        }

        //魔法泡沫
        public void BubbleExplosion(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(BubbleExplosionEffect(parameters[0]));
        }

        public IEnumerator BubbleExplosionEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            // Cross-shaped enemy query, same as SauceBurst, taken before the caster is hidden.
            List<Elf> allEnemy = elfSkillRange.GetAllCrossNeighbourEnemy(elf);

            GameObject explosionEffect = EffectController.GetInstance().GetEffect("BubbleExplosionEffect001");
            PositionTool.GetInstance().SetPositionA2B(explosionEffect, elfObj);
            elf.SetAlpha(0);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().explosionFireball);

            // Enemies are damaged in the same frame the explosion starts, with no lead-in wait.
            for (int i = 0; i < allEnemy.Count; i++)
            {
                allEnemy[i].GainDamage(1);
                allEnemy[i].RefreshLife();
            }

            if (allEnemy.Count > 0)
                yield return MainController.GetInstance().Wait(0.25f);

            for (int i = 0; i < allEnemy.Count; i++)
            {
                if (allEnemy[i].GetCurrentLife() <= 0)
                    yield return elfAction.DeadActionWithNewSkillProcess(allEnemy[i]);
            }

            // After the enemy deaths are handled, the caster itself is removed.
            // GainDamageWithoutEffect(999) and then Dead() run in that order, with no death
            // sequence from elfAction.
            yield return MainController.GetInstance().Wait(0.3f);

            elf.GainDamageWithoutEffect(999);
            elf.Dead();

            yield return MainController.GetInstance().Wait(0.66f);

            GameObject.Destroy(explosionEffect);
            SetSkillFinished();
        }

        //侵入攻击
        public void HackAttack(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(HackAttackEffect(parameters[0]));
        }

        public IEnumerator HackAttackEffect(GameObject elfObj)
        {
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
            Elf elf = elfObj.GetComponent<Elf>();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            Team team = elf.GetTeam();
            // The enemy team starts as Blue and flips to Red only when the caster is Blue. Any
            // caster not on Blue therefore targets the Blue king.
            Team enemyTeam = Team.Blue;

            if (team == Team.Blue)
                enemyTeam = Team.Red;

            GameObject enemyKingObj = elfGroup.GetKingElf(enemyTeam);

            // With no enemy king on the board the skill ends without animation.
            if (enemyKingObj == null)
            {
                SetSkillFinished();
                yield break;
            }

            elf.PlayTouchAnimation();

            Elf enemyKing = enemyKingObj.GetComponent<Elf>();
            GameObject darkSmokeOrb = EffectController.GetInstance().GetEffect("DarkSmokeOrbEffect");
            PositionTool.GetInstance().SetPositionA2B(darkSmokeOrb, elfObj);

            // The orb flies straight to the enemy king's object over 0.33 s, matching the
            // following wait.
            darkSmokeOrb.GetComponent<SplineWalker>().MoveLinear(elfObj, enemyKingObj, false, 0.33f, SplineWalkerMode.Once);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().darkWind02);

            yield return MainController.GetInstance().Wait(0.33f);

            GameObject.Destroy(darkSmokeOrb);

            GameObject swrodRedHitEffect = EffectController.GetInstance().GetEffect("SwordHitRed");

            PositionTool.GetInstance().SetPositionA2B(swrodRedHitEffect, enemyKingObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().swordBody);

            // Damage equals the caster's current attack at the moment of the hit: attack 4 deals
            // 4.
            int damage = elf.GetCurrentAttack();
            enemyKing.GainDamage(damage);
            enemyKing.RefreshLife();

            // A lethal hit runs the king's death sequence before the 0.66 s tail.
            if (enemyKing.GetCurrentLife() <= 0)
            {
                yield return elfAction.DeadActionWithNewSkillProcess(enemyKing);
            }

            yield return MainController.GetInstance().Wait(0.66f);
            GameObject.Destroy(swrodRedHitEffect);
            SetSkillFinished();
        }

        //屁泡呱炸
        public void FartExplosion(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(FartExplosionEffect(parameters[0]));
        }

        public IEnumerator FartExplosionEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
            // GetAllNeighbour is used here, not an enemy-only query, so the fart hits whichever
            // elves that query returns around the caster.
            List<Elf> allNeighbours = elfSkillRange.GetAllNeighbour(elf);
            elf.PlayTouchAnimation();

            GameObject fartExplosionEffect = EffectController.GetInstance().GetEffect("FartExplosionEffect");
            PositionTool.GetInstance().SetPositionA2B(fartExplosionEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().fart);
            yield return MainController.GetInstance().Wait(0.3f);

            // Each neighbour takes 1 damage, then deaths are handled in a second pass after one
            // 0.25 s pause.
            for (int i = 0; i < allNeighbours.Count; i++)
            {
                allNeighbours[i].GainDamage(1);
                allNeighbours[i].RefreshLife();
            }

            if (allNeighbours.Count > 0)
                yield return MainController.GetInstance().Wait(0.25f);

            for (int i = 0; i < allNeighbours.Count; i++)
            {
                if (allNeighbours[i].GetCurrentLife() <= 0)
                    yield return elfAction.DeadActionWithNewSkillProcess(allNeighbours[i]);
            }

            yield return MainController.GetInstance().Wait(0.66f);

            GameObject.Destroy(fartExplosionEffect);
            SetSkillFinished();
        }

        //狗子的爱
        public void DogLove(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(DogLoveEffect(parameters[0]));
        }

        public IEnumerator DogLoveEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;

            // Picks a random hurt ally, the same query as the heal skills. Null ends the skill
            // before any animation.
            Elf randoomElf = elfSkillRange.GetRandomHurtAlliance(elf);

            if (randoomElf == null)
            {
                SetSkillFinished();
                yield break;
            }

            elf.PlayTouchAnimation();

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().shootSomething);

            GameObject bigHeartEffect = EffectController.GetInstance().GetEffect("BigHeartEffect");
            PositionTool.GetInstance().SetPositionA2B(bigHeartEffect, elfObj);

            SplineWalker bigHeartEffectWalker = bigHeartEffect.GetComponent<SplineWalker>();
            // The heart moves 0.33 s to the ally and is destroyed on arrival. A poof effect then
            // sits on the ally 0.3 s before the heal.
            bigHeartEffectWalker.MoveLinear(elfObj, randoomElf.gameObject, false, 0.33f, SplineWalkerMode.Once);

            yield return MainController.GetInstance().Wait(0.33f);
            GameObject.Destroy(bigHeartEffect);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().poof01);

            GameObject heartPoofEffect = EffectController.GetInstance().GetEffect("HeartPoofEffect");
            PositionTool.GetInstance().SetPositionA2B(heartPoofEffect, randoomElf.gameObject);

            yield return MainController.GetInstance().Wait(0.3f);
            // Heals 2 and refreshes, with matching "+2" text.
            randoomElf.RecoverLife(2);
            randoomElf.RefreshLife();
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+2", green001, randoomElf.gameObject));

            yield return MainController.GetInstance().Wait(0.6f);

            GameObject.Destroy(heartPoofEffect);

            SetSkillFinished();
        }

        //孢子长大
        public void BabyGrow(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(BabyGrowEffect(parameters[0]));
        }

        public IEnumerator BabyGrowEffect(GameObject elfObj)
        {
            // No condition: every call grows the caster.
            Elf elf = elfObj.GetComponent<Elf>();
            elf.PlayTouchAnimation();

            yield return MainController.GetInstance().Wait(0.3f);

            GameObject yellowEnergyEffect = EffectController.GetInstance().GetEffect("YellowEnergyEffect");
            PositionTool.GetInstance().SetPositionA2B(yellowEnergyEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().powerUp02);

            yield return MainController.GetInstance().Wait(0.3f);

            // One stamp shared by both names, for example "BabyGrow_Life_12" and
            // "BabyGrow_Attack_12". Casts in different seconds stack.
            string currentTimeString = Mathf.FloorToInt(Time.time).ToString();
            elf.AddBuff("BabyGrow_Life_" + currentTimeString, Attribute.Life, -1, 1);
            elf.AddBuff("BabyGrow_Attack_" + currentTimeString, Attribute.Attack, -1, 1);

            // The orange "+1/+1" shows while both values are refreshed in the same frame.
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1/+1", orange001, elfObj));
            elf.RefreshLife();
            elf.RefreshAttack();

            yield return MainController.GetInstance().Wait(0.5f);
            GameObject.Destroy(yellowEnergyEffect);

            SetSkillFinished();
        }

        //蛙子体长
        public void FrogGrow(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(FrogGrowEffect(parameters[0]));
        }

        public IEnumerator FrogGrowEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            // "FrogGrow_Life" is a fixed name, so the caster can grow this way only once. Only the
            // life buff name is checked.
            if (elf.CheckBuffExist("FrogGrow_Life"))
            {
                SetSkillFinished();
                yield break;
            }

            GameObject greenPowerUpEffect = EffectController.GetInstance().GetEffect("GreenPowerUpEffect");
            PositionTool.GetInstance().SetPositionA2B(greenPowerUpEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().powerUp);

            yield return MainController.GetInstance().Wait(0.3f);

            // +2 life and +1 attack. The text "+1/+2" lists attack first, then life.
            elf.AddBuff("FrogGrow_Life", Attribute.Life, -1, 2);
            elf.AddBuff("FrogGrow_Attack", Attribute.Attack, -1, 1);
            elf.RefreshAttack();
            elf.RefreshLife();

            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1/+2", green001, elfObj));

            yield return MainController.GetInstance().Wait(0.5f);
            GameObject.Destroy(greenPowerUpEffect);

            SetSkillFinished();
        }

        //笨狗回复盟军
        public void StupidDogHeal(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(StupidDogHealEffect(parameters[0]));
        }

        public IEnumerator StupidDogHealEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            Team team = elf.GetTeam();

            // "StupidDogHeal" is a value-0 life buff used only as a once-only marker.
            if (elf.CheckBuffExist("StupidDogHeal"))
            {
                SetSkillFinished();
                yield break;
            }

            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            RestDeckMenu deckMenu = MainController.GetInstance().battleMenu.GetDeckMenuByTeam(team);

            // The marker is added before checking for allies, so a cast with no one to heal still
            // uses up the skill.
            elf.AddBuff("StupidDogHeal", Attribute.Life, -1, 0);

            List<Elf> allAllianceInGround = elfGroup.GetAllElfByTeam(team);
            List<Elf> allAllianceInDeck = deckMenu.GetAllElfInDeck();

            // The caster is removed from each list by reference. The loop stops at the first
            // match, which is enough when it appears at most once.
            for (int i = 0; i < allAllianceInGround.Count; i++)
            {
                if (allAllianceInGround[i] == elf)
                {
                    allAllianceInGround.RemoveAt(i);
                    break;
                }
            }

            for (int i = 0; i < allAllianceInDeck.Count; i++)
            {
                if (allAllianceInDeck[i] == elf)
                {
                    allAllianceInDeck.RemoveAt(i);
                    break;
                }
            }

            // With no other ally on the board or in the deck, the skill ends after placing the
            // marker.
            if (allAllianceInGround.Count == 0 && allAllianceInDeck.Count == 0)
            {
                SetSkillFinished();
                yield break;
            }

            // The timing makes every orb arrive at once. For 3 allies, waitTime = 0.33 + 0.08 × 3
            // = 0.57 s. Orbs launch at 0, 0.08 and 0.16 s with travel times 0.57, 0.49 and 0.41 s,
            // so all land at 0.57 s.
            int total = allAllianceInGround.Count + allAllianceInDeck.Count;
            float waitTime = 0.33f + 0.08f * total;
            float moveTime = waitTime;

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().shootSomething002);

            for (int i = 0; i < allAllianceInGround.Count; i++)
            {
                GameObject starOrb = EffectController.GetInstance().GetEffect("StarOrbEffect");
                PositionTool.GetInstance().SetPositionA2B(starOrb, elfObj);

                starOrb.GetComponent<SplineWalker>().MoveLinear(elfObj, allAllianceInGround[i].gameObject, false, moveTime, SplineWalkerMode.Once);

                // Each orb's timed destroy counts waitTime from its own launch, so it is removed
                // shortly after landing rather than at the moment all land.
                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), starOrb, waitTime);
                // Shortening each later orb's travel by the same 0.08 s that the next line waits
                // keeps arrival times aligned.
                moveTime -= 0.08f;
                yield return MainController.GetInstance().Wait(0.08f);
            }

            for (int i = 0; i < allAllianceInDeck.Count; i++)
            {
                GameObject starOrb = EffectController.GetInstance().GetEffect("StarOrbEffect");
                PositionTool.GetInstance().SetPositionA2B(starOrb, elfObj);

                starOrb.GetComponent<SplineWalker>().MoveLinear(elfObj, allAllianceInDeck[i].gameObject, false, moveTime, SplineWalkerMode.Once);

                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), starOrb, waitTime);
                moveTime -= 0.08f;
                yield return MainController.GetInstance().Wait(0.08f);
            }

            // This wait starts after the last launch, so the heal effects appear somewhat after
            // the orbs land. For 3 allies it ends at 0.24 + 0.57 = 0.81 s.
            yield return MainController.GetInstance().Wait(waitTime);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().smallHeal);

            for (int i = 0; i < allAllianceInGround.Count; i++)
            {
                GameObject smallHealEffect = EffectController.GetInstance().GetEffect("SmallHealEffect");
                PositionTool.GetInstance().SetPositionA2B(smallHealEffect, allAllianceInGround[i].gameObject);
                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), smallHealEffect, 0.66f);
            }

            // Deck elves receive heal effects and text just like board elves. Their positions come
            // from their own objects.
            for (int i = 0; i < allAllianceInDeck.Count; i++)
            {
                GameObject smallHealEffect = EffectController.GetInstance().GetEffect("SmallHealEffect");
                PositionTool.GetInstance().SetPositionA2B(smallHealEffect, allAllianceInDeck[i].gameObject);
                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), smallHealEffect, 0.66f);
            }

            yield return MainController.GetInstance().Wait(0.1f);

            // Everyone is healed by 1 only after all heal effects are placed, and the text appears
            // in the same frame as each heal.
            for (int i = 0; i < allAllianceInGround.Count; i++)
            {
                allAllianceInGround[i].RecoverLife(1);
                allAllianceInGround[i].RefreshLife();
                MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", green001, allAllianceInGround[i].gameObject));
            }

            for (int i = 0; i < allAllianceInDeck.Count; i++)
            {
                allAllianceInDeck[i].RecoverLife(1);
                allAllianceInDeck[i].RefreshLife();
                MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", green001, allAllianceInDeck[i].gameObject));
            }

            yield return MainController.GetInstance().Wait(0.5f);

            SetSkillFinished();
        }

        //蛋子爆炸
        public void EggExplosion(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(EggExplosionEffect(parameters[0]));
        }

        public IEnumerator EggExplosionEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
            // Neighbouring enemies are gathered before the caster is hidden, and the list is not
            // refreshed after the 0.25 s wait.
            List<Elf> allEnemyNeighbour = elfSkillRange.GetAllNeighbourEnemy(elf);

            GameObject eggExplosion = EffectController.GetInstance().GetEffect("EggExplosionEffect");
            PositionTool.GetInstance().SetPositionA2B(eggExplosion, elfObj);
            // Like DeadBomb, the caster vanishes and is not shown again here.
            elf.SetAlpha(0);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().smallExplosion);

            yield return MainController.GetInstance().Wait(0.25f);

            // 1 damage per enemy, then the usual pause and death pass.
            for (int i = 0; i < allEnemyNeighbour.Count; i++)
            {
                allEnemyNeighbour[i].GainDamage(1);
                allEnemyNeighbour[i].RefreshLife();
            }

            if (allEnemyNeighbour.Count > 0)
                yield return MainController.GetInstance().Wait(0.25f);

            for (int i = 0; i < allEnemyNeighbour.Count; i++)
            {
                if (allEnemyNeighbour[i].GetCurrentLife() <= 0)
                    yield return elfAction.DeadActionWithNewSkillProcess(allEnemyNeighbour[i]);
            }

            yield return MainController.GetInstance().Wait(0.66f);
            GameObject.Destroy(eggExplosion);

            SetSkillFinished();
        }

        //酷猫强大
        public void CoolCatGrow(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(CoolCatGrowEffect(parameters[0]));
        }

        public IEnumerator CoolCatGrowEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            GameObject starPowerUp = EffectController.GetInstance().GetEffect("StarPowerUpEffect");
            PositionTool.GetInstance().SetPositionA2B(starPowerUp, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().powerUp);

            yield return MainController.GetInstance().Wait(0.15f);

            // Second-stamped name, so the +2 attack stacks across casts in different seconds.
            string currentTime = Mathf.FloorToInt(Time.time).ToString();
            elf.AddBuff("CoolCatGrow_" + currentTime, Attribute.Attack, -1, 2);
            elf.RefreshAttack();
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+2", orange001, elfObj));

            yield return MainController.GetInstance().Wait(0.66f);

            GameObject.Destroy(starPowerUp);
            SetSkillFinished();
        }

        //随机炫彩回复
        public void AttackRandomHeal(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(AttackRandomHealEffect(parameters[0]));
        }

        public IEnumerator AttackRandomHealEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            // Random ally, hurt or not. Null ends the skill with no effect.
            Elf randomAlliance = elfSkillRange.GetRandomAlliance(elf);

            if (randomAlliance == null)
            {
                SetSkillFinished();
                yield break;
            }

            elf.PlayTouchAnimation();
            yield return MainController.GetInstance().Wait(0.3f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().shootSomething002);

            GameObject starOrb = EffectController.GetInstance().GetEffect("StarOrbEffect");
            PositionTool.GetInstance().SetPositionA2B(starOrb, elfObj);

            // The orb travels 0.5 s and is destroyed on arrival. A heal effect then shows 0.1 s
            // before the 1 life is added.
            starOrb.GetComponent<SplineWalker>().MoveLinear(elfObj, randomAlliance.gameObject, false, 0.5f, SplineWalkerMode.Once);
            yield return MainController.GetInstance().Wait(0.5f);

            GameObject.Destroy(starOrb);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().smallHeal);

            GameObject smallHeal = EffectController.GetInstance().GetEffect("SmallHealEffect");
            PositionTool.GetInstance().SetPositionA2B(smallHeal, randomAlliance.gameObject);

            yield return MainController.GetInstance().Wait(0.1f);

            randomAlliance.RecoverLife(1);
            randomAlliance.RefreshLife();
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", green001, randomAlliance.gameObject));
            yield return MainController.GetInstance().Wait(0.66f);

            GameObject.Destroy(smallHeal);
            SetSkillFinished();
        }

        //蓝黑之剑
        public void BlueBlackSword(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(BlueBlackSwordEffect(parameters[0], parameters[1]));
        }

        public IEnumerator BlueBlackSwordEffect(GameObject attackingElfObj, GameObject attackedElfObj)
        {
            Elf attackedElf = attackedElfObj.GetComponent<Elf>();
            Elf attackingElf = attackingElfObj.GetComponent<Elf>();

            // The strike fires only when the attacker's life is exactly 1. Any other life, higher
            // or lower, ends the skill at once.
            if (attackingElf.GetCurrentLife() != 1)
            {
                SetSkillFinished();
                yield break;
            }

            attackingElf.PlayTouchAnimation();
            yield return MainController.GetInstance().Wait(0.3f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().swordBody);

            GameObject blueBlackSlash = EffectController.GetInstance().GetEffect("BlueBlackSwordSlashEffect");
            PositionTool.GetInstance().SetPositionA2B(blueBlackSlash, attackedElfObj);

            yield return MainController.GetInstance().Wait(0.35f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().waterSpellImpact);

            GameObject blueSlashHit = EffectController.GetInstance().GetEffect("BlueSwordHitEffect");
            PositionTool.GetInstance().SetPositionA2B(blueSlashHit, attackedElfObj);

            // The "-999" text goes through FlowTextController rather than the
            // FlowTextFrontController used for gains, and it is shown in red before the damage
            // call.
            string damageText = "-999";
            MainController.GetInstance().StartCoroutine(FlowTextController.GetInstance().ShowFlowText(damageText, Color.red, attackedElfObj));
            // 999 damage without a hit effect, after both slash effects. No death sequence follows
            // here.
            attackedElf.GainDamageWithoutEffect(999);

            yield return MainController.GetInstance().Wait(0.66f);

            GameObject.Destroy(blueBlackSlash);
            GameObject.Destroy(blueSlashHit);
            SetSkillFinished();
        }

        //恢复到满生命值
        public void TouchdownRecovery(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(TouchdownRecoveryEffect(parameters[0]));
        }

        public IEnumerator TouchdownRecoveryEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            elf.PlayTouchAnimation();
            yield return MainController.GetInstance().Wait(0.3f);

            // The loss is read before the heal and used as the heal amount, so the elf recovers
            // exactly what it lost: a loss of 3 gives RecoverLife(3) and "+3". With no loss the
            // skill still plays and shows "+0".
            int loss = elf.GetLifeLoss();

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().bigHeal);

            GameObject healEffect = EffectController.GetInstance().GetEffect("HealEffect");
            PositionTool.GetInstance().SetPositionA2B(healEffect, elfObj);

            yield return MainController.GetInstance().Wait(0.15f);

            elf.RecoverLife(loss);
            elf.RefreshLife();

            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+" + loss.ToString(), green001, elfObj));

            yield return MainController.GetInstance().Wait(0.65f);

            GameObject.Destroy(healEffect);
            SetSkillFinished();
        }

        //冲锋炸弹
        public void RushBomb(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(RushBombEffect(parameters[0]));
        }

        public IEnumerator RushBombEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;

            // A random enemy is the target. The comment above the check treats null as no enemy in
            // reach.
            Elf randomEnemy = elfSkillRange.GetRandomEnemy(elf);

            //附近无敌方,无法释放技能
            if (randomEnemy == null)
            {
                SetSkillFinished();
                yield break;
            }

            //播放动画，再飞起来
            elf.PlayTouchAnimation();
            yield return MainController.GetInstance().Wait(0.3f);

            GameObject rushBombEffect = EffectController.GetInstance().GetEffect("RushBombEffect");
            PositionTool.GetInstance().SetPositionA2B(rushBombEffect, elfObj);

            //让自己隐藏
            elf.SetAlpha(0);
            PositionData elfPos = elf.GetPosition();
            PositionData randomElfPos = randomEnemy.GetPosition();

            // The face-to angle gets an extra 180 degrees here, while HurtAlliance's needle and
            // GoldHair's effects use the angle as is, so this effect's artwork faces the other
            // way.
            float rotationDegree = PositionTool.GetInstance().GetFaceToRotationAngle(elfPos, randomElfPos);
            rushBombEffect.transform.rotation = Quaternion.Euler(0, 0, rotationDegree + 180);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().rushBombShoot);

            // The bomb travels 0.33 s from the hidden caster to the enemy and is destroyed on
            // arrival, replaced by an explosion there.
            rushBombEffect.GetComponent<SplineWalker>().MoveLinear(elfObj, randomEnemy.gameObject, false, 0.33f, SplineWalkerMode.Once);
            yield return MainController.GetInstance().Wait(0.33f);

            GameObject.Destroy(rushBombEffect);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().smallExplosion002);

            GameObject explosionEffect = EffectController.GetInstance().GetEffect("ExplosionEffect001");
            PositionTool.GetInstance().SetPositionA2B(explosionEffect, randomEnemy.gameObject);

            yield return MainController.GetInstance().Wait(0.15f);

            // 2 damage lands 0.15 s after the explosion starts. A lethal hit runs the enemy's
            // death sequence before the final wait.
            randomEnemy.GainDamage(2);
            randomEnemy.RefreshLife();

            if (randomEnemy.GetCurrentLife() <=0)
            {
                ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
                yield return elfAction.DeadActionWithNewSkillProcess(randomEnemy);
            }

            yield return MainController.GetInstance().Wait(0.65f);

            GameObject.Destroy(explosionEffect);
            
            SetSkillFinished();
        }

        //幸运猪增加buff
        public void GoodPigBuff(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(GoodPigBuffEffect(parameters[0]));
        }

        public IEnumerator GoodPigBuffEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            // "LuckyPigHeal" is a value-0 marker buff, added at once, so the team heal happens
            // only once per elf.
            if (elf.CheckBuffExist("LuckyPigHeal"))
            {
                SetSkillFinished();
                yield break;
            }

            elf.AddBuff("LuckyPigHeal", Attribute.Life, -1, 0);

            elf.PlayTouchAnimation();
            yield return MainController.GetInstance().Wait(0.3f);

            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            // Only board allies of the caster's team are healed. Deck elves are not included here.
            List<Elf> allAlliance = elfGroup.GetAllElfByTeam(elf.GetTeam());
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().smallHeal);

            for (int i = 0; i < allAlliance.Count; i++)
            {
                // Each ally gets a heal effect that destroys itself after 0.66 s, outlasting the
                // 0.25 s wait before healing.
                GameObject smallHealEffect = EffectController.GetInstance().GetEffect("SmallHealEffect");
                PositionTool.GetInstance().SetPositionA2B(smallHealEffect, allAlliance[i].gameObject);
                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), smallHealEffect, 0.66f);
            }

            yield return MainController.GetInstance().Wait(0.25f);

            for (int i = 0; i < allAlliance.Count; i++)
            {
                // Each ally recovers exactly its GetLifeLoss value, with no absolute value taken
                // and no skip for zero, so an unhurt ally still gets a "+0" text.
                int loss = allAlliance[i].GetLifeLoss();
                allAlliance[i].RecoverLife(loss);
                allAlliance[i].RefreshLife();
                MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+" + loss.ToString(), green001, allAlliance[i].gameObject));
            }

            yield return MainController.GetInstance().Wait(0.4f);
            SetSkillFinished();
        }

        //金发女侠
        public void GoldHair(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(GoldHairEffect(parameters[0]));
        }

        public IEnumerator GoldHairEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            // "GoldHair" is both the check and the value-0 marker. It is placed before the enemy
            // search, so the skill is spent even if no enemy is found.
            if (elf.CheckBuffExist("GoldHair"))
            {
                SetSkillFinished();
                yield break;
            }

            elf.AddBuff("GoldHair", Attribute.Life, -1, 0);

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
            PositionData elfPos = elf.GetPosition();

            // Asks for up to 3 random enemies. An empty list ends the skill after the marker is
            // set.
            List<Elf> enemyList = elfSkillRange.GetRandomMultiEnemy(elf, 3);

            if (enemyList.Count == 0)
            {
                SetSkillFinished();
                yield break;
            }

            elf.PlayTouchAnimation();
            yield return MainController.GetInstance().Wait(0.25f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().shootSomething);

            // All projectiles launch in the same frame, each rotated toward its own enemy and
            // destroyed after its 0.33 s flight.
            for (int i = 0; i < enemyList.Count; i++)
            {
                PositionData enemyPos = enemyList[i].GetPosition();

                GameObject attackEffect = EffectController.GetInstance().GetEffect("GoldHairEffect");
                PositionTool.GetInstance().SetPositionA2B(attackEffect, elfObj);

                float rotationDegree = PositionTool.GetInstance().GetFaceToRotationAngle(elfPos, enemyPos);
                attackEffect.transform.rotation = Quaternion.Euler(0, 0, rotationDegree);

                attackEffect.GetComponent<SplineWalker>().MoveLinear(elfObj, enemyList[i].gameObject, false, 0.33f, SplineWalkerMode.Once);
                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), attackEffect, 0.33f);
            }

            yield return MainController.GetInstance().Wait(0.33f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().swordBody);

            // Blood effects on every target appear together, then 0.15 s later each target takes 1
            // damage.
            for (int i = 0; i < enemyList.Count; i++)
            {
                GameObject bloodEffect = EffectController.GetInstance().GetEffect("BloodEffect001");
                PositionTool.GetInstance().SetPositionA2B(bloodEffect, enemyList[i].gameObject);
                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), bloodEffect, 0.66f);
            }

            yield return MainController.GetInstance().Wait(0.15f);

            for (int i = 0; i < enemyList.Count; i++)
            {
                enemyList[i].GainDamage(1);
                enemyList[i].RefreshLife();
            }

            yield return MainController.GetInstance().Wait(0.25f);

            // Deaths are handled in list order after all damage, each awaited before the next.
            for (int i = 0; i < enemyList.Count; i++)
            {
                if (enemyList[i].GetCurrentLife() <= 0)
                    yield return elfAction.DeadActionWithNewSkillProcess(enemyList[i]);
            }

            yield return MainController.GetInstance().Wait(0.6f);

            SetSkillFinished();
        }

        //望远大师
        public void ScoutMap(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(ScoutMapEffect(parameters[0]));
        }

        public IEnumerator ScoutMapEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

            // The "ScoutMap" marker is checked here but added only after the valid allies are
            // confirmed, so a cast with no one to buff can run again later.
            if (elf.CheckBuffExist("ScoutMap"))
            {
                SetSkillFinished();
                yield break;
            }

            Team team = elf.GetTeam();
            List<Elf> allAlliance = new List<Elf>();

            // The team-specific lists are chosen directly: Blue uses the blue list, every other
            // team uses the red list.
            if (team == Team.Blue)
                allAlliance = elfGroup.GetAllBlueTeamElf();
            else
                allAlliance = elfGroup.GetAllRedTeamElf();

            if (allAlliance.Count == 0)
            {
                SetSkillFinished();
                yield break;
            }
            List<Elf> allValidAlliance = new List<Elf>();

            for (int i = 0; i < allAlliance.Count; i++)
            {
                // Knocked-out allies and allies at zero life are left out, as is the caster
                // itself.
                if (allAlliance[i].GetIsKnockOut() || allAlliance[i].GetCurrentLife() <= 0)
                    continue;

                if (allAlliance[i] == elf)
                    continue; ;

                allValidAlliance.Add(allAlliance[i]);
            }

            if (allValidAlliance.Count == 0)
            {
                SetSkillFinished();
                yield break;
            }

            elf.AddBuff("ScoutMap", Attribute.Life, -1, 0);

            elf.PlayTouchAnimation();
            yield return MainController.GetInstance().Wait(0.25f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().shootSomething002);

            // One map effect per valid ally, all launched together with a 0.45 s flight and a
            // timed destroy of the same length.
            for (int i = 0; i < allValidAlliance.Count; i++)
            {
                GameObject mapEffect = EffectController.GetInstance().GetEffect("MapEffect");
                PositionTool.GetInstance().SetPositionA2B(mapEffect, elfObj);

                mapEffect.GetComponent<SplineWalker>().MoveLinear(elfObj, allValidAlliance[i].gameObject, false, 0.45f, SplineWalkerMode.Once);
                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), mapEffect, 0.45f);
            }

            yield return MainController.GetInstance().Wait(0.45f);

            for (int i = 0; i < allValidAlliance.Count; i++)
            {
                GameObject starEffect = EffectController.GetInstance().GetEffect("StarPowerUpEffect");
                PositionTool.GetInstance().SetPositionA2B(starEffect, allValidAlliance[i].gameObject);
                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), starEffect, 0.66f);
            }

            yield return MainController.GetInstance().Wait(0.1f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().powerUp02);

            yield return MainController.GetInstance().Wait(0.15f);

            // One stamp shared by every ally, so all get the same buff name, such as "ScoutMap12",
            // with +1 attack.
            int t = Mathf.FloorToInt(Time.time);

            for (int i = 0; i < allValidAlliance.Count; i++)
            {
                allValidAlliance[i].AddBuff("ScoutMap" + t.ToString(), Attribute.Attack, -1, 1);
                allValidAlliance[i].RefreshAttack();
                MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", orange001, allValidAlliance[i].gameObject));
            }

            yield return MainController.GetInstance().Wait(0.66f);

            SetSkillFinished();
        }

        //汉堡回复
        public void HanburgerHeal(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(HanburgerHealEffect(parameters[0]));
        }

        public IEnumerator HanburgerHealEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

            // The caster's own team king is the heal target. With no king on the board the skill
            // ends.
            GameObject kingObj = elfGroup.GetKingElf(elf.GetTeam());

            if (kingObj == null)
            {
                SetSkillFinished();
                yield break;
            }

            Elf king = kingObj.GetComponent<Elf>();

            // The caster is hidden as the hamburger leaves and is not shown again by this
            // coroutine.
            elf.SetAlpha(0);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().shootSomething);

            GameObject hanburgerEffect = EffectController.GetInstance().GetEffect("HanburgerEffect");
            PositionTool.GetInstance().SetPositionA2B(hanburgerEffect, elfObj);

            // The hamburger flies 0.5 s to the king, then a smile effect shows for 0.25 s before
            // the heal.
            hanburgerEffect.GetComponent<SplineWalker>().MoveLinear(elfObj, kingObj, false, 0.5f, SplineWalkerMode.Once);
            yield return MainController.GetInstance().Wait(0.5f);

            GameObject.Destroy(hanburgerEffect);

            GameObject bigSmileEffect = EffectController.GetInstance().GetEffect("BigSmileEffect");
            PositionTool.GetInstance().SetPositionA2B(bigSmileEffect, kingObj);

            yield return MainController.GetInstance().Wait(0.1f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().kingLaugh);
            yield return MainController.GetInstance().Wait(0.15f);

            // The king heals 3 and refreshes, with the matching "+3" text.
            king.RecoverLife(3);
            king.RefreshLife();

            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+3", green001, kingObj));
            yield return MainController.GetInstance().Wait(0.66f);

            GameObject.Destroy(bigSmileEffect);
            SetSkillFinished();
        }

        //多劳多得
        public void BloodWork(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(BloodWorkEffect(parameters[0]));
        }

        public IEnumerator BloodWorkEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            // "BloodWork" is the +3 life buff itself and also the marker, so the whole skill runs
            // once per elf. It is added only at the end, after the ally has been hit.
            if (elf.CheckBuffExist("BloodWork"))
            {
                SetSkillFinished();
                yield break;
            }

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            // A random ally is the victim. Null ends the skill with the marker still absent, so a
            // later cast can try again.
            Elf randomElf = elfSkillRange.GetRandomAlliance(elf);

            if (randomElf == null)
            {
                SetSkillFinished();
                yield break;
            }

            GameObject moreWorkEffect = EffectController.GetInstance().GetEffect("MoreWorkEffect");
            PositionTool.GetInstance().SetPositionA2B(moreWorkEffect, elfObj);

            moreWorkEffect.GetComponent<SplineWalker>().MoveLinear(elfObj, randomElf.gameObject, false, 0.5f, SplineWalkerMode.Once);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().goToWork);
            yield return MainController.GetInstance().Wait(0.5f);

            GameObject.Destroy(moreWorkEffect);

            // The ally takes 3 damage. If that kills it, its death sequence is awaited before the
            // caster gains life.
            randomElf.GainDamage(3);
            randomElf.RefreshLife();

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().elfAttack);

            yield return MainController.GetInstance().Wait(0.25f);

            if (randomElf.GetCurrentLife() <= 0)
            {
                ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
                yield return elfAction.DeadActionWithNewSkillProcess(randomElf);
            }

            yield return MainController.GetInstance().Wait(0.3f);

            GameObject yellowEnergyEffect = EffectController.GetInstance().GetEffect("YellowEnergyEffect");
            PositionTool.GetInstance().SetPositionA2B(yellowEnergyEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().powerUp02);

            yield return MainController.GetInstance().Wait(0.1f);

            // +3 life to the caster comes after the ally's possible death, followed by the refresh
            // and "+3" text.
            elf.AddBuff("BloodWork", Attribute.Life, -1, 3);
            elf.RefreshLife();
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+3", green001, elfObj));
            yield return MainController.GetInstance().Wait(0.66f);

            SetSkillFinished();
        }

        //忍者杀
        public void NinjaKill(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(NinjaKillEffect(parameters[0]));
        }

        public IEnumerator NinjaKillEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            // "NinjaKill" is a value-0 marker added at once, before the enemy king is looked up,
            // so the skill is spent even with no king present.
            if (elf.CheckBuffExist("NinjaKill"))
            {
                SetSkillFinished();
                yield break;
            }

            elf.AddBuff("NinjaKill", Attribute.Life, -1, 0);

            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            GameObject enemyKingObj;

            // A red caster targets the blue king. Any other team targets the red king.
            if (elf.GetTeam() == Team.Red)
                enemyKingObj = elfGroup.GetBlueTeamKingElf();
            else
                enemyKingObj = elfGroup.GetRedTeamKingElf();

            if (enemyKingObj == null)
            {
                SetSkillFinished();
                yield break;
            }

            elf.PlayTouchAnimation();
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().shootSomething003);

            GameObject shurikenEffect = EffectController.GetInstance().GetEffect("ShurikenEffect");
            PositionTool.GetInstance().SetPositionA2B(shurikenEffect, elfObj);

            // The shuriken waits 0.35 s on the caster before flying 0.45 s to the king, with the
            // throw sound played at both moments.
            yield return MainController.GetInstance().Wait(0.35f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().shootSomething003);
            shurikenEffect.GetComponent<SplineWalker>().MoveLinear(elfObj, enemyKingObj, false, 0.45f, SplineWalkerMode.Once);
            yield return MainController.GetInstance().Wait(0.45f);

            GameObject.Destroy(shurikenEffect);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().swordBody);

            GameObject bloodEffect = EffectController.GetInstance().GetEffect("BloodEffect001");
            PositionTool.GetInstance().SetPositionA2B(bloodEffect, enemyKingObj);

            yield return MainController.GetInstance().Wait(0.15f);
            Elf enemyKing = enemyKingObj.GetComponent<Elf>();

            // 2 damage to the enemy king, which is looked up from the object only after the
            // flight. A lethal hit runs its death sequence.
            enemyKing.GainDamage(2);
            enemyKing.RefreshLife();

            if (enemyKing.GetCurrentLife() <= 0)
            {
                ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
                yield return elfAction.DeadActionWithNewSkillProcess(enemyKing);
            }

            yield return MainController.GetInstance().Wait(0.6f);

            GameObject.Destroy(bloodEffect);
            SetSkillFinished();
        }

        //火焰成长
        public void FireGrow(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(FireGrowEffect(parameters[0]));
        }

        public IEnumerator FireGrowEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            elf.PlayTouchAnimation();

            yield return MainController.GetInstance().Wait(0.25f);

            GameObject fireGrowEffect = EffectController.GetInstance().GetEffect("FirePowerUpEffect");
            PositionTool.GetInstance().SetPositionA2B(fireGrowEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().fireGrow);

            yield return MainController.GetInstance().Wait(0.35f);

            // Second-stamped names for both buffs, so growth stacks across casts. No refresh calls
            // follow the buffs.
            string currentTime = Mathf.FloorToInt(Time.time).ToString();
            elf.AddBuff("FireGrow_Life_" + currentTime, Attribute.Life, -1, 1);
            elf.AddBuff("FireGrow_Attack_" + currentTime, Attribute.Attack, -1, 1);
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1/+1", orange001, elfObj));

            yield return MainController.GetInstance().Wait(0.65f);

            GameObject.Destroy(fireGrowEffect);
            SetSkillFinished();
        }

        //树人回复
        public void TreeManHeal(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(TreeManHealEffect(parameters[0]));
        }

        public IEnumerator TreeManHealEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            Team team = elf.GetTeam();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

            // Heals only when the team king exists and sits directly next to the caster in the
            // same column.
            GameObject kingObj = elfGroup.GetKingElf(team);

            if (kingObj == null)
            {
                SetSkillFinished();
                yield break;
            }

            Elf king = kingObj.GetComponent<Elf>();
            PositionData elfPos = elf.GetPosition();
            PositionData kingPos = king.GetPosition();
            GameObject topObj = elfObj; 

            if(team == Team.Blue)
            {
                // For Blue the caster must be one row above the king: same x and caster y = king y
                // + 1. A king at (2, 0) needs the caster at (2, 1).
                if (elfPos.y - kingPos.y != 1 || elfPos.x != kingPos.x)
                {
                    SetSkillFinished();
                    yield break;
                }

                // The caster is the higher-y piece for Blue, so the leaves effect is placed on it.
                topObj = elfObj;
            }

            if (team == Team.Red)
            {
                // For Red the caster must be one row below: caster y = king y - 1. Here the king
                // has the higher y, so the leaves go on the king.
                if (elfPos.y - kingPos.y != -1 || elfPos.x != kingPos.x)
                {
                    SetSkillFinished();
                    yield break;
                }

                topObj = kingObj;
            }

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().bird);

            GameObject leavesEffect = EffectController.GetInstance().GetEffect("LeavesEffect");
            PositionTool.GetInstance().SetPositionA2B(leavesEffect, topObj);
            yield return MainController.GetInstance().Wait(0.5f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().powerUp02);
            // Two separate effect instances, one for the caster and one for the king, each
            // destroyed explicitly at the end.
            GameObject greenEnergyEffectForElf = EffectController.GetInstance().GetEffect("GreenEnergyEffect");
            GameObject greenEnergyEffectForKing = EffectController.GetInstance().GetEffect("GreenEnergyEffect");
            PositionTool.GetInstance().SetPositionA2B(greenEnergyEffectForElf, elfObj);
            PositionTool.GetInstance().SetPositionA2B(greenEnergyEffectForKing, kingObj);
            yield return MainController.GetInstance().Wait(0.15f);

            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", green001, elfObj));
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", green001, kingObj));

            // Both caster and king heal 1, in the same frame as their "+1" texts.
            elf.RecoverLife(1);
            elf.RefreshLife();
            king.RecoverLife(1);
            king.RefreshLife();

            yield return MainController.GetInstance().Wait(0.5f);

            GameObject.Destroy(leavesEffect);
            GameObject.Destroy(greenEnergyEffectForElf);
            GameObject.Destroy(greenEnergyEffectForKing);

            yield return MainController.GetInstance().Wait(0.3f);

            SetSkillFinished();
        }

        //希特勒
        public void HitlerMind(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(HitlerMindEffect(parameters[0]));
        }

        public IEnumerator HitlerMindEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            Team team = elf.GetTeam();
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();

            // The own king and the enemy king are both looked up. The enemy starts as Red's king
            // and switches to Blue's king when the caster is Red.
            GameObject kingObj = elfGroup.GetKingElf(team);
            GameObject enemyKingObj = elfGroup.GetKingElf(Team.Red);

            if (team == Team.Red)
                enemyKingObj = elfGroup.GetKingElf(Team.Blue);

            // The skill is skipped only if both kings are missing. With one present, that branch
            // alone runs below.
            if (enemyKingObj == null && kingObj == null)
            {
                SetSkillFinished();
                yield break;
            }

            GameObject angryEffect = EffectController.GetInstance().GetEffect("AngryOrbEffect");
            PositionTool.GetInstance().SetPositionA2B(angryEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().hitlerDead);

            yield return MainController.GetInstance().Wait(0.8f);

            GameObject.Destroy(angryEffect);

            GameObject explosionEffect = EffectController.GetInstance().GetEffect("ExplosionEffect001");
            PositionTool.GetInstance().SetPositionA2B(explosionEffect, elfObj);
            // The caster vanishes in the explosion and is not shown again here.
            elf.SetAlpha(0);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().explosionFireball);

            // The caster's own king takes 2 damage after a 0.3 s pause and a 0.5 s dark orb
            // flight. Its death is checked only after the enemy king's buff.
            if (kingObj != null)
            {
                AudioController.GetInstance().PlaySound(AudioController.GetInstance().darkWind02);
                yield return MainController.GetInstance().Wait(0.3f);

                GameObject hitlerDarkEffect = EffectController.GetInstance().GetEffect("HitlerMarkDarkEffect");
                PositionTool.GetInstance().SetPositionA2B(hitlerDarkEffect, elfObj);

                hitlerDarkEffect.GetComponent<SplineWalker>().MoveLinear(elfObj, kingObj, false, 0.5f, SplineWalkerMode.Once);
                yield return MainController.GetInstance().Wait(0.5f);

                AudioController.GetInstance().PlaySound(AudioController.GetInstance().elfAttack);
                GameObject.Destroy(hitlerDarkEffect);

                Elf king = kingObj.GetComponent<Elf>();
                king.GainDamage(2);
                king.RefreshLife();
            }

            // The enemy king receives +1 life and +1 attack under second-stamped names, with
            // orange "+1/+1" text.
            if (enemyKingObj != null)
            {
                AudioController.GetInstance().PlaySound(AudioController.GetInstance().powerUp02);
                GameObject yellowEnergyEffect = EffectController.GetInstance().GetEffect("YellowEnergyEffect");
                PositionTool.GetInstance().SetPositionA2B(yellowEnergyEffect, enemyKingObj);
                yield return MainController.GetInstance().Wait(0.15f);

                Elf enemyKing = enemyKingObj.GetComponent<Elf>();
                string currentTime = Mathf.FloorToInt(Time.time).ToString();
                enemyKing.AddBuff("HitlerMind_Life_" + currentTime, Attribute.Life, -1, 1);
                enemyKing.AddBuff("HitlerMind_Attack_" + currentTime, Attribute.Attack, -1, 1);
                MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1/+1", orange001, enemyKingObj));

                yield return MainController.GetInstance().Wait(0.5f);

                GameObject.Destroy(yellowEnergyEffect);
            }

            // The own king's death is checked last, so the enemy king's buff animation finishes
            // before any death sequence runs.
            if (kingObj != null)
            {
                Elf king = kingObj.GetComponent<Elf>();
                if(king.GetCurrentLife() <= 0)
                {
                    ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
                    yield return elfAction.DeadActionWithNewSkillProcess(king);
                }
            }

            yield return MainController.GetInstance().Wait(0.65f);
            GameObject.Destroy(explosionEffect);
            SetSkillFinished();
        }

        //僵尸回复
        public void ZombieHeal(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(ZombieHealEffect(parameters[0]));
        }

        public IEnumerator ZombieHealEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            // An elf with no life loss neither heals nor uses its once-only marker, so the skill
            // stays available until it is hurt.
            if (elf.GetLifeLoss() == 0)
            {
                SetSkillFinished();
                yield break;
            }

            if (elf.CheckBuffExist("ZombieHeal"))
            {
                SetSkillFinished();
                yield break;
            }

            // The value-0 "ZombieHeal" marker is added before the waits, so the skill can succeed
            // only once.
            elf.AddBuff("ZombieHeal", Attribute.Life, -1, 0);

            elf.PlayTouchAnimation();
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().zombieHeal);
            yield return MainController.GetInstance().Wait(0.25f);

            GameObject bloodPowerUpEffect = EffectController.GetInstance().GetEffect("BloodPowerUpEffect");
            PositionTool.GetInstance().SetPositionA2B(bloodPowerUpEffect, elfObj);

            yield return MainController.GetInstance().Wait(0.15f);

            // The loss is read again after the 0.4 s of animation, and the full amount is
            // restored: a loss of 4 gives RecoverLife(4) and "+4".
            int loss = elf.GetLifeLoss();
            elf.RecoverLife(loss);
            elf.RefreshLife();
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+" + loss.ToString(), green001, elfObj));
            yield return MainController.GetInstance().Wait(0.6f);

            GameObject.Destroy(bloodPowerUpEffect);
            SetSkillFinished();
        }

        //安琪拉回复
        public void AngelHeal(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(AngelHealEffect(parameters[0]));
        }

        public IEnumerator AngelHealEffect(GameObject elfobj)
        {
            Elf elf = elfobj.GetComponent<Elf>();

            // The reverse of ZombieHeal: the skill runs only when the caster has no life loss at
            // all.
            if (elf.GetLifeLoss() != 0)
            {
                SetSkillFinished();
                yield break;
            }

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            // Every elf on the board except the caster receives the heal, as returned by
            // GetAllElfInGroundExceptSelf.
            List<Elf> allElf = elfSkillRange.GetAllElfInGroundExceptSelf(elf);
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.GetCheckerboard();
            // The feather shower is placed on the grid at the middle column and highest row
            // indices from Config, not on any elf.
            GameObject topGrid = checkerboard.GetGridObject(Config.MiddleBattleBoardColumnIndex, Config.MaxBattleBoardRowIndex);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().wind);

            GameObject featherEffect = EffectController.GetInstance().GetEffect("FeatherShowerEffect");
            PositionTool.GetInstance().SetPositionA2B(featherEffect, topGrid);
            // A 2.5 s feather animation plays before any light or heal.
            yield return MainController.GetInstance().Wait(2.5f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().saintLight);

            for (int i = 0; i < allElf.Count; i++)
            {
                GameObject saintLightEffect = EffectController.GetInstance().GetEffect("SaintLightEffect");
                PositionTool.GetInstance().SetPositionA2B(saintLightEffect, allElf[i].gameObject);
                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), saintLightEffect, 0.75f);
            }

            yield return MainController.GetInstance().Wait(0.15f);

            for (int i = 0; i < allElf.Count; i++)
            {
                // Each elf in the list heals 1, with no check for current loss.
                allElf[i].RecoverLife(1);
                allElf[i].RefreshLife();
                MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", green001, allElf[i].gameObject));
            }

            yield return MainController.GetInstance().Wait(0.6f);
            GameObject.Destroy(featherEffect);

            SetSkillFinished();
        }

        //幽灵杀
        public void GhostKill(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(GhostKillEffect(parameters[0]));
        }

        public IEnumerator GhostKillEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;

            // "GhostKill" is a value-0 marker added before the explosion, making this a once-only
            // skill.
            if (elf.CheckBuffExist("GhostKill"))
            {
                SetSkillFinished();
                yield break;
            }

            elf.AddBuff("GhostKill", Attribute.Life, -1, 0);
            // Neighbouring enemies are gathered right after the marker, 0.65 s before the damage
            // lands.
            List<Elf> neighbourEnemy = elfSkillRange.GetAllNeighbourEnemy(elf);

            GameObject evilSkullEffect = EffectController.GetInstance().GetEffect("EvilSkullExplosion");
            PositionTool.GetInstance().SetPositionA2B(evilSkullEffect, elfObj);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().darkEvilBlast);

            yield return MainController.GetInstance().Wait(0.65f);

            // 1 damage each, then the usual pause and in-order death handling.
            for(int i =0;i< neighbourEnemy.Count; i++)
            {
                neighbourEnemy[i].GainDamage(1);
                neighbourEnemy[i].RefreshLife();
            }

            if(neighbourEnemy.Count>0)
                yield return MainController.GetInstance().Wait(0.25f);

            for (int i = 0; i < neighbourEnemy.Count; i++)
            {
                if (neighbourEnemy[i].GetCurrentLife() <= 0)
                    yield return elfAction.DeadActionWithNewSkillProcess(neighbourEnemy[i]); 
            }

            yield return MainController.GetInstance().Wait(0.6f);

            GameObject.Destroy(evilSkullEffect);
            SetSkillFinished();
        }

        //北风吹起时
        public void NorthWindGrow(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(NorthWindGrowEffect(parameters[0]));
        }

        public IEnumerator NorthWindGrowEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            // "NorthWindGrow_Life" is a fixed name and serves as the once-only check. It is added
            // only after the 1 s wind effect.
            if (elf.CheckBuffExist("NorthWindGrow_Life"))
            {
                SetSkillFinished();
                yield break;
            }
            
            elf.PlayTouchAnimation();

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().blizzardWind);
            GameObject northWind = EffectController.GetInstance().GetEffect("NorthWindEffect");
            PositionTool.GetInstance().SetPositionA2B(northWind, elfObj);

            yield return MainController.GetInstance().Wait(1f);

            // +1 life and +1 attack under fixed names, with no refresh calls after them.
            elf.AddBuff("NorthWindGrow_Life", Attribute.Life, -1, 1);
            elf.AddBuff("NorthWindGrow_Attack", Attribute.Attack, -1, 1);

            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1/+1", orange001, elfObj));

            yield return MainController.GetInstance().Wait(0.6f);

            GameObject.Destroy(northWind);

            SetSkillFinished();
        }

        //太阳升起时
        public void SunRiseBuff(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(SunRiseBuffEffect(parameters[0]));
        }

        public IEnumerator SunRiseBuffEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            // Every ally except the caster, as returned by GetAllAllianceExceptSelf, taken before
            // the 1.6 s sunrise effect.
            List<Elf> allAlliance = elfSkillRange.GetAllAllianceExceptSelf(elf);

            elf.PlayTouchAnimation();

            GameObject sunRiseEffect = EffectController.GetInstance().GetEffect("SunRiseEffect");
            PositionTool.GetInstance().SetPositionA2B(sunRiseEffect, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().sunWind);

            yield return MainController.GetInstance().Wait(1.6f);

            for (int i = 0; i < allAlliance.Count; i++)
            {
                GameObject smallHealEffect = EffectController.GetInstance().GetEffect("YellowEnergyEffect");
                PositionTool.GetInstance().SetPositionA2B(smallHealEffect, allAlliance[i].gameObject);
                ObjectTool.GetInstance().DestroyAfterTime(MainController.GetInstance(), smallHealEffect, 0.65f);
            }

            // Two separate count checks guard the sound and the 0.2 s pause, so an empty list
            // skips both and goes straight to the 0.6 s tail.
            if (allAlliance.Count > 0)
            {
                AudioController.GetInstance().PlaySound(AudioController.GetInstance().powerUp02);
            }

            if (allAlliance.Count > 0)
                yield return MainController.GetInstance().Wait(0.2f);

            // One stamp shared by all allies. Each gets +1 attack with third argument 7, and no
            // RefreshAttack call.
            int t = Mathf.FloorToInt(Time.time);

            for (int i = 0; i < allAlliance.Count; i++)
            {
                allAlliance[i].AddBuff("SunRiseBuff" + t.ToString(), Attribute.Attack, 7, 1);
                MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+1", orange001, allAlliance[i].gameObject));
            }

            yield return MainController.GetInstance().Wait(0.6f);
            GameObject.Destroy(sunRiseEffect);

            SetSkillFinished();
        }

        //渔夫
        public void FisherManBuff(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(FisherManBuffEffect(parameters[0]));
        }

        public IEnumerator FisherManBuffEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().powerUp03);

            GameObject fishBuffEffect = EffectController.GetInstance().GetEffect("FishBuffEffect");
            PositionTool.GetInstance().SetPositionA2B(fishBuffEffect, elfObj);

            yield return MainController.GetInstance().Wait(0.2f);

            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+2/+2", orange001, elfObj));

            // Fixed names with third argument 11 give +2 life and +2 attack. With no existence
            // check, a repeat cast adds buffs under the same names again, with whatever effect
            // AddBuff has on duplicates.
            elf.AddBuff("FisherManBuff_Life", Attribute.Life, 11, 2);
            elf.AddBuff("FisherManBuff_Attack", Attribute.Attack, 11, 2);
            elf.RefreshLife();
            elf.RefreshAttack();

            yield return MainController.GetInstance().Wait(0.6f);
            GameObject.Destroy(fishBuffEffect);

            SetSkillFinished();
        }

        //斧子减生命和攻击力
        public void AxeWeak(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(AxeWeakEffect(parameters[0]));
        }

        public IEnumerator AxeWeakEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            // The debuff starts at -1 for a first cast.
            int decrease = -1;

            // On repeat casts the stored value drops by one more and is clamped at -5. A value of
            // -3 becomes -4, and a value of -5 would give -6 and stays -5.
            if (elf.CheckBuffExist("AxeWeak"))
            {
                BattleElfBuffData debuffData = elf.GetBuffDataByName("AxeWeak");
                decrease = debuffData.value - 1;

                if (decrease < -5)
                    decrease = -5;
            }

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().debuff01);

            GameObject redDebuffEffect = EffectController.GetInstance().GetEffect("RedDebuffEffect");
            PositionTool.GetInstance().SetPositionA2B(redDebuffEffect, elfObj);

            yield return MainController.GetInstance().Wait(0.2f);

            // An existing debuff is replaced with the new total, not stacked. A first cast adds it
            // under the fixed name "AxeWeak".
            if (elf.CheckBuffExist("AxeWeak"))
            {
                elf.ReplaceBuff("AxeWeak", Attribute.Attack, -1, decrease);
            }
            else
                elf.AddBuff("AxeWeak", Attribute.Attack, -1, decrease);

            elf.RefreshAttack();
            // The text always shows "-1", including casts where the clamp holds the value at -5.
            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("-1", orange001, elfObj));

            yield return MainController.GetInstance().Wait(0.7f);
            GameObject.Destroy(redDebuffEffect);

            SetSkillFinished();
        }

        //狮子增加攻击力
        public void LionBuff(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(LionBuffEffect(parameters[0]));
        }

        public IEnumerator LionBuffEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().saintLight02);

            GameObject lightCircleEffect = EffectController.GetInstance().GetEffect("LightCircleEffect");
            PositionTool.GetInstance().SetPositionA2B(lightCircleEffect, elfObj);

            yield return MainController.GetInstance().Wait(0.2f);

            int t = Mathf.FloorToInt(Time.time);
            // Second-stamped name with third argument 7, giving +3 attack per cast. There is no
            // RefreshAttack call here.
            elf.AddBuff("LionBuff" + t.ToString(), Attribute.Attack, 7, 3);

            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+3", orange001, elfObj));

            yield return MainController.GetInstance().Wait(0.7f);
            SetSkillFinished();
        }

        //疯牛增加攻击力
        public void MadHeadBuff(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(MadHeadBuffEffect(parameters[0]));
        }

        public IEnumerator MadHeadBuffEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            // Random ally, hurt or not. Null ends the skill before any animation.
            Elf randomElf = elfSkillRange.GetRandomAlliance(elf);

            if (randomElf == null)
            {
                SetSkillFinished();
                yield break;
            }

            elf.PlayTouchAnimation();
            yield return MainController.GetInstance().Wait(0.2f);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().shootSomething003);

            GameObject madHeadOrb = EffectController.GetInstance().GetEffect("MadHeadOrbEffect");
            PositionTool.GetInstance().SetPositionA2B(madHeadOrb, elfObj);

            madHeadOrb.GetComponent<SplineWalker>().MoveLinear(elfObj, randomElf.gameObject, false, 0.5f, SplineWalkerMode.Once);
            yield return MainController.GetInstance().Wait(0.5f);

            GameObject.Destroy(madHeadOrb);

            GameObject yellowEnergyEffect = EffectController.GetInstance().GetEffect("YellowEnergyEffect");
            PositionTool.GetInstance().SetPositionA2B(yellowEnergyEffect, randomElf.gameObject);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().powerUp02);

            yield return MainController.GetInstance().Wait(0.2f);
            int t = Mathf.FloorToInt(Time.time);
            // +2 attack to the ally under a second-stamped name, after the orb lands and a 0.2 s
            // pause.
            randomElf.AddBuff("MadHeadBuff" + t.ToString(), Attribute.Attack, -1, 2);

            MainController.GetInstance().StartCoroutine(FlowTextFrontController.GetInstance().ShowFlowText("+2", orange001, randomElf.gameObject));

            yield return MainController.GetInstance().Wait(0.65f);

            GameObject.Destroy(yellowEnergyEffect);
            SetSkillFinished();
        }

        //章鱼杀
        public void TakoKill(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(TakoKillEffect(parameters[0], parameters[1]));
        }

        public IEnumerator TakoKillEffect(GameObject attackingObj, GameObject attackedObj)
        {
            // A null attacked object ends the skill, so this skill runs even when called without a
            // live target.
            if(attackedObj == null)
            {
                SetSkillFinished();
                yield break;
            }

            Elf attackedElf = attackedObj.GetComponent<Elf>();

            // The kill applies only to targets whose current attack is 2 or less.
            if(attackedElf.GetCurrentAttack() > 2)
            {
                SetSkillFinished();
                yield break;
            }

            Elf attackingElf = attackingObj.GetComponent<Elf>();

            yield return MainController.GetInstance().Wait(0.35f);

            PositionData attackedPos = attackedElf.GetPosition();
            PositionData attackingPos = attackingElf.GetPosition();

            // The punch is aimed at the target's grid cell.
            attackingElf.PlayPunchAnimation(attackedPos.x, attackedPos.y);
            yield return MainController.GetInstance().Wait(0.15f);

            GameObject darkCloudEffect = EffectController.GetInstance().GetEffect("DarkCloudEffect");
            PositionTool.GetInstance().SetPositionA2B(darkCloudEffect, attackedObj);
            AudioController.GetInstance().PlaySound(AudioController.GetInstance().elfAttack);
            yield return MainController.GetInstance().Wait(0.25f);

            // 999 damage with the normal damage call, then a life refresh. No death sequence is
            // run here.
            attackedElf.GainDamage(999);
            attackedElf.RefreshLife();

            yield return MainController.GetInstance().Wait(0.5f);
            GameObject.Destroy(darkCloudEffect);

            SetSkillFinished();
        }

        //直升机炸弹
        public void HelicopterBomb(GameObject[] parameters)
        {
            SetSkillStart();
            MainController controller = MainController.GetInstance();
            controller.StartCoroutine(HelicopterBombEffect(parameters[0]));
        }

        public IEnumerator HelicopterBombEffect(GameObject elfObj)
        {
            Elf elf = elfObj.GetComponent<Elf>();
            ElfSkillRange elfSkillRange = MainController.GetInstance().battleMenu.elfSkillRange;
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
            // The neighbouring enemies are collected before the once-only check, so the list is
            // built even when the skill then exits.
            List<Elf> allNeighbourElf = elfSkillRange.GetAllNeighbourEnemy(elf);

            if (elf.CheckBuffExist("HelicopterBomb"))
            {
                SetSkillFinished();
                yield break;
            }

            // A value-0 attack buff under a fixed name is the once-only marker for this skill.
            elf.AddBuff("HelicopterBomb", Attribute.Attack, -1, 0);

            elf.PlayTouchAnimation();
            yield return MainController.GetInstance().Wait(0.25f);

            GameObject nukeEffct = EffectController.GetInstance().GetEffect("NukeExplosion");
            PositionTool.GetInstance().SetPositionA2B(nukeEffct, elfObj);

            AudioController.GetInstance().PlaySound(AudioController.GetInstance().bigExplosion);

            yield return MainController.GetInstance().Wait(0.15f);

            for (int i = 0; i < allNeighbourElf.Count; i++)
            {
                // 3 damage to each neighbouring enemy, the largest area damage among these skills,
                // then the usual pause and death pass.
                allNeighbourElf[i].GainDamage(3);
                allNeighbourElf[i].RefreshLife();
            }

            if (allNeighbourElf.Count > 0)
                yield return MainController.GetInstance().Wait(0.25f);

            for (int i = 0; i < allNeighbourElf.Count; i++)
            {
                if (allNeighbourElf[i].GetCurrentLife() <= 0)
                    yield return elfAction.DeadActionWithNewSkillProcess(allNeighbourElf[i]);
            }

            yield return MainController.GetInstance().Wait(0.6f);
            SetSkillFinished();
        }

        //抽蓝
        public void DrawMana(GameObject[] parameters)
        {
            // Only the busy flag is set here; no coroutine is started by this method.
            SetSkillStart();
        }

        private IEnumerator DrawManaEffect(GameObject attackingElfObj, GameObject attackedElfObj, GameObject targetGridObj)
        {
            yield return MainController.GetInstance().Wait(0.3f);
            SetSkillFinished();
        }

        /// <summary>
        /// A single GameObject named "NoSkillProcessTag", created when the class is first
        /// initialized and shared by all ElfSkill instances through this static field.
        /// </summary>
        public static GameObject NoSkillProcessTag = new GameObject("NoSkillProcessTag");
    }
}
