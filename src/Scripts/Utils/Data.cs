/*
 * Turns card beans into numbers: the power range, burst rate and burst damage of a role, built
 * from level, stars and quality, then the worn cloth, the stone and any bond whose roles are all
 * in the team. Percent factors are multiplied as long values and divided once at the end.
 * CalDamage first rolls the sixth to eighth senses of both fighters, then lets each side's Round
 * apply its own and the other's senses to its numbers, and writes the results onto the role. The
 * remaining methods give experience, coins and skill values from closed formulas.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 游戏数值：战斗力、战斗判定、等级与价格
/// </summary>
public class Data
{
    /** 几率：total中的rate */
    public static bool IsIn(int rate, int total)
    {
        // The int Random.Range excludes total, so rate 30 of 100 wins on draws 0 to 29; a rate of
        // total or more always wins, and 0 or less never does.
        return Random.Range(0, total) < rate;
    }

    /** 等级加成百分比 */
    private static long LvRate(int lv)
    {
        // Lv 1 gives 100 and each level adds 10, so Lv 5 gives 140.
        return 100 + 10 * (lv - 1);
    }

    /** 升星加成百分比：每星 first + step * k */
    private static long StarRate(int star, int first, int step)
    {
        // Star 3 with first 15 and step 2 adds 15, 17 and 19, giving 151; star 0 stays at 100.
        long sum = 100;
        for (int k = 0; k < star; k++)
        {
            sum += first + step * k;
        }
        return sum;
    }

    public static int SyDamage(BeanSy sy)
    {
        if (sy == null)
        {
            return 0;
        }
        // Three percent factors multiplied together, hence the division by 1000000; Damage 100 at
        // Lv 1, Star 0, Quality_curr 100 gives 100*100*100*100/1000000 = 100.
        return (int)((long)sy.Damage * LvRate(sy.Lv) * StarRate(sy.Star, 15 + sy.Type, 1) * sy.Quality_curr / 1000000);
    }

    /// <summary>
    /// 卡片数值
    /// </summary>
    /// <returns>{最小战斗力, 最大战斗力, 小宇宙爆发率‰, 小宇宙伤害‰}</returns>
    /// <param name="wearing">true 未传入的圣衣、强化石取阵容中所穿戴的</param>
    public static int[] RoleData(BeanRole role, BeanSy sy, BeanQhs qhs, bool wearing)
    {
        if (wearing)
        {
            // The worn cloth is the team entry with the same Equipe slot; if none matches, Find
            // leaves sy null.
            if (sy == null && role.Equipe > 0 && SyManager.ArrayTeam != null)
            {
                sy = SyManager.ArrayTeam.Find(s => s.Equipe == role.Equipe);
            }
            if (qhs == null && role.Equipe_qhs > 0)
            {
                qhs = QhsManager.QhsAll[role.Equipe_qhs];
            }
        }

        // Each star adds 15 plus Type per earlier star; Lv 1, Star 0, Quality_curr 100 makes up
        // 1000000, so D_min and D_max stay as they are.
        long up = LvRate(role.Lv) * StarRate(role.Star, 15, role.Type) * role.Quality_curr;
        long[] d = new long[4];
        d[0] = role.D_min * up / 1000000;
        d[1] = role.D_max * up / 1000000;
        // Burst rate and burst damage grow with stars only, not with level or quality.
        d[2] = (long)role.Bf_rate * StarRate(role.Star, 5, role.Type) / 100;
        d[3] = (long)role.Bf_up * StarRate(role.Star, 10, role.Type) / 100;

        long cloth = 0;
        if (sy != null)
        {
            // A matched cloth counts twice.
            cloth = SyDamage(sy) * (isSyMatch(role, sy) ? 2 : 1);
        }
        // 圣衣觉醒：人物、圣衣战力各提高50%
        if (role.Star == 5 && role.Type > 2)
        {
            d[0] = d[0] * 150 / 100;
            d[1] = d[1] * 150 / 100;
            cloth = cloth * 150 / 100;
        }
        // Cloth power shifts both ends of the range before the stone and bond percentages below
        // scale the sum.
        d[0] += cloth;
        d[1] += cloth;

        if (qhs != null)
        {
            // Target is moved up by one to Raise's codes, so Target 0 raises minimum power.
            Raise(d, qhs.Target + 1, (long)qhs.Rate);
        }
        if (IsPartMatch1(role))
        {
            Raise(d, role.Part_which_1, (long)role.Part_how_1);
        }
        if (IsPartMatch2(role))
        {
            Raise(d, role.Part_which_2, (long)role.Part_how_2);
        }
        // A negative percent on the maximum alone can drop it below the minimum, so the range is
        // clamped.
        if (d[1] < d[0])
        {
            d[1] = d[0];
        }

        int[] result = new int[] { (int)d[0], (int)d[1], (int)d[2], (int)d[3] };
        if (DebugConfig.isDebug)
        {
            Debug.Log(role.Name + " 战斗力:" + result[0] + "-" + result[1] + " 爆发率:" + result[2] + " 爆发伤害:" + result[3]);
        }
        return result;
    }

    /** 按属性提高(percent > 0)或降低百分比：1 最小 2 最大 3 战斗力 4 爆发率 5 爆发伤害 */
    private static void Raise(long[] d, int what, long percent)
    {
        // Code 3 scales both ends, and codes outside 1 to 5 change nothing; percent -20 on 500
        // gives 500*80/100 = 400.
        if (what == 1 || what == 3)
        {
            d[0] = d[0] * (100 + percent) / 100;
        }
        if (what == 2 || what == 3)
        {
            d[1] = d[1] * (100 + percent) / 100;
        }
        if (what == 4)
        {
            d[2] = d[2] * (100 + percent) / 100;
        }
        if (what == 5)
        {
            d[3] = d[3] * (100 + percent) / 100;
        }
    }

    /// <summary>
    /// 计算一回合双方的数值：发动第六、七、八感，结果写回双方的D_min、D_max、Bf_rate、Bf_up
    /// </summary>
    /// <param name="rc1">玩家 {第六感, 第七感, 第八感, 爆发率变化}</param>
    /// <param name="rc2">敌人 {第六感, 第七感, 第八感, 爆发率变化}</param>
    public static void CalDamage(BeanRole role, BeanSy sy, BeanQhs qhs, BeanRole enemy, BeanSy sye, BeanQhs qhse, int[] rc1, int[] rc2)
    {
        // Both sides roll before either Round runs, since each Round reads the other side's fired
        // senses.
        int[][] feel1 = Feels(role, rc1);
        int[][] feel2 = Feels(enemy, rc2);
        if (role != null)
        {
            Round(role, sy, qhs, feel1, feel2, rc1);
        }
        if (enemy != null)
        {
            Round(enemy, sye, qhse, feel2, feel1, rc2);
        }
    }

    /** 发动的感觉 {who, what, how} */
    private static int[][] Feels(BeanRole role, int[] rc)
    {
        // Senses that did not fire stay null, as do all three for a null role; rc[i] is set to 1
        // on a trigger and is never cleared here.
        int[][] feels = new int[3][];
        if (role == null)
        {
            return feels;
        }
        int[][] all = new int[][]
        {
            new int[] { role.Feel_6_rate, role.Feel_6_who, role.Feel_6_what, role.Feel_6_how },
            new int[] { role.Feel_7_rate, role.Feel_7_who, role.Feel_7_what, role.Feel_7_how },
            new int[] { role.Feel_8_rate, role.Feel_8_who, role.Feel_8_what, role.Feel_8_how }
        };
        for (int i = 0; i < 3; i++)
        {
            // Sense i needs more than i stars (sixth from Star 1, seventh from 2, eighth from 3),
            // and its rate is a percent chance.
            if (role.Star > i && all[i][0] > 0 && IsIn(all[i][0], 100))
            {
                rc[i] = 1;
                // Stored as {who, what, how}; Round applies who 0 to the owner and who 1 to the
                // opponent.
                feels[i] = new int[] { all[i][1], all[i][2], all[i][3] };
            }
        }
        return feels;
    }

    private static void Round(BeanRole role, BeanSy sy, BeanQhs qhs, int[][] own, int[][] other, int[] rc)
    {
        // Burst rate with the cloth and stone as passed, taken before the senses, so rc[3] can
        // report the change.
        int before = RoleData(role, sy, qhs, false)[2];
        bool toMax = false, toMin = false;
        // Indexed by the what code: 1 to 5 are Raise's stats, 6 scales the cloth's damage and 7
        // the stone's rate.
        long[] change = new long[8];
        foreach (int[] f in own)
        {
            if (f == null || f[0] != 0)
            {
                continue;
            }
            // An own sense with how 1 pins power to the maximum whatever its what; any other how
            // is added as a percent.
            if (f[2] == 1)
            {
                toMax = true;
            }
            else
            {
                change[f[1]] += f[2];
            }
        }
        foreach (int[] f in other)
        {
            if (f == null || f[0] != 1)
            {
                continue;
            }
            if (f[2] == 0)
            {
                // An opponent's sense with how 0 removes rather than lowers: what 1 pins power to
                // the minimum, 6 drops the cloth and 7 the stone.
                toMin = toMin || f[1] == 1;
                sy = f[1] == 6 ? null : sy;
                qhs = f[1] == 7 ? null : qhs;
            }
            else
            {
                change[f[1]] -= f[2];
            }
        }
        if (sy != null && change[6] != 0)
        {
            // Cloned so the bean passed in keeps its Damage; change[6] = -30 turns Damage 200 into
            // 140.
            sy = (BeanSy)Tools.CloneObject(sy);
            sy.Damage = (int)(sy.Damage * (100 + change[6]) / 100);
        }
        if (qhs != null && change[7] != 0)
        {
            qhs = (BeanQhs)Tools.CloneObject(qhs);
            qhs.Rate = qhs.Rate * (100 + change[7]) / 100;
        }

        // Worn items are not looked up here, so a cloth or stone that was dropped stays out of the
        // numbers.
        int[] v = RoleData(role, sy, qhs, false);
        long[] d = new long[] { v[0], v[1], v[2], v[3] };
        for (int what = 1; what <= 5; what++)
        {
            if (change[what] != 0)
            {
                Raise(d, what, change[what]);
            }
        }
        // toMax runs before toMin, so when both fire the range collapses to the old maximum.
        if (toMax)
        {
            d[0] = d[1];
        }
        if (toMin)
        {
            d[1] = d[0];
        }
        if (d[1] < d[0])
        {
            d[1] = d[0];
        }
        role.D_min = (int)d[0];
        role.D_max = (int)d[1];
        role.Bf_rate = d[2];
        role.Bf_up = d[3];
        // Positive when the senses raised the burst rate: 120 before and 150 after gives 30.
        rc[3] = (int)d[2] - before;
    }

    /** 技能伤害率‰ */
    public static int SkillUp(int skillLv, int up)
    {
        // Per mille: a base of 500 with up 200 gives 500*1200/1000 = 600.
        return (int)((long)Consts.skill_up[skillLv] * (1000 + up) / 1000);
    }

    /** 升到下一技能等级需要的使用次数 */
    public static int SkillLevelUp(int skillLv, int type)
    {
        // A type 2 card needs 10 uses at level 0 and 20 at level 1.
        return (skillLv + 1) * type * 5;
    }

    /** 玩家升级经验 */
    public static int ExpPlayer(int lv)
    {
        return lv * lv * 100;
    }

    /** 卡片升级经验 */
    public static int Exp2Up(int lv, int type)
    {
        // Lv 3 needs 3*3*20 = 180.
        return lv * lv * 20;
    }

    /** 卡片作为材料提供的经验 */
    public static int Exp(int lv, int star, int type)
    {
        // Lv 1, Star 0, Type 2 gives 60*2*1 = 120; star 0 still counts as one.
        return (50 + 10 * lv) * type * (star + 1);
    }

    /** 卡片出售的金币 */
    public static int Coin(int lv, int star, int type)
    {
        // Lv 1, Star 0, Type 2 gives 120*2*1 = 240 coins.
        return (100 + 20 * lv) * type * (star + 1);
    }

    /** 强化石出售的金币：合成需要三颗下一级 */
    public static int CoinsQhs(int id)
    {
        long coins = 500;
        // Each block of five ids triples the price: ids 1 to 5 give 500, 6 to 10 give 1500, 11 to
        // 15 give 4500.
        for (int i = 0; i < (id - 1) / 5; i++)
        {
            coins *= 3;
        }
        return (int)coins;
    }

    public static bool isSyMatch(BeanRole role, BeanSy sy)
    {
        // Either side may name the other: the role's Cloth_match or the cloth's Match.
        return role != null && sy != null && (role.Cloth_match == sy.Id || sy.Match == role.Id);
    }

    public static bool IsPartMatch1(BeanRole role)
    {
        return IsPartMatch(role.Part_who_1);
    }

    public static bool IsPartMatch2(BeanRole role)
    {
        return IsPartMatch(role.Part_who_2);
    }

    /** 羁绊：列出的人物都在阵容中 */
    private static bool IsPartMatch(string who)
    {
        // An empty list means no bond, not a bond that is always met.
        if (string.IsNullOrEmpty(who))
        {
            return false;
        }
        // A comma list of role ids such as "3, 7", where every id must be a key of
        // RoleManager.RoleOn; an entry that is not a number makes int.Parse throw.
        foreach (string id in who.Split(','))
        {
            if (!RoleManager.RoleOn.ContainsKey(int.Parse(id.Trim())))
            {
                return false;
            }
        }
        return true;
    }
}
