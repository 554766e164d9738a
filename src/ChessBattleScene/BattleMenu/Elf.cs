/*
 * Shows one elf on the battle board and passes its actions on. Life, attack, knock-out state,
 * position and buffs are not kept here. They are read from and written to BattleElfDataController
 * under the (team, index) pair, while base values come from ElfDataController by type id.
 * RefreshAsBlueTeam or RefreshAsRedTeam sets the team and then calls Refresh, which loads the
 * index, sprite, position and numbers; every later lookup depends on that order. Input goes
 * through a Pre*To method, which stores one pending target and shows a preview, then through the
 * matching *To method, which stops timers, sends the move in PvP on the blue turn, locks the elf
 * and starts an ElfAction coroutine. Life and buff changes end in LaunchLifeChangeSkillTrigger, so
 * a SelfLifeChange skill reacts to them.
 */
using Common.Datacache;
using Common.Elf_Chess;
using Common.FlowText;
using Common.Network;
using Common.Tool;
using PrepareScene;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ChessBattleScene.BattleMenu
{
    public class Elf : MonoBehaviour
    {
        public GameObject elfIcon;
        public GameObject attackIcon;
        public GameObject attackValue;
        public GameObject lifeValue;
        public GameObject lifeIcon;
        public GameObject teamMark;      // 红/蓝方标记
        /// <summary>
        /// Whether this object is active is itself the operable flag: IsOperable reads it, and
        /// every range getter returns an empty list while it is off.
        /// </summary>
        public GameObject operableMark;  // 是否可操作
        public GameObject selectMark;    // 是否被选中
        /// <summary>
        /// Turned on over a punch target by the attacker's PrePunchTo and turned off again by
        /// CloseAllMark.
        /// </summary>
        public GameObject preSelectMark; // 预选择动画

        /// <summary>
        /// Tinted green for the blue team and red for the red team by the RefreshAs* methods.
        /// </summary>
        public GameObject operateLight;  // 可选中光效

        public Sprite blueMarkSprite;    // 蓝色阵营图片
        public Sprite redMarkSprite;     // 红色阵营图片

        private Color blueColor = new Color(228 / 255.0f, 255 / 255.0f, 255 / 255.0f);  // 蓝方颜色
        private Color redColor = new Color(255 / 255.0f, 229 / 255.0f, 237 / 255.0f); // 红方颜色

        /// <summary>
        /// One-way flags: the Record methods only set them to true and nothing in this class clears
        /// them.
        /// </summary>
        private bool hasTouchdown;       // 是否已经完成进球
        private bool hasReturn;          // 是否已经完成回城
        /// <summary>
        /// Changed only through SetComboJumpAttacking and read through IsComboJumpAttacking.
        /// </summary>
        private bool comboJumpAttacking; // 是否已经进行过一次连跳

        // 以下点位数据在渲染界面前清空
        private PositionData preMovePosition;   // 预移动到的位置
        /// <summary>
        /// After a Pre*To call at most one of the three pending targets is non-null, because each
        /// of those methods clears all three before storing its own. Actions and unselecting clear
        /// them again.
        /// </summary>
        private PositionData prePunchPosition;  // 预攻击到的位置
        private PositionData preJumpPosition;   // 预跳跃到的位置

        private bool isKing;             // 是否为国王
        private Team team;               // 所属阵营
        /// <summary>
        /// Together with team, this is the key for every lookup in BattleElfDataController. Refresh
        /// sets it, while team is set only by RefreshAsBlueTeam or RefreshAsRedTeam.
        /// </summary>
        private int index;               // 球员序号

        /*
         * 返回该精灵在本局内的序号
         */
        public int GetIndex()
        {
            return this.index;
        }

        /*
         * 返回该精灵所属队伍
         */
        public Team GetTeam()
        {
            return this.team;
        }

        /*
         * 返回该精灵为国王
         */
        public bool IsKing()
        {
            return this.isKing;
        }

        /* 
        * 检查该精灵已经完成进球 
        */
        public bool IsAlreadyTouchdown()
        {
            return this.hasTouchdown;
        }

        /*
         * 记录该精灵已经完成进球 
         */
        public void RecordTouchdown()
        {
            this.hasTouchdown = true;
        }

        /* 
        * 检查该精灵已经回城 
        */
        public bool IsAlreadyReturn()
        {
            return this.hasReturn;
        }

        /*
         * 记录该精灵已经回城
         */
        public void RecordReturn()
        {
            this.hasReturn = true;
        }

        /*
         * 获取精灵的某属性（生命、攻击等）当前状况
         * @param attribute - 某属性的枚举值
         * @param includeBuff - 是否包含增益效果
         */
        public int GetAttribute(Attribute attribute, bool includeBuff)
        {
            // The base value comes from the elf type's static table. With includeBuff, the buff
            // value the controller returns for that attribute is added, so base attack 3 with a +2
            // buff gives 5, or 3 without buffs.
            BattleElfData battleElfData = BattleElfDataController.GetInstance().GetElfDataByIndex(team, index);
            int elfTypeId = battleElfData.typeId;
            int attributeValue = ElfDataController.GetInstance().GetAttributeValue(attribute, elfTypeId);

            if (includeBuff)
            {
                int buffValue = BattleElfDataController.GetInstance().GetBuff(team, index, attribute);
                attributeValue += buffValue;
            }

            return attributeValue;
        }

        /*
         * 获取精灵当前生命值
         */
        public int GetCurrentLife()
        {
            // Current life is the buffed maximum minus the stored loss, clamped at zero. Base 5
            // with a +2 life buff and a loss of 3 gives 4; a loss of 9 gives 0 rather than -2.
            BattleElfData battleElfData = BattleElfDataController.GetInstance().GetElfDataByIndex(team, index);
            int lifeLoss = battleElfData.hpLoss;
            int maxLife = GetAttribute(Attribute.Life, true);

            int curLife = maxLife - lifeLoss;

            if (curLife < 0) // 生命值不为负数
            {
                return 0;
            }

            return curLife;
        }

        /*
         * 获取精灵当前攻击力
         */
        public int GetCurrentAttack()
        {
            BattleElfData battleElfData = BattleElfDataController.GetInstance().GetElfDataByIndex(team, index);
            // Uses the buffed attack. A debuff that pushes it below zero is reported as 0, so base
            // 2 with a -3 buff gives 0.
            int attack = GetAttribute(Attribute.Attack, true);

            if (attack < 0) // 攻击力不为负数
            {
                return 0;
            }

            return attack;
        }

        /*
         * 返回是否进行过连跳
         */
        public bool IsComboJumpAttacking()
        {
            return this.comboJumpAttacking;
        }

        /*
         * 精灵可操作
         */
        public void SetOperable(bool operable)
        {
            // Whether operableMark is visible is the state itself, so hiding it makes IsOperable
            // false and empties every range.
            this.operableMark.SetActive(operable);
        }

        /*
         * 显示精灵正常效果
         */
        public void ShowNormalEffect()
        {
            // A white tint leaves the sprites in their own colours, because a UI Image multiplies
            // its sprite by this colour. The wait and unoperable variants darken the same four
            // images with greys of 230 and 200.
            Color color = new Color(1.0f, 1.0f, 1.0f);
            this.elfIcon.GetComponent<Image>().color = color;
            this.teamMark.GetComponent<Image>().color = color;
            this.attackIcon.GetComponent<Image>().color = color;
            this.lifeIcon.GetComponent<Image>().color = color;
        }

        /*
         * 显示等待对方回合结束效果
         */
        public void ShowWaitForEnemyTurnEffect()
        {
            Color color = new Color(230.0f / 255.0f, 230.0f / 255.0f, 230.0f / 255.0f);
            this.elfIcon.GetComponent<Image>().color = color;
            this.teamMark.GetComponent<Image>().color = color;
            this.attackIcon.GetComponent<Image>().color = color;
            this.lifeIcon.GetComponent<Image>().color = color;
        }

        /*
         * 显示精灵不可操作效果
         */
        public void ShowUnoperableEffect()
        {
            Color color = new Color(200.0f / 255.0f, 200.0f / 255.0f, 200.0f / 255.0f);
            this.elfIcon.GetComponent<Image>().color = color;
            this.teamMark.GetComponent<Image>().color = color;
            this.attackIcon.GetComponent<Image>().color = color;
            this.lifeIcon.GetComponent<Image>().color = color;
        }

        /*
         * 显示精灵可操作效果
         */
        public void ShowOperableEffect()
        {
            // The operable look is the same as the normal look; the operable state is shown by
            // operableMark, not by a tint.
            ShowNormalEffect();
        }

        /*
         * 判断精灵是否可操作
         */
        public bool IsOperable()
        {
            return operableMark.activeSelf;
        }

        /*
         * 击倒精灵
         */
        public void SetKnockOut(bool knockOut)
        {
            BattleElfData battleElfData = BattleElfDataController.GetInstance().GetElfDataByIndex(team, index);
            // Writes straight into the shared battle data, so GetIsKnockOut, GetDeckIndex and
            // Refresh all see the change at once.
            battleElfData.isKonckOut = knockOut;
        }

        /*
         * 判断精灵是否被击倒
         */
        public bool GetIsKnockOut()
        {
            BattleElfData battleElfData = BattleElfDataController.GetInstance().GetElfDataByIndex(team, index);
            return battleElfData.isKonckOut;
        }

        /*
         * 判断该精灵是否受伤
         */
        public bool IsHurt()
        {
            BattleElfData battleElfData = BattleElfDataController.GetInstance().GetElfDataByIndex(team, index);

            // Any loss counts, even when a life buff keeps current life above the unbuffed
            // maximum.
            if (battleElfData.hpLoss > 0)
            {
                return true;
            }

            return false;
        }

        /*
         * 获取被击倒精灵的卡组序号，未被击倒时返回-1
         */
        public int GetDeckIndex()
        {
            BattleElfData battleElfData = BattleElfDataController.GetInstance().GetElfDataByIndex(team, index);

            // -1 marks an elf that is still on the board; only knocked-out elves report their deck
            // slot.
            if (battleElfData.isKonckOut)
            {
                return battleElfData.deckIndex;
            }
            else
            {
                return -1;
            }
        }

        /*
         * 获取精灵类型编号
         */
        public int GetTypeId()
        {
            BattleElfData battleElfData = BattleElfDataController.GetInstance().GetElfDataByIndex(team, index);

            return battleElfData.typeId;
        }

        /*
         * 获取损失的生命值
         */
        public int GetLifeLoss()
        {
            BattleElfData battleElfData = BattleElfDataController.GetInstance().GetElfDataByIndex(team, index);

            return battleElfData.hpLoss;
        }

        /*
         * 刷新精灵显示
         */
        public void Refresh(BattleElfData battleElfData)
        {
            // Marks and pending targets are cleared first, so a refreshed elf never keeps a
            // selection or preview from its earlier state.
            this.CloseAllMark();
            this.ClearStoredTarget();

            // index must be set before any lookup below, and team must already be set, which is
            // why callers go through RefreshAsBlueTeam or RefreshAsRedTeam.
            this.index = battleElfData.index;

            Common.Elf_Chess.ElfData data = ElfDataController.GetInstance().GetElfData(battleElfData.typeId);
            Sprite sprite = Common.AssetsBundleManager.ElfAssetsBundle.GetBundle().LoadAsset<Sprite>(data.imagePath);

            this.elfIcon.GetComponent<Image>().sprite = sprite;

            // A knocked-out elf is not placed on a cell, and its stored position is left as it is.
            if (!battleElfData.isKonckOut)
            {
                SetPosition(battleElfData.position.x, battleElfData.position.y);
            }

            if (battleElfData.typeId == (int)ElfType.King)
            {
                this.isKing = true;
            }
            else
            {
                this.isKing = false;
            }

            // In PvP the animator runs on unscaled time, so its clips play at normal speed
            // whatever Time.timeScale is.
            if (DataController.GetInstance().IsAnyPvPMode())
            {
                GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime; // 计时器不受影响
            }

            // 生命改变
            this.LaunchLifeChangeSkillTrigger();
            // The skill call above runs before these two refreshes, so the numbers are drawn after
            // it returns.
            this.RefreshLife();
            this.RefreshAttack();
        }

        /*
         * 更新生命数值
         * 公式：当前生命 = 总生命 - 生命消耗 + 增益
         */
        public void RefreshLife()
        {
            // Colour rule: any loss shows the value in light red; otherwise a value above the
            // unbuffed maximum shows in green; otherwise it is plain. Base 5 with a +2 buff and no
            // loss shows green 7. With a loss of 1 it shows red 6, because loss is checked first.
            int maxLife = GetAttribute(Attribute.Life, false);
            int curLife = GetCurrentLife();
            int lifeLoss = GetLifeLoss();

            if (lifeLoss > 0)
            {
                this.lifeValue.GetComponent<Text>().text = "<color=#ff9b9bff>" + curLife + "</color>";
            }
            else if (curLife > maxLife)
            {
                this.lifeValue.GetComponent<Text>().text = "<color=#50ff50ff>" + curLife + "</color>";
            }
            else
            {
                this.lifeValue.GetComponent<Text>().text = curLife.ToString();
            }
        }

        /*
         * 更新攻击数值
         * 公式：当前攻击 = 总攻击 + 增益
         */
        public void RefreshAttack()
        {
            // Compares the unbuffed attack with the buffed, clamped one. Base 3 with +1 shows
            // green 4, with -1 shows red 2, and with no buff shows plain 3.
            int attack = GetAttribute(Attribute.Attack, false);
            int curAttack = GetCurrentAttack();

            if (attack == curAttack)
            {
                this.attackValue.GetComponent<Text>().text = curAttack.ToString();
            }
            else if (attack < curAttack)
            {
                this.attackValue.GetComponent<Text>().text = "<color=#50ff50ff>" + curAttack.ToString() + "</color>";
            }
            else if (attack > curAttack)
            {
                this.attackValue.GetComponent<Text>().text = "<color=#ff9b9bff>" + curAttack.ToString() + "</color>";
            }
        }

        /*
         * 刷新精灵显示（蓝方）
         */
        public void RefreshAsBlueTeam(BattleElfData battleElfData)
        {
            this.team = Team.Blue;
            this.teamMark.GetComponent<Image>().sprite = blueMarkSprite;
            this.operateLight.GetComponent<Image>().color = new Color(112 / 255.0f, 255 / 255.0f, 112 / 255.0f);

            Refresh(battleElfData);
        }

        /*
         * 刷新精灵显示（红方）
         */
        public void RefreshAsRedTeam(BattleElfData battleElfData)
        {
            this.team = Team.Red;
            this.teamMark.GetComponent<Image>().sprite = redMarkSprite;
            this.operateLight.GetComponent<Image>().color = new Color(255 / 255.0f, 112 / 255.0f, 112 / 255.0f);

            Refresh(battleElfData);
        }

        /*
         * 设置是否为连跳操作
         */
        public void SetComboJumpAttacking(bool combo)
        {
            comboJumpAttacking = combo;
        }

        /*
         * 获取精灵位置
         */
        public PositionData GetPosition()
        {
            // Returns a clone, so callers can change its coordinates without altering the stored
            // position. A null from the controller is passed through; the Pre*To methods treat it
            // as a dead elf.
            PositionData positionData = BattleElfDataController.GetInstance().GetElfPositionByIndex(team, index);
            if (positionData == null)
            {
                return null;
            }

            return (PositionData)positionData.Clone();
        }

        /*
         * 设置精灵位置
         */
        public void SetPosition(int x, int y)
        {
            // The grid cell gives the screen location. The elf is first moved into the group for
            // row y, then aligned to the cell, and only then are the new coordinates stored, so
            // board data and display match.
            Checkerboard checkerboard = MainController.GetInstance().battleMenu.checkerboard.GetComponent<Checkerboard>();
            GameObject cell = checkerboard.GetGridObject(x, y);

            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            elfGroup.SetElfToSpecificGroup(gameObject, y);
            PositionTool.GetInstance().SetPositionA2B(gameObject, cell);
            BattleElfDataController.GetInstance().SetElfPositionByIndex(team, index, x, y);
        }

        /*
         * 播放攻击动画，根据(x, y)决定攻击方向
         */
        public void PlayPunchAnimation(int x, int y)
        {
            // Direction is the target relative to this elf, with larger y counted as up. The same
            // column picks Top or Bottom; otherwise the signs of the x and y differences pick one
            // of four diagonals. From (2,2), a target at (3,3) plays AttackRightTop and (2,1)
            // plays AttackBottom. A target on the same cell plays nothing, and one in the same row
            // but another column matches no branch and also plays nothing.
            PositionData position = GetPosition();
            if (position.x == x && position.y == y)
            {
                return;
            }

            if (position.x == x && position.y > y)
            {
                GetComponent<Animator>().Play("AttackBottom");
                return;
            }
            else if (position.x == x && position.y < y)
            {
                GetComponent<Animator>().Play("AttackTop");
                return;
            }

            if (position.y < y)  // 目标位于上方
            {
                if (position.x < x)
                {
                    GetComponent<Animator>().Play("AttackRightTop");
                }
                if (position.x > x)
                {
                    GetComponent<Animator>().Play("AttackLeftTop");
                }
            }
            if (position.y > y)  // 目标位于下方
            {
                if (position.x < x)
                {
                    GetComponent<Animator>().Play("AttackRightBottom");
                }
                if (position.x > x)
                {
                    GetComponent<Animator>().Play("AttackLeftBottom");
                }
            }
        }

        /*
         * 播放跳跃动画
         */
        public void PlayJumpAnimation()
        {
            GetComponent<Animator>().Play("Jump");
        }

        /*
         * 播放移动动画
         */
        public void PlayMoveAnimation()
        {
            GetComponent<Animator>().Play("Move");
        }

        /*
         * 播放死亡动画
         */
        public void PlayDeadAnimation()
        {
            GetComponent<Animator>().Play("Dead");
        }

        /*
         * 获取死亡动画时间
         */
        public float GetDeadAnimationTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(GetComponent<Animator>(), "Dead");
        }

        /*
         * 检查该精灵是否存在某个buff
         */
        public bool CheckBuffExist(string name)
        {
            // A null list and an empty list both mean no buff; otherwise names are compared
            // exactly.
            BattleElfBuffData[] buffs = BattleElfDataController.GetInstance().GetAllBuffData(team, index);
            if (buffs == null || buffs.Length == 0)
            {
                return false;
            }

            for (int i = 0; i < buffs.Length; i++)
            {
                if (buffs[i].name == name)
                {
                    return true;
                }
            }

            return false;
        }

        /*
         * 覆盖一个buff（不触发相应精灵技能）
         */
        public void ReplaceBuffWithoutTrigger(string name, Attribute attribute, int time, int value)
        {
            // Builds a new buff record and passes it to the controller's ReplaceBuff. It then
            // redraws only the text of the attribute it touched.
            BattleElfBuffData buff = new BattleElfBuffData();
            buff.attribute = attribute;
            buff.time = time;
            buff.value = value;
            buff.name = name;

            BattleElfDataController.GetInstance().ReplaceBuff(team, index, buff);

            if (attribute == Attribute.Attack)
            {
                this.RefreshAttack();
            }
            else if (attribute == Attribute.Life)
            {
                this.RefreshLife();
            }
        }

        /*
         * 覆盖一个buff，触发相应精灵技能
         */
        public void ReplaceBuff(string name, Attribute attribute, int time, int value)
        {
            // The skill trigger runs for every attribute, not only Life.
            this.ReplaceBuffWithoutTrigger(name, attribute, time, value);

            // 生命改变，发动技能
            this.LaunchLifeChangeSkillTrigger();
        }

        /*
         * 添加一个buff（不触发相应技能）
         */
        public void AddBuffWithoutTrigger(string name, Attribute attribute, int time, int value)
        {
            // Same as ReplaceBuffWithoutTrigger, but goes through the controller's SetBuff instead
            // of ReplaceBuff.
            BattleElfBuffData buff = new BattleElfBuffData();
            buff.attribute = attribute;
            buff.time = time;
            buff.value = value;
            buff.name = name;

            BattleElfDataController.GetInstance().SetBuff(team, index, buff);

            if (attribute == Attribute.Attack)
            {
                this.RefreshAttack();
            }
            else if (attribute == Attribute.Life)
            {
                this.RefreshLife();
            }
        }

        /*
         * 添加一个buff， 触发相应技能
         */
        public void AddBuff(string name, Attribute attribute, int time, int value)
        {
            // As with ReplaceBuff, the trigger runs whatever attribute was changed.
            this.AddBuffWithoutTrigger(name, attribute, time, value);

            // 生命改变，发动技能
            this.LaunchLifeChangeSkillTrigger();
        }

        /*
         * 减少一个精灵所有buff的剩余时间（不触发技能）
         */
        public void DecreaseBuffTimeWithourTrigger()
        {
            // Only the stored buff timers change here; neither the life text nor the attack text
            // is redrawn.
            BattleElfDataController.GetInstance().DecreaseElfBuffTime(team, index);
        }

        /*
         * 减少一个精灵所有buff的剩余时间，触发技能（若有生命改变）
         */
        public void DecreaseBuffTime()
        {
            this.DecreaseBuffTimeWithourTrigger();
            this.LaunchLifeChangeSkillTrigger();
        }

        /*
         * 根据buff name获取精灵buff
         */
        public BattleElfBuffData GetBuffDataByName(string name)
        {
            // Returns a clone of the first buff whose name matches, so edits to it do not reach
            // the stored buff. Returns null when none matches.
            BattleElfBuffData[] buffs = BattleElfDataController.GetInstance().GetAllBuffData(team, index);

            for (int i = 0; i < buffs.Length; i++)
            {
                if (buffs[i].name == name)
                {
                    return (BattleElfBuffData)buffs[i].Clone();
                }
            }

            return null;
        }

        /*
         * 设置精灵透明度
         */
        public void SetAlpha(float alpha)
        {
            // CanvasGroup alpha fades the whole piece, children included.
            GetComponent<CanvasGroup>().alpha = alpha;
        }

        /*
         * 获取精灵当前透明度
         */
        public float GetAlpha()
        {
            return GetComponent<CanvasGroup>().alpha;
        }

        /*
         * 获取精灵技能触发条件
         */
        public SkillTrigger GetSkillTrigger()
        {
            // Skill data belongs to the elf type, so all elves of one type share the same trigger
            // and function name.
            int typeId = GetTypeId();
            Common.Elf_Chess.ElfData data = ElfDataController.GetInstance().GetElfData(typeId);

            return data.skillTrigger;
        }

        /*
         * 获取精灵技能函数名
         */
        public string GetSkillFuncName()
        {
            int typeId = GetTypeId();
            Common.Elf_Chess.ElfData data = ElfDataController.GetInstance().GetElfData(typeId);

            return data.skillFunc;
        }

        /*
         * 如果触发条件为SelfLifeChange,发动
         */
        public void LaunchLifeChangeSkillTrigger()
        {
            SkillTrigger skillTrigger = GetSkillTrigger();
            // Only SelfLifeChange skills fire here. The skill gets this elf in the first slot,
            // null in the second and 0.0f as its last argument.
            if (skillTrigger == SkillTrigger.SelfLifeChange)
            {
                ElfSkill elfSkill = MainController.GetInstance().battleMenu.elfSkill;
                string funcName = GetSkillFuncName();

                elfSkill.Excute(funcName, new GameObject[]{this.gameObject, null}, 0.0f);
            }
        }


        /*
         * 记录预移动到位置
         */
        public void PreMoveTo(int x, int y)
        {
            // If the controller has no position for this elf, nothing is stored or shown.
            PositionData positionData = BattleElfDataController.GetInstance().GetElfPositionByIndex(team, index);

            if (positionData == null) // 已死亡
            {
                return;
            }

            this.ClearStoredTarget();

            // A ghost copy of this elf's sprite is placed on the target cell as a preview of the
            // move.
            PreElfGroup preElfGroup = MainController.GetInstance().battleMenu.preElfGroup.GetComponent<PreElfGroup>();
            preElfGroup.Active();
            preElfGroup.SetPreElfIcon(elfIcon.GetComponent<Image>().sprite);
            preElfGroup.SetPreElfPosition(x, y);

            this.preMovePosition = new PositionData(x, y);
        }

        /*
         * 协程移动到
         */
        public void MoveTo(int x, int y)
        {
            this.ClearStoredTarget();

            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;

            // Round timers are stopped in both real PvP and simulated PvP before the action
            // starts.
            if (DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsPvESimulatePvPMode())
            {
                MainController.GetInstance().battleMenu.StopAllRoundTimer();
            }

            // The operation is sent to the match only in real PvP and only while the blue team
            // holds the round; moves made on the red turn are not sent from here.
            if (DataController.GetInstance().IsAnyPvPMode() && MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Team.Blue)
            {
                Debug.Log("send move op");

                MatchController.GetInstance().SendOperation(MatchOperationActionID.Move, this.index, x, y);
            }

            // The elf is locked before the coroutine starts, so IsOperable and every range getter
            // already show the action as taken.
            SetOperable(false);

            Debug.Log("move to " + x + ", " + y);
            // The coroutine is hosted by MainController, and Unity stops a coroutine with its
            // host, so deactivating this elf's object does not cut it off.
            MainController.GetInstance().StartCoroutine(elfAction.MoveAction(this, x, y));
        }

        /*
         * 记录预攻击到位置
         */
        public void PrePunchTo(int x, int y, Elf target)
        {
            PositionData positionData = BattleElfDataController.GetInstance().GetElfPositionByIndex(team, index);

            if (positionData == null) // 已死亡
            {
                return;
            }

            this.ClearStoredTarget();
     
            // Only the target's preSelectMark is shown; a punch places no ghost icon.
            target.preSelectMark.SetActive(true);
            this.prePunchPosition = new PositionData(x, y);
        }

        /*
         * 协程攻击到
         * @param x, y - 被攻击相对位置
         * @param target - 被攻击精灵
         */
        public void PunchTo(int x, int y, Elf target)
        {
            // Same sequence as MoveTo: clear targets, stop timers, send Punch on the blue PvP
            // turn, lock the elf, then run PunchAction with the target and the given x, y.
            this.ClearStoredTarget();

            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;

            if (DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsPvESimulatePvPMode())
            {
                MainController.GetInstance().battleMenu.StopAllRoundTimer();
            }

            if (DataController.GetInstance().IsAnyPvPMode() && MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Team.Blue)
            {
                MatchController.GetInstance().SendOperation(MatchOperationActionID.Punch, this.index, x, y);
            }

            SetOperable(false);
            MainController.GetInstance().StartCoroutine(elfAction.PunchAction(this, target, x, y));
        }

        /*
         * 记录预跳跃到位置
         */
        public void PreJumpTo(int x, int y)
        {
            PositionData positionData = BattleElfDataController.GetInstance().GetElfPositionByIndex(team, index);

            // Unlike PreMoveTo, a missing position here also cleans the board and reopens all
            // buttons before returning.
            if (positionData == null) // 已死亡
            {
                this.ClearStoredTarget();               
                MainController.GetInstance().battleMenu.CleanCheckerboard();
                MainController.GetInstance().battleMenu.OpenAllButton();
                return;
            }

            this.ClearStoredTarget();

            PreElfGroup preElfGroup = MainController.GetInstance().battleMenu.preElfGroup.GetComponent<PreElfGroup>();
            preElfGroup.Active();
            preElfGroup.SetPreElfIcon(elfIcon.GetComponent<Image>().sprite);
            preElfGroup.SetPreElfPosition(x, y);

            this.preJumpPosition = new PositionData(x, y);
        }

        /*
         * 协程跳跃到
         */
        public void JumpTo(int x, int y)
        {
            this.ClearStoredTarget();

            PositionData curPosition = GetPosition();

            // The jumped-over cell is the midpoint by integer division. The jump is accepted only
            // if the midpoint row is exactly one row from both the start row and the target row.
            // From (2,1) to (4,3) the midpoint is (3,2) and both gaps are 1, so it passes. To
            // (3,1) the midpoint row is 1 with a gap of 0, so it is rejected. Column distance is
            // not checked here.
            int mx = (x + curPosition.x) / 2;
            int my = (y + curPosition.y) / 2;

            if (Mathf.Abs(my - y) != 1 || Mathf.Abs(my - curPosition.y) != 1)
            {
                Debug.Log("illegal operation");
                MainController.GetInstance().battleMenu.CleanCheckerboard();
                MainController.GetInstance().battleMenu.OpenAllButton();
                return;
            }

            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            // The midpoint cell must hold an elf that is not knocked out. Any failed check cleans
            // the board, reopens the buttons and returns before timers, network or the operable
            // state are touched.
            GameObject enemyElfObj = elfGroup.GetElfByPosition(mx, my);

            if (enemyElfObj == null)
            {
                Debug.Log("illegal operation");
                MainController.GetInstance().battleMenu.CleanCheckerboard();
                MainController.GetInstance().battleMenu.OpenAllButton();
                return;
            }

            Elf enemyElf = enemyElfObj.GetComponent<Elf>();
            if (enemyElf.GetIsKnockOut())
            {
                Debug.Log("illegal operation");
                MainController.GetInstance().battleMenu.CleanCheckerboard();
                MainController.GetInstance().battleMenu.OpenAllButton();
                return;
            }

            if (DataController.GetInstance().IsAnyPvPMode() || DataController.GetInstance().IsPvESimulatePvPMode())
            {
                MainController.GetInstance().battleMenu.StopAllRoundTimer();
            }

            if (DataController.GetInstance().IsAnyPvPMode() && MainController.GetInstance().roundMenu.GetCurrentRoundTeam() == Team.Blue)
            {
                MatchController.GetInstance().SendOperation(MatchOperationActionID.Jump, this.index, x, y);
            }

            SetOperable(false);

            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
            // JumpAction is given the jumped-over elf as well as the target cell.
            MainController.GetInstance().StartCoroutine(elfAction.JumpAction(this, x, y, enemyElf));
        }

        /*
         * 协程击倒
         */
        public void KnockOut()
        {
            // The data flag is set before the coroutine starts, so knock-out checks see it at
            // once.
            SetKnockOut(true);

            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
            MainController.GetInstance().StartCoroutine(elfAction.KnockOutAction(this));
        }

        /*
         * 协程死亡
         */
        public void Dead()
        {
            ElfAction elfAction = MainController.GetInstance().battleMenu.elfAction;
            MainController.GetInstance().StartCoroutine(elfAction.DeadAction(this));
        }

        /*
         * 受伤
         */
        public void GainDamage(int damage)
        {
            // An elf already at zero life takes no damage and shows no text. Negative damage is
            // clamped to 0, so healing cannot come through here. The floating text shows the
            // clamped value, such as -3.
            int curLife = GetCurrentLife();
            if (curLife <= 0)
            {
                return;
            }

            if (damage < 0)
            {
                damage = 0;
            }

            string damageHint = "-" + damage.ToString();
            MainController.GetInstance().StartCoroutine(FlowTextController.GetInstance().ShowFlowText(damageHint, Color.red, this.gameObject));

            GainDamageWithoutEffect(damage);
        }

        /*
         * 在无特效的情况下受伤
         */
        public void GainDamageWithoutEffect(int damage)
        {
            // Repeats the zero-life and negative-damage guards because this method is public and
            // can be called on its own.
            int curLife = GetCurrentLife();
            if (curLife <= 0)
            {
                return;
            }

            if (damage < 0)
            {
                damage = 0;
            }

            BattleElfData battleElfData = BattleElfDataController.GetInstance().GetElfDataByIndex(team, index);
            int hpLoss = battleElfData.hpLoss;
            int maxLife = GetAttribute(Attribute.Life, true);

            // Overkill sets the loss to the buffed maximum, so life lands exactly on 0. With max
            // 6, loss 2 and life 4, damage 5 makes the loss 6, while damage 3 makes it 5 and
            // leaves life at 1. The life text is not redrawn here.
            if (curLife < damage)
            {
                hpLoss = maxLife;
                BattleElfDataController.GetInstance().SetElfHpLossByIndex(hpLoss, team, index);
            }
            else
            {
                hpLoss += damage;
                BattleElfDataController.GetInstance().SetElfHpLossByIndex(hpLoss, team, index);
            }

            // 生命改变，发动技能
            this.LaunchLifeChangeSkillTrigger();
        }

        /*
         * 恢复一定的生命
         */
        public void RecoverLife(int value)
        {
            // The loss drops by value and never goes below 0, so a loss of 3 healed by 5 becomes
            // 0. A negative value raises the loss instead. If that leaves life at 0, Dead runs
            // after the text refresh and the skill trigger.
            BattleElfData battleElfData = BattleElfDataController.GetInstance().GetElfDataByIndex(team, index);
            int hpLoss = battleElfData.hpLoss;
            hpLoss -= value;
            if (hpLoss < 0)
            {
                hpLoss = 0;
            }

            BattleElfDataController.GetInstance().SetElfHpLossByIndex(hpLoss, team, index);
            this.RefreshLife();

            // 生命改变，发动技能
            this.LaunchLifeChangeSkillTrigger();

            if (GetCurrentLife() <= 0)
            {
                Dead();
            }
        }

        /*
         * 播放触摸动画
         */
        public void PlayTouchAnimation()
        {
            GetComponent<Animator>().Play("Touch");
        }

        /*
         * 获取触摸动画时间
         */
        public float GetTouchAnimationTime()
        {
            return AnimationTool.GetInstance().GetAnimationTime(GetComponent<Animator>(), "Touch");
        }

        /*
         * 精灵被选中
         */
        public void SetSelect()
        {
            // Selection is ignored for elves that cannot act. Only blue elves get the click sound
            // and the touch animation.
            if (!IsOperable())
            {
                return;
            }

            this.selectMark.SetActive(true);

            if (GetTeam() == Team.Blue)
            {
                AudioController audioController = AudioController.GetInstance();
                audioController.PlaySound(audioController.elfClicked);

                PlayTouchAnimation();
            }
        }

        /*
         * 将该精灵置于顶层
         */
        public void SetToTop()
        {
            ElfGroup elfGroup = MainController.GetInstance().battleMenu.GetElfGroup();
            // worldPositionStays is true, so the elf keeps its place on screen while it moves
            // under the top group.
            this.gameObject.transform.SetParent(elfGroup.topElfGroup.transform, true);
        }

        /*
         * 精灵被取消选中
         */
        public void SetUnSelect()
        {
            this.selectMark.SetActive(false);
            // Unselecting always drops pending targets, so the next selection starts with no
            // stored move, punch or jump.
            ClearStoredTarget();
        }

        /*
         * 清空预选择目标
         */
        public void ClearStoredTarget()
        {
            this.preMovePosition = null;
            this.prePunchPosition = null;
            this.preJumpPosition = null;
        }

        /*
         * 关闭所有标记
         */
        public void CloseAllMark()
        {
            SetUnSelect();
            // Goes through SetUnSelect, so pending targets are cleared as well.
            this.preSelectMark.SetActive(false);
        }

        /*
         * 显示精灵操作范围（包括移动和跳跃）
         */
        public void ShowOperateRange()
        {
            if (!IsOperable())
            {
                return;
            }

            // When any jump is available, only the jump range is shown; the normal operate range
            // appears only when no jump exists.
            if (GetJumpRange().Count != 0)
            {
                ShowJumpRange();
            }
            else
            {
                MainController.GetInstance().battleMenu.elfMoveRange.ShowOperateRange(this);
            }
        }

        /*
         * 显示精灵跳跃范围
         */
        public void ShowJumpRange()
        {
            if (!IsOperable())
            {
                return;
            }
            MainController.GetInstance().battleMenu.elfMoveRange.ShowJumpRange(this);
        }

        /*
         * 获取精灵操作范围（移动和跳跃）
         */
        public List<PositionData> GetOperateRange()
        {
            // A non-operable elf reports an empty range without querying the board.
            if (!IsOperable())
            {
                return new List<PositionData>();
            }

            return MainController.GetInstance().battleMenu.elfMoveRange.GetOperateRange(this);
        }

        /*
         * 获取精灵移动范围
         */
        public List<PositionData> GetMoveRange()
        {
            if (!IsOperable())
            {
                return new List<PositionData>();
            }

            // A possible jump empties the move range, matching ShowOperateRange, which hides moves
            // while a jump exists.
            if (GetJumpRange().Count != 0)
            {
                return new List<PositionData>();
            }
            return MainController.GetInstance().battleMenu.elfMoveRange.GetMoveRange(this);
        }

        /*
         * 获取精灵攻击范围
         */
        public List<PositionData> GetPunchRange()
        {
            if (!IsOperable())
            {
                return new List<PositionData>();
            }

            return MainController.GetInstance().battleMenu.elfMoveRange.GetPunchRange(this);
        }

        /*
         * 获取精灵跳跃范围
         */
        public List<PositionData> GetJumpRange()
        {
            if (!IsOperable())
            {
                return new List<PositionData>();
            }

            return MainController.GetInstance().battleMenu.elfMoveRange.GetJumpRange(this);
        }

        /*
         * 判断是否能跳跃
         */
        public bool CheckElfCanJump()
        {
            // Unlike GetJumpRange, this skips the operable check, so it also answers for elves
            // that are locked.
            List<PositionData> jumpRange = MainController.GetInstance().battleMenu.elfMoveRange.GetJumpRange(this);
            if (jumpRange.Count > 0)
            {
                return true;
            }

            return false;
        }

        /*
         * 判断精灵是否已经选中了所给位置执行行动
         * @param x, y - 待检查的位置
         */
        public bool CheckPositionEqualPreMoveTarget(int x, int y)
        {
            // True only when the elf is operable and the stored move target equals (x, y). After
            // any action or unselect the stored target is null, so this returns false.
            if (!IsOperable())
            {
                return false;
            }

            if (preMovePosition == null)
            {
                return false;
            }
            else
            {
                if (preMovePosition.x == x && preMovePosition.y == y)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }


        /*
        * 判断精灵是否已经选中了所给位置执行行动
        * @param x, y - 待检查的位置
        */
        public bool CheckPositionEqualPrePunchTarget(int x, int y)
        {
            // Same test as above, made against the stored punch target.
            if (!IsOperable())
            {
                return false;
            }

            if (prePunchPosition == null)
            {
                return false;
            }
            else
            {
                if (prePunchPosition.x == x && prePunchPosition.y == y)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /*
        * 判断精灵是否已经选中了所给位置执行行动
        * @param x, y - 待检查的位置
        */
        public bool CheckPositionEqualPreJumpTarget(int x, int y)
        {
            // Same test as above, made against the stored jump target.
            if (!IsOperable())
            {
                return false;
            }

            if (preJumpPosition == null)
            {
                return false;
            }
            else
            {
                if (preJumpPosition.x == x && preJumpPosition.y == y)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /*
         * 判断某位置是否在操作范围内（包含移动和跳跃）
         */
        public bool CheckPositionInOperateRange(int x, int y)
        {
            // GetOperateRange is empty for non-operable elves, so this check and the three below
            // always return false for them.
            List<PositionData> operateRange = GetOperateRange();
            PositionData position = new PositionData(x, y);
            return PositionTool.GetInstance().IsPositionInList(position, operateRange);
        }

        /*
         * 判断某位置是否在移动范围内
         */
        public bool CheckPositionInMoveRange(int x, int y)
        {
            List<PositionData> moveRange = GetMoveRange();
            PositionData position = new PositionData(x, y);
            return PositionTool.GetInstance().IsPositionInList(position, moveRange);
        }

        /*
         * 判断某位置是否在攻击范围内
         */
        public bool CheckPositionInPunchRange(int x, int y)
        {
            List<PositionData> punchRange = GetPunchRange();
            PositionData position = new PositionData(x, y);
            return PositionTool.GetInstance().IsPositionInList(position, punchRange);
        }

        /*
         * 判断某位置是否在跳跃范围内
         */
        public bool CheckPositionInJumpRange(int x, int y)
        {
            List<PositionData> jumpRange = GetJumpRange();
            PositionData position = new PositionData(x, y);
            return PositionTool.GetInstance().IsPositionInList(position, jumpRange);
        }
    }
}
