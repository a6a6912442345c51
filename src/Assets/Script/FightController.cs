/*
 * Runs one fight screen, either a mission or an arena bout, from the opening card show to the
 * reward panels. Other code sets the static Mission, Arena and Type and raises
 * Waiter.FLAG_REFRESH_FIGHT; Update then calls FightPre. FightPre clones the player's active
 * roles, builds the enemy line-up and starts showPreRoles, whose last tween calls InitFight.
 * InitFight resets the UI and has doFight work out every round at once into two record lists and
 * running totals, then PlayFight replays those records as tweens scaled by speed. goBonus,
 * GoWinPanel, GoLevelUpPanel and GoCardRewardPanel follow as the player taps through
 * onContinueClick, which ends in BackToMain.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FightController : MonoBehaviour {
    /// <summary>
    /// Shared setup for the next fight; it is read by FightPre, genEnemies, InitFight and the
    /// reward panels, so it must hold the right mission or arena before the refresh flag is raised.
    /// </summary>
    private static BeanFightMission mission = null;
    private static BeanArena arena;
    private static FightType type;
    public enum FightType {
        Mission, Arena
    }
    public static BeanFightMission Mission {
        get { return FightController.mission; }
        set { FightController.mission = value; }
    }
    public static BeanArena Arena {
        get {
            return FightController.arena;
        }

        set {
            FightController.arena = value;
        }
    }

    public static FightType Type {
        get {
            return FightController.type;
        }

        set {
            FightController.type = value;
        }
    }
    public GameObject mainCanvas;
    public GameObject fightCanvas;
    // 角色预制体
    public GameObject rolePrefab;
    // 战利品预制体
    public GameObject rewardPrefab;
    // 敌人与我方 队伍 的角色
    public List<BeanRole> rolesList;
    public List<BeanRole> enemyList;
    // 每场战斗前的出场动画：卡牌
    public Button tapSkip;
    public Image tapSkipImage;
    public GameObject containerPre;
    public Text preName1;
    public Text preName2;
    public Transform preParent1;
    public Transform preParent2;
    public Image preVs;
    public Image preStart;
    //战斗界面
    public GameObject containerIng;
    public Text ingName1;
    public Text ingName2;
    public Transform ingParent1;
    public Transform ingParent2;
    //战斗过程
    public GameObject containerBg;
    public Text damageTotalLeft;
    public Text damageTotalRight;
    public Slider damageSlider;

    //单轮对战
    public GameObject containerFight;
    public GameObject fightRole1;
    public GameObject fightRole2;
    public Text fightName1;
    public Text fightName2;
    public Image fightBg1;
    public Image fightBg2;
    public Image fightFace1;
    public Image fightFace2;
    public Image fightBorder1;
    public Image fightBorder2;
    public Image[] fightStars1;
    public Image[] fightStars2;
    public Image fightDo11;
    public Image fightDo12;
    public Image fightDo21;
    public Image fightDo22;
    public Text fightLv1;
    public Text fightLv2;
    public Text fightDamage1;
    public Text fightDamage2;
    public Image fightLvImg1;
    public Image fightLvImg2;
    public Animator fightFail1;
    public Animator fightFail2;

    // 加速按钮
    public Button faster;
    // 跳过按钮
    public Button skip;
    public Text skipCount;
    // 小宇宙爆发提示
    public Text feel1Truck;
    public Text feel1Dest;
    public Text feel2Truck;
    public Text feel2Dest;
    // 伤害提示
    public Text damage1Truck;
    public Text damage2Truck;
    // 必杀爆炸
    public Transform fightXyz1;
    public Transform fightXyz2;
    // 玩家总伤害
    public long totalDamage1 = 0;
    // 敌人总伤害
    public long totalDamage2 = 0;
    private List<FightRecord> playerRecordList;
    private List<FightRecord> enemyRecordList;
    // 是否出现按钮光圈
    public GameObject fightLeftGoder;
    public GameObject fightRightGoder;
    // 必杀动画
    public GameObject containerSkill;
    // 奖励动画
    public GameObject containerBonus;
    public Text winCount1;
    public Text winCount2;
    public Text winBonus1;
    public Text winBonus2;
    public GameObject winAdd1;
    public GameObject winNo1;
    public GameObject winAdd2;
    public GameObject winNo2;
    // 胜利失败
    public GameObject containerWin;
    public Image resultWinOrLose;
    public Text numReward;
    // 升级
    private int nextLv;
    public GameObject containerLevel;
    public Text levelNow;
    public Text levelNext;
    public Text teamNow;
    public Text teamNext;
    // 掉落
    public GameObject containerCard;
    public Transform cardParent;
    /// <summary>
    /// Divisor for arena enemy damage: a larger value gives weaker enemies. It is applied after the
    /// type-based percentage in genEnemies.
    /// </summary>
    public int arenaEasier = 2;
    /// <summary>
    /// Divisor for mission enemy damage, used the same way as arenaEasier.
    /// </summary>
    public int missionEasier = 8;

    /// <summary>
    /// Set by onSkipClick or when PlayFight runs out of records. Every step of PlayFight checks it,
    /// so the round animation that is playing stops at its next check.
    /// </summary>
    private bool isSkip = false;
    /// <summary>
    /// Rounds where the player's combined damage beat the enemy's, counted in doFight. Ties go to
    /// neither winCount nor loseCount.
    /// </summary>
    private int winCount = 0;
    private int loseCount = 0;

    // 速度倍数：1、2、4
    private int speed = 1;
    /// <summary>
    /// Static so the caller can request a sweep before the screen opens. A sweep skips the fight
    /// and goes straight to a won result.
    /// </summary>
    public static bool isSweep = false;

    /// <summary>
    /// Polls the refresh flag each frame and clears it before calling FightPre, so each raise of
    /// the flag starts exactly one fight.
    /// </summary>
    void Update() {
        if (Waiter.FLAG_REFRESH_FIGHT) {
            Waiter.FLAG_REFRESH_FIGHT = false;
            FightPre();
        }

    }
    /// <summary>
    /// BeanPlayer.Speed holds 0, 1 or 2, which becomes a multiplier of 1, 2 or 4. The button sprite
    /// index is Speed + 1.
    /// </summary>
    void Start() {
        speed = (int)Mathf.Pow(2, BeanPlayer.Speed);
        faster.image.sprite = Utils.LoadSprite("fightImage/fight_speed_x" + (BeanPlayer.Speed + 1));
    }


    /// <summary>
    /// Entry point of a fight. It resets totals and counters, copies the team, generates enemies,
    /// sizes the intro panel and starts the intro coroutine.
    /// </summary>
    public void FightPre() {
        Debug.Log("fight start");
        // Sweep mode fakes a 1-to-0 damage result so GoWinPanel treats it as a win. It starts the
        // pulsing tap prompt and wires onContinueClick so the player can walk through the result
        // panels.
        if (isSweep) {
            containerWin.SetActive(true);
            totalDamage1 = 1;
            totalDamage2 = 0;
            tapSkipImage.DOFade(1, 0);
            this.tapSkip.gameObject.SetActive(true);
            tapSkipImage.DOFade(0.5f, 1).SetLoops(-1, LoopType.Yoyo);
            this.tapSkip.onClick.RemoveAllListeners();
            this.tapSkip.onClick.AddListener(() => { onContinueClick(); });
            this.GoWinPanel();
            return;
        }
        this.preName1.text = BeanPlayer.Name;
        if (FightType.Mission == type) {
            this.preName2.text = Mission.Name;
        } else if (FightType.Arena == type) {
            this.preName2.text = Arena.Name;
        }
        // The cover flag replaces both totals with zero and centres the damage slider before any
        // round runs.
        this.UpdateDamageTotal(0, 0, true);
        totalDamage1 = 0;
        totalDamage2 = 0;
        winCount = 0;
        loseCount = 0;
        this.containerPre.SetActive(true);

        // Clones are used so changes made during the fight do not touch RoleManager.ArrayOn. Skill
        // progress is the one exception; doFight writes it back on purpose.
        if (null == rolesList) {
            rolesList = new List<BeanRole>();
        } else {
            rolesList.Clear();
        }
        foreach (BeanRole role in RoleManager.ArrayOn) {
            rolesList.Add((BeanRole)Tools.CloneObject(role));
        }
        // 敌人的卡牌：生成
        if (null == enemyList) {
            enemyList = new List<BeanRole>();
        } else {
            enemyList.Clear();
        }
        // genEnemies appends to enemyList and returns that same list. It returns null and goes
        // back to main when the mission or arena is missing.
        this.enemyList = genEnemies();
        int maxLength = Mathf.Max(rolesList.Count, enemyList.Count);
        Vector2 size = this.containerPre.GetComponent<RectTransform>().sizeDelta;
        // The panel is 120 units per card row, with at least 5 rows. For example, 7 cards give a
        // height of 840 and 3 cards give 600.
        size.y = ((maxLength < 5 ? 5 : maxLength) * 120);
        this.containerPre.GetComponent<RectTransform>().sizeDelta = size;
        this.StartCoroutine(this.showPreRoles());
    }


    /// <summary>
    /// Builds the enemy line-up from the static mission or arena. Every enemy is a clone of a role
    /// template whose damage, burst and equipment values are overwritten from the mission or arena
    /// data.
    /// </summary>
    private List<BeanRole> genEnemies() {
        switch (type) {
            case FightType.Mission:// 关卡
                if (null == Mission) {
                    this.BackToMain();
                    return null;
                }
                // If the mission has a boss, one random slot from 0 to Count - 1 gets the boss.
                // Every other slot gets a random ordinary enemy.
                int bossIndex = -1;
                if (Mission.Boss > 0) {
                    bossIndex = UnityEngine.Random.Range(0, Mission.Count);
                }
                for (int i = 0; i < Mission.Count; i++) {
                    BeanRole enemy = null;
                    if (bossIndex >= 0 && bossIndex == i) {
                        enemy = (BeanRole)Tools.CloneObject(RoleManager.OriginRole[Mission.Boss]);
                        enemy.Quality_curr = UnityEngine.Random.Range(enemy.Quality_min, enemy.Quality_max + 1);
                        // Star is drawn from 0 to Type + 1, because the int overload of
                        // Random.Range excludes its upper bound.
                        enemy.Star = UnityEngine.Random.Range(0, enemy.Type + 2);
                    } else {
                        // The id is 200 + tens digit 1..4 + ones digit 1..6, so it is one of
                        // 211..216, 221..226, 231..236 or 241..246. Skill_lv 0 keeps these enemies
                        // at the lowest skill rate.
                        enemy = (BeanRole)Tools.CloneObject(RoleManager.OriginRole[200 + UnityEngine.Random.Range(1, 5) * 10 + UnityEngine.Random.Range(1, 7)]);
                        enemy.Skill_lv = 0;
                    }
                    // For example, Damage 1600 and Type 2 give D_min = 1600*70/100/8 = 140 and
                    // D_max = 1600*120/100/8 = 240 when missionEasier is 8.
                    enemy.D_min = mission.Damage * (60 + 5 * enemy.Type) / 100 / missionEasier;
                    enemy.D_max = mission.Damage * (100 + enemy.Type * 10) / 100 / missionEasier;
                    // Burst rate and burst bonus are scaled up 15 times from the mission values.
                    // doFight rolls Bf_rate against 1000.
                    enemy.Bf_rate = mission.Bf_rate * 30f / 2f;
                    enemy.Bf_up = mission.Bf_up * 30f / 2f;
                    // Picks a random Qhs id from 1 to 50 and a random equipment template id from
                    // 96 to 189. doFight uses both to look up enemy gear.
                    enemy.Equipe_qhs = UnityEngine.Random.Range(1, 51);
                    enemy.Equipe_sy = UnityEngine.Random.Range(96, 190);
                    enemy.Lv = mission.Id * 2;
                    enemyList.Add(enemy);
                }
                return enemyList;
            case FightType.Arena:
                if (null == Arena) {
                    this.BackToMain();
                    return null;
                }
                // The enemy count is 95 - Guid, capped at 10. For example, Guid 90 gives 5 enemies
                // and Guid 80 gives 10. A Guid of 95 or more gives none.
                for (int i = 0; i < (95 - Arena.Guid > 10 ? 10 : 95 - Arena.Guid); i++) {
                    BeanRole enemy = (BeanRole)Tools.CloneObject(RoleManager.OriginRole[Arena.BossId]);
                    // All arena enemies clone the same BossId template. Level and loot tiers scale
                    // with 95 - Guid, so a lower Guid means a harder arena.
                    enemy.Lv = (95 - Arena.Guid) * 2;
                    enemy.Star = UnityEngine.Random.Range(0, enemy.Type + 2);
                    enemy.Quality_curr = UnityEngine.Random.Range(enemy.Quality_min, enemy.Quality_max + 1);
                    enemy.Equipe_qhs = UnityEngine.Random.Range(1, 51);
                    // Arena enemies wear the equipment their template names in Cloth_match, not a
                    // random one.
                    enemy.Equipe_sy = enemy.Cloth_match;
                    enemy.D_min = Arena.Damage * (60 + 5 * enemy.Type) / 100 / arenaEasier;
                    enemy.D_max = Arena.Damage * (100 + enemy.Type * 10) / 100 / arenaEasier;
                    enemy.Bf_rate = Arena.BfRate * 30 / 2;
                    enemy.Bf_up = Arena.BfUp * 30 / 2;
                    enemyList.Add(enemy);
                }
                return enemyList;
        }
        return null;
    }
    //预备出场
    IEnumerator showPreRoles(int index = 0) {
        // The VS badge fades in only on the first call, because later recursive calls find it
        // already active.
        if (!this.preVs.gameObject.activeSelf) {
            this.preVs.gameObject.SetActive(true);
            preVs.DOFade(0.0f, 0.6f / speed).From();
        }
        // Each call adds at most one card per side at position index. It then waits and yields a
        // nested call for index + 1, so cards appear one pair at a time until the longer side runs
        // out.
        if (index < Mathf.Max(rolesList.Count, enemyList.Count)) {
            GameObject go1 = null;
            GameObject go2 = null;
            if (rolesList.Count > index) {
                go1 = GameObject.Instantiate(rolePrefab, this.preParent1);
                go1.name = index + "";
                go1.transform.DOScale(0.1f, 0.6f / speed).From();
                // The child is fetched by index, not from go1. This relies on the parent having
                // exactly one child per earlier step, in creation order.
                FightRoleItem itemA = this.preParent1.GetChild(index).GetComponent<FightRoleItem>();
                itemA.SetData(rolesList[index], true);
            }
            if (enemyList.Count > index) {
                go2 = GameObject.Instantiate(rolePrefab, this.preParent2);
                go2.name = index + "";
                go2.transform.DOScale(0.1f, 0.6f / speed).From();
                FightRoleItem itemB = this.preParent2.transform.GetChild(index).GetComponent<FightRoleItem>();
                itemB.SetData(enemyList[index], true);
            }
            // 间隔0.4秒出现下一张卡牌
            yield return new WaitForSeconds(0.4f / speed);
            yield return this.showPreRoles(++index);
        } else {
            // After the last pair, the badge shrinks. Then every intro card slides off to its side
            // and is destroyed, and the start badge zooms in and out. The start badge's final
            // callback hides the intro and calls InitFight.
            preVs.transform.DOScale(0.1f, 0.6f / speed).OnComplete(() => {
                for (int i = 0; i < preParent1.childCount; i++) {
                    var c = preParent1.GetChild(i);
                    c.DOMoveX(-20, 1.2f / speed).OnComplete(() => {
                        GameObject.Destroy(c.gameObject);
                    });
                }
                for (int i = 0; i < preParent2.childCount; i++) {
                    var c = preParent2.GetChild(i);
                    c.DOMoveX(20, 1.2f / speed).OnComplete(() => {
                        GameObject.Destroy(c.gameObject);
                    });
                }
                // 显示战斗
                preVs.gameObject.SetActive(false);
                // A zero-length tween puts the badge back to full size so the next fight can show
                // it again.
                preVs.transform.DOScale(1, 0);
                preStart.gameObject.SetActive(true);
                preStart.transform.DOScale(0.0f, 0.8f / speed).From();
                // The 1.2 second delay lets the cards slide out before the start badge expands and
                // hands over to InitFight.
                preStart.transform.DOScale(5.0f, 0.8f / speed).SetDelay(1.2f / speed).OnComplete(() => {
                    preStart.gameObject.SetActive(false);
                    preStart.transform.DOScale(1, 0);
                    this.containerPre.SetActive(false);
                    this.InitFight();
                });
            });
        }

    }



    //初始化战斗界面
    private void InitFight() {
        // Clears the skip state from the last fight, so PlayFight replays every round of this one.
        this.isSkip = false;
        fightDamage1.text = "0";
        fightDamage2.text = "0";
        feel1Truck.text = string.Empty;
        feel2Truck.text = string.Empty;
        feel1Dest.text = string.Empty;
        feel2Dest.text = string.Empty;
        damage1Truck.text = string.Empty;
        damage2Truck.text = string.Empty;
        ingName1.text = BeanPlayer.Name;
        ingName2.text = type == FightType.Mission ? Mission.Name : Arena.Name;
        // 提前计算战斗过程
        if (null == playerRecordList) {
            // The record lists are reused between fights. Clearing them here stops a second fight
            // from replaying the first fight's rounds.
            playerRecordList = new List<FightRecord>();
        } else {
            playerRecordList.Clear();
        }
        if (null == enemyRecordList) {
            enemyRecordList = new List<FightRecord>();
        } else {
            enemyRecordList.Clear();
        }

        // 销毁之前的所有卡牌 必杀技
        for (int i = preParent1.childCount - 1; i >= 0; i--) {
            // Destroys the intro cards from the last index down to 0, along with any small result
            // cards left from a previous fight.
            GameObject.Destroy(preParent1.GetChild(i).gameObject);
        }
        for (int i = preParent2.childCount - 1; i >= 0; i--) {
            GameObject.Destroy(preParent2.GetChild(i).gameObject);
        }
        for (int i = ingParent1.childCount - 1; i >= 0; i--) {
            GameObject.Destroy(ingParent1.GetChild(i).gameObject);
        }
        for (int i = ingParent2.childCount - 1; i >= 0; i--) {
            GameObject.Destroy(ingParent2.GetChild(i).gameObject);
        }
        containerFight.SetActive(true);
        containerBg.SetActive(true);
        containerIng.SetActive(true);
        this.faster.gameObject.SetActive(true);
        // Skip is offered only when BeanPlayer.Lv is above 0. The skip counter label stays hidden
        // in both branches.
        if (BeanPlayer.Lv > 0) {
            skip.gameObject.SetActive(true);
            skipCount.gameObject.SetActive(false);
            this.skip.onClick.RemoveAllListeners();
            this.skip.onClick.AddListener(() => { onSkipClick(); });
        } else {
            this.skip.gameObject.SetActive(false);
            this.skipCount.gameObject.SetActive(false);
        }
        // Listeners are removed before they are added because the same buttons are rewired every
        // fight. Without this, one click would call the handler once per past fight.
        this.faster.onClick.RemoveAllListeners();
        this.tapSkip.onClick.RemoveAllListeners();
        this.faster.onClick.AddListener(() => { onSpeedClick(); });
        this.tapSkip.onClick.AddListener(() => { onContinueClick(); });
        Debug.Log("开始计算战斗过程 " + Time.deltaTime);
        // Every round is worked out before any animation plays. PlayFight then only reads the
        // finished records.
        this.doFight();

    }

    /// <summary>
    /// Works out one round per call and recurses with index + 1. It stops after 10 rounds or when
    /// both lists run out, and the side with fewer cards simply has no fighter in later rounds. All
    /// randomness, skill-use saves and totals are settled here, before PlayFight starts.
    /// </summary>
    private void doFight(int index = 0) {
        if (index < 10 && (rolesList.Count > index || enemyList.Count > index)) {
            BeanRole role = null;
            BeanRole enemy = null;
            BeanSy sy = null;
            BeanSy sye = null;
            BeanQhs qhs = null;
            BeanQhs qhse = null;
            if (index < rolesList.Count) {
                // The player's role is cloned per round, so the Bf_rate trim below does not change
                // rolesList. The enemy is used directly, so its trim is written into enemyList's
                // entry.
                role = (BeanRole)Tools.CloneObject(rolesList[index]);
            }
            if (index < enemyList.Count) {
                enemy = enemyList[index];
            }
            long d1 = 0, d2 = 0, dsk1 = 0, dsk2 = 0, dxyz1 = 0, dxyz2 = 0;
            if (null != role) {
                if (role.Equipe > 0) {
                    // Equipment is matched by the role's Equipe value against SyManager.ArrayTeam.
                    // Only the first match is used, and it is cloned.
                    foreach (BeanSy asy in SyManager.ArrayTeam) {
                        if (asy.Equipe == role.Equipe) {
                            sy = (BeanSy)Tools.CloneObject(asy);
                            break;
                        }
                    }
                }
                if (role.Equipe_qhs > 0) {
                    qhs = QhsManager.QhsAll[role.Equipe_qhs];
                }
            }
            if (null != enemy) {
                if (enemy.Equipe_sy > 0) {
                    // Enemy gear is a fresh clone of the template, set to the enemy's level, with
                    // random quality within its range and a star from 0 to Type + 1.
                    sye = (BeanSy)Tools.CloneObject(SyManager.OriginSy[enemy.Equipe_sy]);
                    sye.Lv = enemy.Lv;
                    sye.Quality_curr = UnityEngine.Random.Range(sye.Quality_min, sye.Quality_max + 1);
                    sye.Star = UnityEngine.Random.Range(0, enemy.Type + 2);
                }
                if (enemy.Equipe_qhs > 0) {
                    qhse = QhsManager.QhsAll[enemy.Equipe_qhs];
                }
            }
            // 记录每方发动的感觉
            int[] rc1 = new int[4];
            int[] rc2 = new int[4];
            // rc1 and rc2 are filled for each side. Entries 0-2 become Feel6-8 and entry 3 becomes
            // BfExtra on the records below.
            Data.CalDamage(role, sy, qhs, enemy, sye, qhse, rc1, rc2);
            if (null != role && null != enemy) {
                // 调整小宇宙招数概率：双方超出1000的部分同时扣除
                int dirt = (int)Mathf.Max(role.Bf_rate - 1000, enemy.Bf_rate - 1000);
                Debug.Log("role bf rate = " + role.Bf_rate + "; enemy bf rate = " + enemy.Bf_rate);
                if (dirt > 0) {
                    role.Bf_rate -= dirt;
                    enemy.Bf_rate -= dirt;

                    role.Bf_rate = (role.Bf_rate < 0 ? 0 : role.Bf_rate);
                    enemy.Bf_rate = (enemy.Bf_rate < 0 ? 0 : enemy.Bf_rate);
                }
            }
            if (null != role) {
                // The base roll includes D_max, because the int D_min and D_max used with
                // Random.Range exclude the upper bound, and the range adds 1.
                d1 = UnityEngine.Random.Range(role.D_min, role.D_max + 1);
                // The skill chance comes from Consts.skill_rate by skill level and is tripled for
                // 5-star roles. A skill hit adds d1 * SkillUp / 1000 and blocks the burst roll for
                // this round.
                bool hasSkill = false;
                // 中奖率
                if (Data.IsIn(Consts.skill_rate[role.Skill_lv] * ((role.Star == 5) ? 3 : 1), 100)) {
                    hasSkill = true;
                    dsk1 = d1 * Data.SkillUp(role.Skill_lv, (int)role.Bf_up) / 1000;
                    // Only skill levels below 5 gain progress. The live team entry is found by its
                    // Equipe value. When Skill_used + 1 reaches the SkillLevelUp threshold, the
                    // level goes up and the count resets; otherwise the count goes up by one. Each
                    // change is saved at once.
                    if (role.Skill_lv < 5) {
                        for (int i = 0; i < RoleManager.ArrayOn.Count; i++) {
                            if (RoleManager.ArrayOn[i].Equipe == role.Equipe) {
                                if (role.Skill_used + 1 >= Data.SkillLevelUp(role.Skill_lv, role.Type)) {
                                    RoleManager.ArrayOn[i].Skill_lv++;
                                    RoleManager.ArrayOn[i].Skill_used = 0;
                                    DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("skill_lv=" + (role.Skill_lv + 1) + ",skill_used=0", role.Guid));
                                } else {
                                    RoleManager.ArrayOn[i].Skill_used++;
                                    DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("skill_used=" + (role.Skill_used + 1), role.Guid));
                                }
                                break;
                            }
                        }
                    }
                }
                // The burst adds d1 * Bf_up / 1000 and is rolled only when no skill fired, so a
                // side gets at most one of the two per round.
                if (!hasSkill) {
                    if (Data.IsIn((int)role.Bf_rate, 1000)) {
                        dxyz1 = (long)(d1 * role.Bf_up / 1000);
                        Debug.Log("出小宇宙：" + dxyz1);
                    }
                }
            }
            if (null != enemy) {
                d2 = UnityEngine.Random.Range(enemy.D_min, enemy.D_max + 1);

                bool hasSkill = false;
                // Enemies have no 5-star bonus and no skill progress; their skill roll only
                // changes this round's damage.
                if (Data.IsIn(Consts.skill_rate[enemy.Skill_lv], 100)) {
                    hasSkill = true;
                    dsk2 = d2 * Data.SkillUp(enemy.Skill_lv, (int)enemy.Bf_up) / 1000;
                    Debug.Log("出技能：" + dsk2);
                }
                if (!hasSkill) {
                    if (Data.IsIn((int)enemy.Bf_rate, 1000)) {
                        dxyz2 = (int)(d2 * enemy.Bf_up / 1000);
                        Debug.Log("出小宇宙：" + dxyz2);
                    }
                }
            }
            // The records are created with the totals from before this round. TotalDamage and
            // DamageAll are then overwritten below with the totals after it.
            FightRecord rsPlayer = new FightRecord(role, d1, dsk1, dxyz1, totalDamage1, totalDamage1 + totalDamage2);
            FightRecord rsEnemy = new FightRecord(enemy, d2, dsk2, dxyz2, totalDamage2, totalDamage1 + totalDamage2);
            rsPlayer.Feel6 = rc1[0];
            rsPlayer.Feel7 = rc1[1];
            rsPlayer.Feel8 = rc1[2];
            rsPlayer.BfExtra = rc1[3];
            rsEnemy.Feel6 = rc2[0];
            rsEnemy.Feel7 = rc2[1];
            rsEnemy.Feel8 = rc2[2];
            rsEnemy.BfExtra = rc2[3];
            // The round winner is decided on combined damage: base plus skill plus burst. For
            // example, 300 + 0 + 150 = 450 beats 400, which counts as a win.
            d1 += dsk1 + dxyz1;
            d2 += dsk2 + dxyz2;
            if (d1 > d2) {
                winCount++;
            } else if (d1 < d2) {
                loseCount++;
            }
            Debug.Log(index + " 玩家战力：" + d1);
            Debug.Log(index + " 敌人战力：" + d2);
            // The running totals grow by each side's combined damage. Every record stores the
            // totals up to and including its round, which the slider in PlayFight uses.
            totalDamage1 += d1;
            totalDamage2 += d2;
            rsPlayer.TotalDamage = totalDamage1;
            rsEnemy.TotalDamage = totalDamage2;
            rsPlayer.DamageAll = totalDamage1 + totalDamage2;
            rsEnemy.DamageAll = totalDamage1 + totalDamage2;
            // A record is stored only for a side that fought this round, so the two lists can have
            // different lengths.
            if (null != role) {
                playerRecordList.Add(rsPlayer);
            }
            if (null != enemy) {
                enemyRecordList.Add(rsEnemy);
            }
            Debug.Log("继续计算 " + index);
            this.doFight(++index);
        } else {
            Debug.Log("战斗过程计算完毕: total 1 = " + totalDamage1 + "; total 2=" + totalDamage2 + ";time=" + Time.deltaTime);
            index = 0;
            // The totals are final at this point. They change again only through the win-margin
            // bonus in goBonus.
            StartCoroutine(this.PlayFight());
        }

    }

    /// <summary>
    /// Replays one round per call and then recurses. The stages are: cards in, feel texts, base
    /// damage, burst, player skill, enemy skill and retreat. Each stage checks isSkip, so a skip
    /// stops the replay at the next stage boundary. Once both lists are exhausted it marks the
    /// replay as skipped and runs goBonus.
    /// </summary>
    IEnumerator PlayFight(int index = 0) {

        if (playerRecordList.Count <= index && enemyRecordList.Count <= index) {
            isSkip = true;
            yield return this.goBonus();
        } else {
            FightRecord playerRecord = null;
            FightRecord enemyRecord = null;
            if (playerRecordList.Count > index) {
                playerRecord = playerRecordList[index];
            }
            if (enemyRecordList.Count > index) {
                enemyRecord = enemyRecordList[index];
            }
            BeanRole role = null;
            BeanRole enemy = null;
            if (null != playerRecord) {
                role = playerRecord.Role;
            }
            if (null != enemyRecord) {
                enemy = enemyRecord.Role;
            }

            // Each card that is shown adds a one-second wait that is not divided by speed. When
            // neither side has a card, the wait is zero.
            if (!isSkip) {
                float delayLeft = 0;
                float delayRight = 0;
                fightDamage1.text = "0";
                fightDamage2.text = "0";
                feel1Dest.text = string.Empty;
                feel2Dest.text = string.Empty;
                fightXyz1.gameObject.SetActive(false);
                fightXyz2.gameObject.SetActive(false);
                fightFail1.gameObject.SetActive(false);
                fightFail2.gameObject.SetActive(false);
                if (null == playerRecord || null == playerRecord.Role) {
                    fightRole1.gameObject.SetActive(false);
                } else {
                    Debug.Log("战斗动画   出卡牌");
                    this.fightName1.text = role.Name;
                    this.fightBg1.sprite = Utils.LoadSprite(Consts.CARD_BG(role.Type));
                    this.fightFace1.sprite = Utils.LoadSprite(Consts.CARD_ROLE(role.Id));
                    this.fightBorder1.sprite = Utils.LoadSprite(Consts.CARD_BG_0(role.Type));
                    Utils.ShowStars(fightStars1, role.Star);
                    this.fightLv1.text = role.Lv + "";
                    this.fightLvImg1.sprite = Utils.LoadSprite(Consts.CARD_BG_LEVEL(role.Type));
                    // The halo is shown for roles with 5 or more stars.
                    this.fightLeftGoder.SetActive(role.Star >= 5);
                    fightRole1.SetActive(true);
                    // From() tweens run from the given value back to the current one, so the card
                    // grows from 0.2 scale and the two effect images shrink in from 3 times their
                    // size.
                    this.fightRole1.transform.DOScale(0.2f, 0.4f / speed).From();
                    fightDo11.transform.DOScale(3, 0.8f / speed).SetEase(Ease.InExpo).From();
                    fightDo12.transform.DOScale(3, 0.8f / speed).SetDelay(0.4f / speed).SetEase(Ease.InExpo).From();
                    delayLeft = 1;
                }
                if (null == enemyRecord || null == enemyRecord.Role) {
                    fightRole2.gameObject.SetActive(false);
                } else {
                    this.fightName2.text = enemy.Name;
                    this.fightBg2.sprite = Utils.LoadSprite(Consts.CARD_BG(enemy.Type));
                    this.fightFace2.sprite = Utils.LoadSprite(Consts.CARD_ROLE(enemy.Id));
                    this.fightBorder2.sprite = Utils.LoadSprite(Consts.CARD_BG_0(enemy.Type));
                    Utils.ShowStars(fightStars2, enemy.Star);
                    this.fightRightGoder.SetActive(enemy.Star >= 5);
                    this.fightLv2.text = enemy.Lv + "";
                    this.fightLvImg2.sprite = Utils.LoadSprite(Consts.CARD_BG_LEVEL(enemy.Type));

                    fightRole2.SetActive(true);
                    this.fightRole2.transform.DOScale(0.2f, 0.4f / speed).From();
                    fightDo21.transform.DOScale(3, 0.8f / speed).SetEase(Ease.InExpo).From();
                    fightDo22.transform.DOScale(3, 0.8f / speed).SetDelay(0.4f / speed).SetEase(Ease.InExpo).From();
                    delayRight = 1;
                }
                yield return new WaitForSeconds(Mathf.Max(delayLeft, delayRight));

            }
            // 小宇宙爆发前提示
            if (!isSkip) {
                Debug.Log("战斗动画   出感觉");
                // Each active feel or burst hint adds 0.8/speed to the start delay, so the hints
                // show one after another. For example, at speed 2 with all three feels, the tweens
                // start at 0.4, 0.8 and 1.2 seconds, and the stage waits 1.2 + 0.4 = 1.6 seconds.
                float delayLeft = 0;
                float delayRight = 0;
                string truckTextLeft = string.Empty;
                string destTextLeft = string.Empty;
                string truckTextRight = string.Empty;
                string destTextRight = string.Empty;
                if (null != playerRecord) {
                    if (playerRecord.Feel6 > 0) {
                        delayLeft += 0.8f / speed;
                        var truck = Instantiate<Text>(feel1Truck, fightRole1.transform);
                        // The floating copy sets its text when its tween starts and adds it to the
                        // accumulated string. When it finishes, the copy is destroyed and the full
                        // string goes to the fixed label, so the label grows one line per feel.
                        truck.transform.DOLocalMoveY(500, 0.8f / speed).SetEase(Ease.OutQuint).SetDelay(delayLeft).OnStart(() => {
                            truckTextLeft = Consts.TEXT_RICH_COLOR(Utils.ShowFeel(0, playerRecord.Role), Consts.COLOR_BRONZE);
                            truck.text = truckTextLeft;

                            destTextLeft += truckTextLeft;
                        }).OnComplete(() => {
                            GameObject.Destroy(truck.gameObject);
                            feel1Dest.text = destTextLeft;
                        });
                    }
                    if (playerRecord.Feel7 > 0) {
                        delayLeft += 0.8f / speed;
                        var truck = Instantiate<Text>(feel1Truck, fightRole1.transform);
                        truck.transform.DOLocalMoveY(500, 0.8f / speed).SetEase(Ease.OutQuint).SetDelay(delayLeft).OnStart(() => {
                            truckTextLeft = Consts.TEXT_RICH_COLOR(Utils.ShowFeel(1, playerRecord.Role), Consts.COLOR_SILVER);
                            truck.text = truckTextLeft;
                            destTextLeft += (string.IsNullOrEmpty(truckTextLeft) ? string.Empty : ("\n" + truckTextLeft));
                        }).OnComplete(() => {
                            GameObject.Destroy(truck.gameObject);
                            feel1Dest.text = destTextLeft;
                        });
                    }
                    if (playerRecord.Feel8 > 0) {
                        delayLeft += 0.8f / speed;
                        var truck = Instantiate<Text>(feel1Truck, fightRole1.transform);
                        truck.transform.DOLocalMoveY(500, 0.8f / speed).SetEase(Ease.OutQuint).SetDelay(delayLeft).OnStart(() => {
                            truckTextLeft = Consts.TEXT_RICH_COLOR(Utils.ShowFeel(2, playerRecord.Role), Consts.COLOR_GOLDEN);
                            truck.text = truckTextLeft;
                            destTextLeft += (string.IsNullOrEmpty(truckTextLeft) ? string.Empty : ("\n" + truckTextLeft));
                        }).OnComplete(() => {
                            GameObject.Destroy(truck.gameObject);
                            feel1Dest.text = destTextLeft;
                        });
                    }
                    // The burst-rate hint floats downward and is never added to the fixed label.
                    // It vanishes when its tween ends.
                    if (playerRecord.BfExtra != 0) {
                        delayLeft += 0.8f / speed;
                        var truck = Instantiate<Text>(feel1Truck, fightRole1.transform);
                        truck.transform.DOLocalMoveY(-200, 1.2f / speed).SetEase(Ease.OutQuint).SetDelay(delayLeft).OnStart(() => {
                            truckTextLeft = Consts.TEXT_RICH_COLOR("小宇宙爆发率:" + playerRecord.BfExtra, Consts.COLOR_BLUE);
                            truck.text = truckTextLeft;
                        }).OnComplete(() => {
                            GameObject.Destroy(truck.gameObject);

                        });
                    }
                }
                if (null != enemyRecord) {
                    if (enemyRecord.Feel6 > 0) {
                        delayRight += 0.8f / speed;
                        var truck = Instantiate<Text>(feel2Truck, fightRole2.transform);
                        truck.transform.DOLocalMoveY(500, 0.8f / speed).SetEase(Ease.OutQuint).SetDelay(delayRight).OnStart(() => {
                            truckTextRight = Consts.TEXT_RICH_COLOR(Utils.ShowFeel(0, enemyRecord.Role), Consts.COLOR_BRONZE);
                            truck.text = truckTextRight;
                            destTextRight += (string.IsNullOrEmpty(truckTextRight) ? string.Empty : ("\n" + truckTextRight));
                        }).OnComplete(() => {
                            GameObject.Destroy(truck.gameObject);
                            feel2Dest.text = destTextRight;
                        });
                    }
                    if (enemyRecord.Feel7 > 0) {
                        delayRight += 0.8f / speed;
                        var truck = Instantiate<Text>(feel2Truck, fightRole2.transform);
                        truck.transform.DOLocalMoveY(500, 0.8f / speed).SetEase(Ease.OutQuint).SetDelay(delayRight).OnStart(() => {
                            truckTextRight = Consts.TEXT_RICH_COLOR(Utils.ShowFeel(1, enemyRecord.Role), Consts.COLOR_SILVER);
                            truck.text = truckTextRight;
                            destTextRight += (string.IsNullOrEmpty(truckTextRight) ? string.Empty : ("\n" + truckTextRight));
                        }).OnComplete(() => {
                            GameObject.Destroy(truck.gameObject);
                            feel2Dest.text = destTextRight;
                        });
                    }
                    if (enemyRecord.Feel8 > 0) {
                        delayRight += 0.8f / speed;
                        var truck = Instantiate<Text>(feel2Truck, fightRole2.transform);
                        truck.transform.DOLocalMoveY(500, 0.8f / speed).SetEase(Ease.OutQuint).SetDelay(delayRight).OnStart(() => {
                            truckTextRight = Consts.TEXT_RICH_COLOR(Utils.ShowFeel(2, enemyRecord.Role), Consts.COLOR_GOLDEN);
                            truck.text = truckTextRight;
                            destTextRight += (string.IsNullOrEmpty(truckTextRight) ? string.Empty : ("\n" + truckTextRight));
                        }).OnComplete(() => {
                            GameObject.Destroy(truck.gameObject);
                            feel2Dest.text = destTextRight;
                        });
                    }
                    if (enemyRecord.BfExtra != 0) {
                        delayRight += 0.8f / speed;
                        var truck = Instantiate<Text>(feel2Truck, fightRole2.transform);
                        truck.transform.DOLocalMoveY(-200, 1.2f / speed).SetEase(Ease.OutQuint).SetDelay(delayRight).OnStart(() => {
                            truckTextRight = Consts.TEXT_RICH_COLOR("小宇宙爆发率:" + enemyRecord.BfExtra, Consts.COLOR_BLUE);
                            truck.text = truckTextRight;
                        }).OnComplete(() => {
                            GameObject.Destroy(truck.gameObject);
                        });
                    }
                }
                // Waits for the later of the two sides plus one more step, so the last hint can
                // finish before damage appears.
                yield return new WaitForSeconds(Mathf.Max(delayLeft, delayRight) + 0.8f / speed);

            }
            if (!isSkip) {
                // 出现基础伤害
                if (null != playerRecord) {
                    // A temporary copy of the damage label pops in. Its callback writes the same
                    // number to the real label and destroys the copy.
                    var damageExtra1 = Instantiate<Text>(fightDamage1, fightRole1.transform);
                    damageExtra1.text = playerRecord.CurrentDamage + "";
                    damageExtra1.transform.DOScale(0, 0.6f / speed).From();
                    damageExtra1.transform.DOLocalMoveY(30, 0.6f / speed).From().OnComplete(() => {
                        fightDamage1.text = playerRecord.CurrentDamage + "";
                        GameObject.Destroy(damageExtra1.gameObject);
                    });
                }
                if (null != enemyRecord) {
                    var damageExtra2 = Instantiate<Text>(fightDamage2, fightRole2.transform);
                    damageExtra2.text = enemyRecord.CurrentDamage + "";
                    damageExtra2.transform.DOScale(0, 0.6f / speed).From();
                    damageExtra2.transform.DOLocalMoveY(30, 0.6f / speed).From().OnComplete(() => {
                        fightDamage2.text = enemyRecord.CurrentDamage + "";
                        GameObject.Destroy(damageExtra2.gameObject);
                    });
                }
                yield return new WaitForSeconds(0.5f / speed + 0.8f / speed);
            }
            // 伤害
            if (!isSkip) {
                // delay is set only when a side has burst damage, so rounds with no burst skip the
                // two-second wait.
                bool delay = false;
                if (null != playerRecord && playerRecord.XyzDamage > 0) {
                    delay = true;
                    // 出小宇宙
                    this.fightXyz1.gameObject.SetActive(true);
                    // The shake length matches the 0.8/speed delay plus the 0.6/speed pop, and the
                    // label then shows base plus burst.
                    fightRole1.transform.DOShakePosition(1.6f / speed, 10, 90, 60, false, true);
                    fightRole1.transform.DOShakeRotation(1.6f / speed, 20, 60, 60, true);
                    var damageExtra1 = Instantiate<Text>(fightDamage1, fightRole1.transform);
                    damageExtra1.text = playerRecord.XyzDamage + "";
                    damageExtra1.transform.DOScale(0, 0.6f / speed).From().SetDelay(0.8f / speed);
                    damageExtra1.transform.DOLocalMoveY(30, 0.6f / speed).From().SetDelay(0.8f / speed).OnComplete(() => {
                        fightDamage1.text = (playerRecord.CurrentDamage + playerRecord.XyzDamage) + "";
                        GameObject.Destroy(damageExtra1.gameObject);
                    });
                }
                if (null != enemyRecord && enemyRecord.XyzDamage > 0) {
                    delay = true;
                    // 出小宇宙
                    this.fightXyz2.gameObject.SetActive(true);
                    fightRole2.transform.DOShakePosition(1.6f / speed, 10, 90, 60, false, true);
                    fightRole2.transform.DOShakeRotation(1.6f / speed, 20, 60, 60, true);
                    var damageExtra2 = Instantiate<Text>(fightDamage2, fightRole2.transform);
                    damageExtra2.text = enemyRecord.XyzDamage + "";
                    damageExtra2.transform.DOScale(0, 0.6f / speed).From().SetDelay(0.8f / speed);
                    damageExtra2.transform.DOLocalMoveY(30, 0.6f / speed).From().SetDelay(0.8f / speed).OnComplete(() => {
                        fightDamage2.text = (enemyRecord.CurrentDamage + enemyRecord.XyzDamage) + "";
                        GameObject.Destroy(damageExtra2.gameObject);
                    });
                }
                if (delay) {
                    yield return new WaitForSeconds(2f / speed);// 1.2 + 0.8
                }

            }
            // 出技能
            if (!isSkip && null != playerRecord && playerRecord.SkillDamage > 0) {
                // The skill animation plays only after the shake finishes. The coroutine waits a
                // fixed 5/speed before hiding it. The displayed total then becomes base plus skill
                // plus burst.
                fightRole1.transform.DOShakePosition(1.6f / speed, 10, 90, 60, false, true);
                fightRole1.transform.DOShakeRotation(1.6f / speed, 20, 60, 60, true).OnComplete(() => {
                    containerSkill.SetActive(true);
                    SkillController controller = containerSkill.GetComponent<SkillController>();
                    controller.PlayAnim(playerRecord, speed);
                });
                yield return new WaitForSeconds(5f / speed);
                containerSkill.gameObject.SetActive(false);
                var damageExtra1 = Instantiate<Text>(fightDamage1, fightRole1.transform);
                damageExtra1.text = playerRecord.SkillDamage + "";
                damageExtra1.transform.DOScale(0.5f, 0.6f / speed).From().SetDelay(0.8f / speed);
                damageExtra1.transform.DOLocalMove(new Vector3(30, 30), 0.6f / speed).From().SetDelay(0.8f / speed).OnComplete(() => {
                    fightDamage1.text = (playerRecord.CurrentDamage + playerRecord.SkillDamage + playerRecord.XyzDamage) + "";
                    GameObject.Destroy(damageExtra1.gameObject);
                });
                // The player's skill plays out before the enemy's is checked, so when both fire
                // they run one after the other.
                yield return new WaitForSeconds(0.8f / speed);
            }
            if (!isSkip && null != enemyRecord && enemyRecord.SkillDamage > 0) {
                fightRole2.transform.DOShakePosition(1.6f / speed, 10, 90, 60, false, true);
                fightRole2.transform.DOShakeRotation(1.6f / speed, 20, 60, 60, true).OnComplete(() => {
                    containerSkill.SetActive(true);
                    SkillController controller = containerSkill.GetComponent<SkillController>();
                    controller.PlayAnim(enemyRecord, speed);
                });
                yield return new WaitForSeconds(5f / speed);
                containerSkill.gameObject.SetActive(false);
                var damageExtra2 = Instantiate<Text>(fightDamage2, fightRole2.transform);
                damageExtra2.text = enemyRecord.SkillDamage + "";
                damageExtra2.transform.DOScale(0.5f, 0.6f / speed).From().SetDelay(0.8f / speed);
                damageExtra2.transform.DOLocalMove(new Vector3(30, 30), 0.6f / speed).From().SetDelay(0.8f / speed).OnComplete(() => {
                    fightDamage2.text = (enemyRecord.CurrentDamage + enemyRecord.SkillDamage + enemyRecord.XyzDamage) + "";
                    GameObject.Destroy(damageExtra2.gameObject);
                });
                yield return new WaitForSeconds(0.8f / speed);
            }
            // 撤离伤害动画
            if (!isSkip) {
                // Compares this round's combined damage to decide which small result card is
                // marked as ahead. On a tie neither is ahead, and both sides play the fail
                // animation.
                long dm1 = null == playerRecord ? 0 : playerRecord.CurrentDamage + playerRecord.XyzDamage + playerRecord.SkillDamage;
                long dm2 = null == enemyRecord ? 0 : enemyRecord.CurrentDamage + enemyRecord.XyzDamage + enemyRecord.SkillDamage;
                if (null != playerRecord) {
                    damageTotalLeft.DOText(playerRecord.TotalDamage + "", 0.8f / speed);
                    // Both branches set the slider to the player's share of all damage so far. For
                    // example, totals of 3000 to 2000 give a maximum of 5000 and a value of 3000.
                    // The enemy branch gets the same value as DamageAll - enemy total.
                    damageSlider.maxValue = playerRecord.DamageAll;
                    damageSlider.DOValue(playerRecord.TotalDamage, 0.5f);
                    var item = Instantiate<GameObject>(rolePrefab, ingParent1).GetComponent<FightRoleItem>();
                    if (dm1 > dm2) {// 处于优势状态
                        item.SetData(playerRecord.Role, true);
                    } else {
                        item.SetData(playerRecord.Role, false);
                        fightFail1.gameObject.SetActive(true);
                        fightFail1.Play("fail", 0, 0);
                    }
                }
                if (null != enemyRecord) {

                    damageTotalRight.DOText(enemyRecord.TotalDamage + "", 0.8f / speed);
                    damageSlider.maxValue = enemyRecord.DamageAll;

                    damageSlider.DOValue(enemyRecord.DamageAll - enemyRecord.TotalDamage, 0.5f);
                    var item = Instantiate<GameObject>(rolePrefab, ingParent2).GetComponent<FightRoleItem>();

                    if (dm1 < dm2) {// 处于优势状态
                        item.SetData(enemyRecord.Role, true);
                    } else {
                        item.SetData(enemyRecord.Role, false);
                        fightFail2.gameObject.SetActive(true);
                        fightFail2.Play("fail", 0, 0);
                    }
                }
                // Gives the retreat tweens time to start before the next round.
                yield return new WaitForSeconds(1f / speed);
            }

            if (!isSkip) {
                // A real one-second pause between rounds that does not scale with speed. The
                // recursion happens only while the replay has not been skipped.
                yield return new WaitForSeconds(1);
                yield return this.PlayFight(++index);
            }
        }
    }

    // 跳过：停止后续的战斗动画，直接进入胜场奖励
    public void onSkipClick() {
        // The flag stops PlayFight at its next check; goBonus then starts its own coroutine at
        // once.
        this.isSkip = true;
        StartCoroutine(this.goBonus());
    }
    /// <summary>
    /// Shows the win and loss counts and the bonus margin, and adds the margin bonus to the leading
    /// side's total. That total is what GoWinPanel uses to decide the result.
    /// </summary>
    IEnumerator goBonus() {
        containerFight.SetActive(false);
        containerBg.SetActive(true);
        containerBonus.SetActive(true);
        faster.gameObject.SetActive(false);
        skip.gameObject.SetActive(false);

        // The tap prompt is forced to full opacity and then pulses to half and back forever.
        // BackToMain's DOTween.Clear ends the pulse.
        tapSkipImage.DOFade(1, 0);
        this.tapSkip.gameObject.SetActive(true);
        tapSkipImage.DOFade(0.5f, 1).SetLoops(-1, LoopType.Yoyo);
        //  胜场奖励动画
        winCount1.text = winCount + "";
        winCount2.text = loseCount + "";
        // The plus marker shows only for the side with more round wins. On a tie, both sides show
        // the no-bonus marker.
        winAdd1.SetActive(winCount > loseCount);
        winAdd2.SetActive(winCount < loseCount);
        winNo1.SetActive(winCount <= loseCount);
        winNo2.SetActive(winCount >= loseCount);

        winCount1.text = winCount + "";
        winCount2.text = loseCount + "";
        damageTotalLeft.text = totalDamage1 + "";
        damageTotalRight.text = totalDamage2 + "";
        // The shown margin is the win difference times 10. It matches the share added below, in
        // percent.
        winBonus1.DOText((winCount - loseCount) * 10 + "", 0.8f);
        winBonus2.DOText((loseCount - winCount) * 10 + "", 0.8f);
        if (winCount > loseCount) {
            // Adds one tenth of the leader's total per round of margin. For example, 5000 with 6
            // wins and 2 losses becomes 5000 + 5000*4/10 = 7000, which matches the "40" shown.
            totalDamage1 += totalDamage1 * (winCount - loseCount) / 10;
            damageTotalLeft.DOText(totalDamage1 + "", 0.8f).SetDelay(1f);
        } else if (winCount < loseCount) {
            totalDamage2 += totalDamage2 * (loseCount - winCount) / 10;
            damageTotalRight.DOText(totalDamage2 + "", 0.8f).SetDelay(1f);
        }

        yield break;
    }
    public void onSpeedClick() {
        // Speed options are gated by level. Below 10 a tip explains the rules; from 10 to 29 the
        // button toggles between 1x and 2x; from 30 it cycles through 1x, 2x and 4x.
        if (BeanPlayer.Lv < 10) {
            Tip.Get().Show(string.Empty, "升到10级后开启2倍加速,30级后开启4倍加速", null, null);
            return;
        }
        if (BeanPlayer.Lv < 30) {
            // 加速
            BeanPlayer.Speed = (BeanPlayer.Speed + 1) % 2;
        } else {
            BeanPlayer.Speed = (BeanPlayer.Speed + 1) % 3;
        }
        // Only tweens and waits created after this point use the new multiplier; tweens that are
        // already running keep their durations.
        speed = (int)Mathf.Pow(2, BeanPlayer.Speed);
        // Saves the setting to the player database so Start loads it next time.
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("speed=" + BeanPlayer.Speed, BeanPlayer.Name));
        faster.image.sprite = Utils.LoadSprite("fightImage/fight_speed_x" + (BeanPlayer.Speed + 1));
    }
    public void onContinueClick() {
        // Steps through the result screens based on which panel is active: bonus, then result,
        // then level-up if any, then card rewards, then main. The order of the checks matters
        // because each branch hides one panel and opens the next.
        if (containerBonus.activeSelf) {
            containerBonus.SetActive(false);
            this.containerWin.SetActive(true);
            this.GoWinPanel();
        } else if (containerWin.activeSelf) {
            // When GoWinPanel worked out a higher level, the level-up panel comes next. Otherwise
            // a win goes to card rewards and a loss returns straight to main.
            containerWin.SetActive(false);
            // 升级
            if (nextLv > BeanPlayer.Lv) {
                containerLevel.SetActive(true);
                this.GoLevelUpPanel();
            } else {
                if (totalDamage1 > totalDamage2) {
                    containerCard.SetActive(true);
                    containerBg.SetActive(false);
                    containerIng.SetActive(false);
                    this.GoCardRewardPanel();
                } else {
                    containerBg.SetActive(false);
                    containerIng.SetActive(false);
                    this.tapSkip.gameObject.SetActive(false);
                    this.BackToMain();
                }
            }
        } else if (containerLevel.activeSelf) {
            // Level-ups happen only after a win, so the card rewards always follow here.
            containerLevel.SetActive(false);
            containerCard.SetActive(true);
            containerBg.SetActive(false);
            containerIng.SetActive(false);
            this.GoCardRewardPanel();
        } else if (containerCard.activeSelf) {
            containerCard.SetActive(false);
            this.tapSkip.gameObject.SetActive(false);
            this.BackToMain();
        }
    }

    /// <summary>
    /// Sets the result image and grants coins, experience or crystals, saving them to the database.
    /// It also works out nextLv for the level-up step. Only the mission win branch sets nextLv.
    /// </summary>
    private void GoWinPanel() {
        AudioController.Get().PlayFight(false);
        var isWin = totalDamage1 > totalDamage2;
        string str = string.Empty;// 结果
        AudioController.Get().PlayWin(isWin);
        if (isWin) {
            resultWinOrLose.sprite = Utils.LoadSprite("fightImage/fight_all_success");
            if (FightType.Mission == type) {
                // Mission rewards grow with the mission id. For example, mission 3 gives 1500
                // coins and, below level 120, 200 experience.
                int coins = Mission.Id * 500;
                int exp = 0, gained = 0;
                nextLv = BeanPlayer.Lv;
                if (BeanPlayer.Lv < 120) {
                    gained = exp = Mission.Id * 50 + 50;
                    numReward.text = str + "";
                    // Spends the gained experience on level thresholds, starting from the current
                    // level. For example, with Exp 80, a gain of 100 and a threshold of 150, it
                    // levels once and exp becomes -50, so Exp is stored as 30. BeanPlayer.Lv
                    // itself is updated later, in GoLevelUpPanel.
                    while (BeanPlayer.Exp + exp >= Data.ExpPlayer(nextLv)) {
                        exp -= Data.ExpPlayer(nextLv);
                        nextLv += 1;
                        Waiter.FLAG_REFRESH_MAIN_TEAM = true;
                        Waiter.FLAG_REFRESH_CARD_ZR = true;
                    }
                    BeanPlayer.Exp += exp;
                }
                // gained keeps the original amount for display, because the loop above uses up
                // exp.
                str = string.Format("获得银币:{0}\n获得经验:{1}", coins, gained);
                BeanPlayer.Coins += coins;
                //  升级后
                DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("coins=" + BeanPlayer.Coins + ",exp=" + BeanPlayer.Exp + ",lv=" + nextLv, BeanPlayer.Name));
                // A mission with State 0 is marked as cleared on its first win, and the mission
                // list is asked to refresh.
                if (Mission.State == 0) {
                    DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_MISSION("state='1'", Mission.Guid));
                    Waiter.FLAG_REFRESH_MISSION = true;
                }
            } else {// 竞技场
                // For example, Guid 85 with 6 wins and 4 losses gives 10*1000 + 2*10*20 = 10400
                // coins.
                int coins = (95 - Arena.Guid) * 1000 + (winCount - loseCount) * (95 - Arena.Guid) * 20;
                int crystals = 0;
                // The upper bound is exclusive. For example, Guid 85 gives (15)/5 = 3, so 1 or 2
                // crystals.
                crystals = UnityEngine.Random.Range(1, (100 - Arena.Guid) / 5);
                crystals = crystals < 0 ? 0 : crystals;
                str = string.Format("获得银币:{0}\n获得钻石:{1}", coins, crystals);
                numReward.text = str + "";
                BeanPlayer.Coins += coins;
                BeanPlayer.Crystals += crystals;
                DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("coins=" + BeanPlayer.Coins + ",crystals=" + BeanPlayer.Crystals, BeanPlayer.Name));

                // The arena is marked as beaten in memory and in the database, but only the first
                // time.
                if (0 == Arena.Status) {
                    Arena.Status = 1;
                    DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_ARENA("status='1'", Arena.Guid));
                }
                Waiter.FLAG_REFRESH_MISSION_ARENA = true;
            }
        } else {
            resultWinOrLose.sprite = Utils.LoadSprite("fightImage/fight_all_fail");
        }
        this.resultWinOrLose.transform.DOScale(0.5f, 1).From();
        numReward.text = str + "";
    }

    /// <summary>
    /// The team size shown is level / 5 + 1. For example, level 9 shows 2 and level 10 shows 3.
    /// Setting BeanPlayer.Lv here makes the nextLv check in onContinueClick false from now on.
    /// </summary>
    private void GoLevelUpPanel() {
        AudioController.Get().PlayLevelUp();
        this.levelNow.text = BeanPlayer.Lv + "";
        this.levelNext.text = nextLv + "";
        this.teamNow.text = ((BeanPlayer.Lv / 5) + 1) + "";
        this.teamNext.text = ((nextLv / 5) + 1) + "";
        BeanPlayer.Lv = nextLv;
    }

    private void GoCardRewardPanel() {
        // Clears reward cards from the previous fight before adding new ones.
        for (int i = this.cardParent.childCount - 1; i >= 0; i--) {
            GameObject.Destroy(this.cardParent.GetChild(i).gameObject);
        }
        List<BeanCardReward> rewardList = new List<BeanCardReward>();
        if (FightType.Mission == type) {
            // Boss card drops are rolled against 1000 using the rate for the boss template's type.
            // Each granted card is inserted into the database, takes its new row id as Guid and
            // joins RoleManager.ArrayFree.
            if (Mission.Boss > 0) {
                BeanRole boss = RoleManager.OriginRole[Mission.Boss];
                if (Data.IsIn(Consts.RATE_REWARD_CARD_ROLE[boss.Type], 1000)) {

                    AudioController.Get().PlayGetCard();
                    BeanCardReward reward = new BeanCardReward();
                    reward.Type = BeanCardReward.CardType.RoleCard;
                    reward.Role = (BeanRole)Tools.CloneObject(boss);
                    rewardList.Add(reward);
                    reward.Role.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sds", boss.ToString()));
                    RoleManager.ArrayFree.Add(reward.Role);
                    Debug.Log("得到卡牌" + boss.Name);
                }
            }

            // 战魂
            BeanCardReward sds = new BeanCardReward();
            // Soul tiers follow mission id: below 5 bronze (0-2), below 11 silver (0-2), below 40
            // gold (0-1), otherwise purple (1 on a 30 roll). A soul entry is listed only when the
            // count is above 0.
            sds.Type = BeanCardReward.CardType.RoleSoul;
            sds.Level = 1;
            int count = 0;
            if (Mission.Id < 5) {
                sds.Name = Consts.REWARD_SOUL_NAME[0];
                count = UnityEngine.Random.Range(0, 3);
                Debug.Log("得到青铜战魂 " + count);
                if (count > 0) {
                    BeanPlayer.SdsBronze += count;
                    DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("sds_bronze=" + BeanPlayer.SdsBronze, BeanPlayer.Name));
                }
            } else if (Mission.Id < 11) {
                sds.Name = Consts.REWARD_SOUL_NAME[1];
                sds.Level = 2;
                count = UnityEngine.Random.Range(0, 3);
                Debug.Log("得到白银战魂 " + count);
                if (count > 0) {
                    BeanPlayer.SdsSilver += count;
                    DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("sds_silver=" + BeanPlayer.SdsSilver, BeanPlayer.Name));
                }
            } else if (Mission.Id < 40) {
                sds.Name = Consts.REWARD_SOUL_NAME[2];
                sds.Level = 3;
                count = UnityEngine.Random.Range(0, 2);
                Debug.Log("得到黄金战魂 " + count);
                if (count > 0) {
                    BeanPlayer.SdsGold += count;
                    DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("sds_gold=" + BeanPlayer.SdsGold, BeanPlayer.Name));
                }
            } else {
                sds.Level = 4;
                sds.Name = Consts.REWARD_SOUL_NAME[3];
                if (Data.IsIn(30, 100)) {
                    count = 1;
                }
                Debug.Log("得到紫金战魂 " + count);
                if (count > 0) {
                    BeanPlayer.SdsPurple += count;
                    DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("sds_purple=" + BeanPlayer.SdsPurple, BeanPlayer.Name));
                }
            }
            if (count > 0) {
                sds.Count = count;
                rewardList.Add(sds);
                Waiter.FLAG_REFRESH_SHOP = true;
            }

            // One 40 roll picks between two bonus card pairs: templates 301 and 302 at 10 and 5,
            // or else 303 and 304 at 30 and 15. Both cards in a pair can drop together.
            if (Data.IsIn(40, 100)) {
                if (Data.IsIn(10, 100)) {
                    var evil = (BeanRole)Tools.CloneObject(RoleManager.OriginRole[301]);
                    BeanCardReward reward = new BeanCardReward();
                    reward.Type = BeanCardReward.CardType.RoleCard;
                    reward.Role = evil;
                    rewardList.Add(reward);
                    evil.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sds", evil.ToString()));
                    RoleManager.ArrayFree.Add(evil);
                }
                if (Data.IsIn(5, 100)) {
                    var knight = (BeanRole)Tools.CloneObject(RoleManager.OriginRole[302]);
                    BeanCardReward reward = new BeanCardReward();
                    reward.Type = BeanCardReward.CardType.RoleCard;
                    reward.Role = knight;
                    rewardList.Add(reward);
                    knight.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sds", knight.ToString()));
                    RoleManager.ArrayFree.Add(knight);
                }
            } else {
                if (Data.IsIn(30, 100)) {
                    var evil = (BeanRole)Tools.CloneObject(RoleManager.OriginRole[303]);
                    BeanCardReward reward = new BeanCardReward();
                    reward.Type = BeanCardReward.CardType.RoleCard;
                    reward.Role = evil;
                    rewardList.Add(reward);
                    evil.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sds", evil.ToString()));
                    RoleManager.ArrayFree.Add(evil);
                }
                if (Data.IsIn(15, 100)) {
                    var knight = (BeanRole)Tools.CloneObject(RoleManager.OriginRole[304]);
                    BeanCardReward reward = new BeanCardReward();
                    reward.Type = BeanCardReward.CardType.RoleCard;
                    reward.Role = knight;
                    rewardList.Add(reward);
                    knight.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sds", knight.ToString()));
                    RoleManager.ArrayFree.Add(knight);
                }
            }


            // 关卡内小兵掉落
            BeanRole oneEnemy = null;
            // A sweep has no real line-up, so a random ordinary template is drawn the same way as
            // in genEnemies. Otherwise the first enemy that is not the boss is used.
            if (null == enemyList || isSweep) {
                oneEnemy = RoleManager.OriginRole[200 + UnityEngine.Random.Range(1, 5) * 10 + UnityEngine.Random.Range(1, 7)];
            } else {
                foreach (var role in this.enemyList) {
                    if (role.Id != Mission.Boss) {
                        oneEnemy = role;
                        break;
                    }
                }
            }
            // Gives 0 or 1 copies of that enemy, each a fresh clone of its template with a random
            // quality, saved and added to the free list.
            int countR = UnityEngine.Random.Range(0, 2);
            Debug.Log("小兵： " + countR);
            for (int i = 0; oneEnemy != null && i < countR; i++) {
                BeanCardReward reward = new BeanCardReward();
                var roleEnemy = (BeanRole)Tools.CloneObject(RoleManager.OriginRole[oneEnemy.Id]);
                roleEnemy.Quality_curr = UnityEngine.Random.Range(roleEnemy.Quality_min, roleEnemy.Quality_max);
                reward.Type = BeanCardReward.CardType.RoleCard;
                reward.Role = roleEnemy;
                rewardList.Add(reward);
                roleEnemy.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sds", roleEnemy.ToString()));
                RoleManager.ArrayFree.Add(roleEnemy);
            }

            // The free-role list is re-sorted after the new cards are added.
            RoleManager.ArrayFree.Sort(SdsComparer.sortSds);
        } else {
            // Arena card drops use the equipment template at Arena.Id, rolled against 1000 by its
            // type.
            BeanSy oneEnemy = SyManager.OriginSy[Arena.Id];
            if (Data.IsIn(Consts.RATE_REWARD_CARD_ROLE[oneEnemy.Type], 1000)) {

                AudioController.Get().PlayGetCard();
                BeanCardReward reward = new BeanCardReward();
                reward.Type = BeanCardReward.CardType.SyCard;
                reward.Sy = (BeanSy)Tools.CloneObject(oneEnemy);
                rewardList.Add(reward);
                reward.Sy.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sy", oneEnemy.ToString()));
                SyManager.ArrayFree.Add(reward.Sy);
            }

            // 装备碎片
            BeanCardReward parts = new BeanCardReward();
            parts.Type = BeanCardReward.CardType.SyPart;
            int count = 0;
            // Part tiers follow Arena.Id: above 174 bronze (1-2), above 157 silver (1-2), above
            // 120 gold (0-1), otherwise purple (1 on a 30 roll).
            if (Arena.Id > 174) {
                parts.Name = Consts.REWARD_SY_NAME[0];
                parts.Level = 1;
                count = UnityEngine.Random.Range(1, 3);
                if (count > 0) {
                    BeanPlayer.SyBronze += count;
                    DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("sy_bronze=" + BeanPlayer.SyBronze, BeanPlayer.Name));
                }
            } else if (Arena.Id > 157) {
                parts.Name = Consts.REWARD_SY_NAME[1];
                parts.Level = 2;
                count = UnityEngine.Random.Range(1, 3);
                if (count > 0) {
                    BeanPlayer.SySilver += count;
                    DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("sy_silver=" + BeanPlayer.SySilver, BeanPlayer.Name));
                }
            } else if (Arena.Id > 120) {
                parts.Name = Consts.REWARD_SY_NAME[2];
                parts.Level = 3;
                count = UnityEngine.Random.Range(0, 2);
                if (count > 0) {
                    BeanPlayer.SyGold += count;
                    DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("sy_gold=" + BeanPlayer.SyGold, BeanPlayer.Name));
                }
            } else {
                parts.Name = Consts.REWARD_SY_NAME[3];
                parts.Level = 4;
                if (Data.IsIn(30, 100)) {
                    count = 1;
                }
                if (count > 0) {
                    BeanPlayer.SyPurple += count;
                    DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("sy_purple=" + BeanPlayer.SyPurple, BeanPlayer.Name));
                }
            }
            if (count > 0) {
                parts.Count = count;
                rewardList.Add(parts);
                Waiter.FLAG_REFRESH_SHOP = true;
            }
            // Equipment templates 201 and 202 each have their own roll, at 20 and 10, and both can
            // drop.
            if (Data.IsIn(20, 100)) {
                var shenlong = (BeanSy)Tools.CloneObject(SyManager.OriginSy[201]);
                BeanCardReward reward = new BeanCardReward();
                reward.Type = BeanCardReward.CardType.SyCard;
                reward.Sy = shenlong;
                rewardList.Add(reward);
                shenlong.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sy", shenlong.ToString()));
                SyManager.ArrayFree.Add(shenlong);
            }
            if (Data.IsIn(10, 100)) {
                var shenlocloth = (BeanSy)Tools.CloneObject(SyManager.OriginSy[202]);
                BeanCardReward reward = new BeanCardReward();
                reward.Type = BeanCardReward.CardType.SyCard;
                reward.Sy = shenlocloth;
                rewardList.Add(reward);
                shenlocloth.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sy", shenlocloth.ToString()));
                SyManager.ArrayFree.Add(shenlocloth);
            }
            if (Data.IsIn(30, 100)) {
                BeanCardReward reward = new BeanCardReward();
                reward.Type = BeanCardReward.CardType.Qhs;
                // The Qhs id range narrows as Guid grows. For example, Guid 0 draws from 1 to 37
                // and Guid 90 draws from 1 to 7.
                reward.Qhs = (BeanQhs)Tools.CloneObject(QhsManager.QhsAll[UnityEngine.Random.Range(1, 36 - (Arena.Guid * 30 / 90) + 2)]);
                rewardList.Add(reward);
                // Qhs rewards add to the shared entry's Free count instead of inserting a row. The
                // database row is updated by id with that entry's Count.
                QhsManager.QhsAll[reward.Qhs.Id].Free += 1;
                DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_QHS_INFO(QhsManager.QhsAll[reward.Qhs.Id].Count, reward.Qhs.Id));
                
                Waiter.FLAG_REFRESH_CARD_QHS = true;
                Waiter.FLAG_REFRESH_ON_QHS = true;
                Waiter.FLAG_REFRESH_MAIN_COMBINE = true;
            }
            SyManager.ArrayFree.Sort(SdsComparer.sortSy);
        }
        // Rewards are shown in the order they were added. The scroll height is then set from the
        // reward count.
        for (int i = 0; i < rewardList.Count; i++) {
            GameObject go = GameObject.Instantiate(rewardPrefab, this.cardParent);
            FightRewardItem item = go.GetComponent<FightRewardItem>();
            item.SetData(rewardList[i]);
        }
        cardParent.GetComponent<ScrollRectHeightController>().SetHeight(rewardList.Count);

    }



    /// <summary>
    /// 控制 总的伤害指数
    /// </summary>
    private void UpdateDamageTotal(int left, int right, bool cover = false) {
        // With cover the totals are replaced; without it, the values are added. Both labels and
        // the slider then show the result.
        if (true == cover) {
            this.totalDamage1 = left;
            this.totalDamage2 = right;
        } else {
            this.totalDamage1 += left;
            this.totalDamage2 += right;
        }
        damageTotalLeft.text = totalDamage1 + "";
        damageTotalRight.text = totalDamage2 + "";
        // With no damage yet, the maximum of 2 and value of 1 put the slider at the midpoint and
        // avoid a zero maximum.
        damageSlider.maxValue = (totalDamage1 + totalDamage2) == 0 ? 2f : (totalDamage1 + totalDamage2);
        damageSlider.DOValue((totalDamage1 + totalDamage2) == 0 ? 1f : (totalDamage1), 0.5f);
    }


    /// <summary>
    /// Leaves the fight screen. It closes the database connection, raises refresh flags for the
    /// player, role and equipment views, swaps canvases and resumes the main music.
    /// </summary>
    public void BackToMain() {
        DBManager.Get().Disconnect(false);
        Waiter.FLAG_REFRESH_PLAYER = true;
        Waiter.FLAG_REFRESH_CARD_SDS = true;
        Waiter.FLAG_REFRESH_ON_SDS = true;
        Waiter.FLAG_REFRESH_CARD_SY = true;
        Waiter.FLAG_REFRESH_ON_SY = true;
        this.fightCanvas.gameObject.SetActive(false);
        this.mainCanvas.gameObject.SetActive(true);
        // Kills every DOTween tween, including the endless tap prompt pulse and any round tweens
        // still running.
        DOTween.Clear(false);
        AudioController.Get().PlayMain(true);
    }
}
