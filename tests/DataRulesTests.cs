/*
 * Unit tests for the static rules in Data, Utils and SdsComparer. Each test builds roles and
 * cloths with fixed base stats, calls one rule and checks the exact numbers it returns or writes
 * back. RoleData returns min power, max power, burst rate and burst damage in that order.
 * CalDamage changes both fighters in place and marks what fired in two four-slot arrays. The
 * constructor replaces the team, worn-cloth and stone tables with empty ones, so a test sees only
 * the entries it adds itself.
 */
using System.Collections.Generic;
using Xunit;

// Data: the game's rules (combat power, fight rounds, levels, prices) and the card sorters.
public class DataRulesTests
{
    /// <summary>
    /// Base card used throughout: power 1000–2000, burst rate 100, burst damage 500 and quality
    /// 100. The expected numbers below are these values scaled by the rule under test.
    /// </summary>
    static BeanRole Role(int id = 1, int type = 1, int lv = 1, int star = 0)
    {
        return new BeanRole { Id = id, Name = "r" + id, Type = type, Lv = lv, Star = star, D_min = 1000, D_max = 2000, Bf_rate = 100, Bf_up = 500, Quality_curr = 100 };
    }

    /// <summary>
    /// A cloth with 100 power at level 1 and full quality; its Id of 50 is what a role's
    /// Cloth_match is compared against.
    /// </summary>
    static BeanSy Sy(int id = 50, int damage = 100)
    {
        return new BeanSy { Id = id, Type = 1, Lv = 1, Damage = damage, Quality_curr = 100 };
    }

    /// <summary>
    /// xUnit creates a new instance for every test, so these resets run before each one and clear
    /// the static team, worn-cloth and stone tables.
    /// </summary>
    public DataRulesTests()
    {
        RoleManager.ArrayOn = new List<BeanRole>();
        SyManager.ArrayTeam = new List<BeanSy>();
        QhsManager.QhsAll = new Dictionary<int, BeanQhs>();
    }

    [Fact]
    public void RoleDataScalesByLevelStarAndQuality()
    {
        // Expected minimum: 1000 × 110% for level 2 × 115% for the star × 80% quality = 1012; the
        // maximum follows the same way from 2000 to 2024. Burst rate goes 100 + 5 = 105 and burst
        // damage 500 to 550.
        BeanRole role = Role(type: 1, lv: 2, star: 1);
        role.Quality_curr = 80;
        // p(2) = 110, star 1 of type 1: +15 power, +5 burst rate, +10 burst damage
        Assert.Equal(new[] { 1012, 2024, 105, 550 }, Data.RoleData(role, null, null, false));

        // Damage 100 at level 11 with two stars: 200 from the level factor, then raised by 33% to
        // 266.
        BeanSy sy = Sy();
        sy.Star = 2;
        sy.Lv = 11;
        // p(11) = 200, stars (15+1+0) + (15+1+1) = 33
        Assert.Equal(266, Data.SyDamage(sy));
    }

    [Fact]
    public void ClothAddsItsPowerDoubledWhenMatchedAndAwakened()
    {
        // Without a match the cloth's 100 power is simply added to both ends: 1000 + 100 and 2000
        // + 100.
        Assert.Equal(new[] { 1100, 2100 }, Data.RoleData(Role(), Sy(), null, false)[0..2]);

        BeanRole matched = Role();
        // Equal to the cloth's Id, which makes isSyMatch true; with no cloth it is false.
        matched.Cloth_match = 50;
        Assert.True(Data.isSyMatch(matched, Sy()));
        Assert.False(Data.isSyMatch(matched, null));
        // A matched cloth counts twice: 1000 + 2 × 100 = 1200.
        Assert.Equal(1200, Data.RoleData(matched, Sy(), null, false)[0]);

        // 圣衣觉醒: star 5 and type > 2, role and cloth each +50%
        BeanRole gold = Role(type: 3, star: 5);
        gold.Quality_curr = 100;
        // Power without the cloth is the baseline, so the difference isolates the cloth's share.
        int baseMin = Data.RoleData(gold, null, null, false)[0];
        // At star 5 on type 3 the cloth's 100 becomes 150.
        Assert.Equal(baseMin + 150, Data.RoleData(gold, Sy(), null, false)[0]);
        // Type 2 at star 5 is not awakened, so the cloth adds its plain 100.
        BeanRole silver = Role(type: 2, star: 5);
        Assert.Equal(Data.RoleData(silver, null, null, false)[0] + 100, Data.RoleData(silver, Sy(), null, false)[0]);
    }

    [Fact]
    public void StonesRaiseTheirTargetAndMaxNeverFallsBelowMin()
    {
        // Stone targets by index: 0 raises the minimum, 1 the maximum, 2 both, 3 burst rate and 4
        // burst damage. Each is raised by Rate percent, so 50 lifts 1000 to 1500 or 2000 to 3000.
        int[] expected0 = { 1500, 2000, 100, 500 };
        Assert.Equal(expected0, Data.RoleData(Role(), null, new BeanQhs { Target = 0, Rate = 50 }, false));
        Assert.Equal(new[] { 1000, 3000, 100, 500 }, Data.RoleData(Role(), null, new BeanQhs { Target = 1, Rate = 50 }, false));
        Assert.Equal(new[] { 1500, 3000, 100, 500 }, Data.RoleData(Role(), null, new BeanQhs { Target = 2, Rate = 50 }, false));
        Assert.Equal(new[] { 1000, 2000, 150, 500 }, Data.RoleData(Role(), null, new BeanQhs { Target = 3, Rate = 50 }, false));
        Assert.Equal(new[] { 1000, 2000, 100, 750 }, Data.RoleData(Role(), null, new BeanQhs { Target = 4, Rate = 50 }, false));
        // Rate 200 takes the minimum to 3000, past the 2000 maximum, so the maximum is lifted to
        // match it.
        Assert.Equal(new[] { 3000, 3000 }, Data.RoleData(Role(), null, new BeanQhs { Target = 0, Rate = 200 }, false)[0..2]);
    }

    [Fact]
    public void WearingLooksUpTheTeamsClothAndStoneOnlyWhenAsked()
    {
        BeanRole role = Role();
        // Slot 2 matches the worn cloth's Equipe below; the other cloth in slot 1 must be ignored.
        role.Equipe = 2;
        // Key into QhsManager.QhsAll for this role's stone.
        role.Equipe_qhs = 7;
        BeanSy other = Sy();
        other.Equipe = 1;
        BeanSy worn = Sy(51, 300);
        worn.Equipe = 2;
        SyManager.ArrayTeam.AddRange(new[] { other, worn });
        QhsManager.QhsAll[7] = new BeanQhs { Id = 7, Target = 3, Rate = 10 };

        // With lookup on, the worn cloth's 300 gives 1300 and 2300, and stone 7 (target 3, rate
        // 10) raises burst rate from 100 to 110.
        Assert.Equal(new[] { 1300, 2300, 110, 500 }, Data.RoleData(role, null, null, true));
        // With lookup off the same role shows only its base stats.
        Assert.Equal(new[] { 1000, 2000, 100, 500 }, Data.RoleData(role, null, null, false));
        // pieces passed in are always used
        Assert.Equal(1100, Data.RoleData(role, Sy(), null, true)[0]);
    }

    [Fact]
    public void BondsCountOnlyWhenEveryListedRoleIsOnTheTeam()
    {
        BeanRole role = Role(1);
        // Comma-separated Ids: roles 2 and 3 must both be on the team for the first bond.
        role.Part_who_1 = "2,3";
        role.Part_which_1 = 3;
        role.Part_how_1 = 10;
        role.Part_who_2 = "2";
        // Part_which_2 of 5 with Part_how_2 of 20 raises burst damage by 20%, from 500 to 600.
        role.Part_which_2 = 5;
        role.Part_how_2 = 20;
        RoleManager.ArrayOn.Add(Role(2));
        Assert.False(Data.IsPartMatch1(role));
        Assert.True(Data.IsPartMatch2(role));
        // Only role 2 is on the team, so the second bond applies and the first does not.
        Assert.Equal(new[] { 1000, 2000, 100, 600 }, Data.RoleData(role, null, null, false));

        RoleManager.ArrayOn.Add(Role(3));
        // With role 3 added the first bond applies as well: Part_which_1 of 3 with 10 raises both
        // power ends by 10%.
        Assert.Equal(new[] { 1100, 2200, 100, 600 }, Data.RoleData(role, null, null, false));
        // A role with no bond text never matches.
        Assert.False(Data.IsPartMatch1(Role(4)));
    }

    /// <summary>
    /// Builds a role whose sixth feeling fires in these tests (rate 100). who is 0 for self or 1
    /// for the opponent, what picks the effect and how gives its percentage. Star defaults to 1 so
    /// the feeling is unlocked.
    /// </summary>
    static BeanRole Feeling(int who, int what, int how, int star = 1)
    {
        BeanRole role = Role(star: 0);
        role.Star = star;
        role.Feel_6_rate = 100;
        role.Feel_6_who = who;
        role.Feel_6_what = what;
        role.Feel_6_how = how;
        return role;
    }

    static BeanRole Plain()
    {
        // star 1 of type 1: 1150-2300, burst 105 / 550
        return Role(star: 1);
    }

    [Fact]
    public void FeelingsOnSelfRaiseOrMaximise()
    {
        // rc1 collects marks for the player's side and rc2 for the enemy's.
        int[] rc1 = new int[4], rc2 = new int[4];
        BeanRole role = Feeling(0, 4, 50);
        BeanRole enemy = Plain();
        Data.CalDamage(role, null, null, enemy, null, null, rc1, rc2);
        // Effect 4 on self raises burst rate from 105 by 50% to 157. Slot 0 marks the sixth
        // feeling, and 52 equals the 157 − 105 raise.
        Assert.Equal(new[] { 1, 0, 0, 52 }, rc1);
        Assert.Equal(new[] { 0, 0, 0, 0 }, rc2);
        Assert.Equal(157, role.Bf_rate);
        // The opponent keeps its own values.
        Assert.Equal(1150, enemy.D_min);

        role = Feeling(0, 1, 1);
        // Effect 1 on self lifts the minimum to the maximum.
        Data.CalDamage(role, null, null, null, null, null, new int[4], new int[4]);
        Assert.Equal(role.D_max, role.D_min);
        Assert.Equal(2300, role.D_min);

        role = Feeling(0, 6, 50);
        // Effect 6 raises the cloth's 100 by 50%, so it adds 150 instead of 100.
        Data.CalDamage(role, Sy(), null, null, null, null, new int[4], new int[4]);
        Assert.Equal(1150 + 150, role.D_min);

        role = Feeling(0, 7, 100);
        // Effect 7 with how 100 doubles the stone's 10% to 20%: 1150 × 120 / 100 = 1380.
        Data.CalDamage(role, null, new BeanQhs { Target = 0, Rate = 10 }, null, null, null, new int[4], new int[4]);
        Assert.Equal(1150 * 120 / 100, role.D_min);
    }

    [Fact]
    public void FeelingsOnTheOpponentLowerBreakOrMinimise()
    {
        BeanRole enemy = Plain();
        // Effect 3 on the opponent halves both power ends, so 1150–2300 becomes 575–1150.
        Data.CalDamage(Feeling(1, 3, 50), null, null, enemy, null, null, new int[4], new int[4]);
        Assert.Equal(new[] { 575, 1150 }, new[] { enemy.D_min, enemy.D_max });

        enemy = Plain();
        // Effect 1 on the opponent drops its maximum down to its minimum.
        Data.CalDamage(Feeling(1, 1, 0), null, null, enemy, null, null, new int[4], new int[4]);
        Assert.Equal(1150, enemy.D_max);

        enemy = Plain();
        // Effect 6 cancels the opponent's cloth, leaving 1150 instead of 1250.
        Data.CalDamage(Feeling(1, 6, 0), null, null, enemy, Sy(), null, new int[4], new int[4]);
        Assert.Equal(1150, enemy.D_min);

        enemy = Plain();
        // Effect 7 cancels the opponent's stone, so the maximum stays 2300 instead of 3450.
        Data.CalDamage(Feeling(1, 7, 0), null, null, enemy, null, new BeanQhs { Target = 1, Rate = 50 }, new int[4], new int[4]);
        Assert.Equal(2300, enemy.D_max);

        // the enemy's own feelings act on the player the same way
        BeanRole role = Plain();
        int[] rc2 = new int[4];
        // The enemy's effect 4 halves the player's burst rate from 105 to 52, and the mark lands
        // in the enemy's array.
        Data.CalDamage(role, null, null, Feeling(1, 4, 50), null, null, new int[4], rc2);
        Assert.Equal(52, role.Bf_rate);
        Assert.Equal(1, rc2[0]);
    }

    [Fact]
    public void FeelingsNeedStarsAndARate()
    {
        // At star 0 the sixth feeling stays locked even at rate 100: nothing is marked and power
        // stays 1000.
        BeanRole locked = Feeling(0, 1, 1, star: 0);
        int[] rc = new int[4];
        Data.CalDamage(locked, null, null, null, null, null, rc, new int[4]);
        Assert.Equal(new[] { 0, 0, 0, 0 }, rc);
        Assert.Equal(1000, locked.D_min);

        // The eighth feeling needs three stars and marks slot 2.
        BeanRole eighth = Role(star: 3);
        eighth.Feel_8_rate = 100;
        eighth.Feel_8_who = 0;
        eighth.Feel_8_what = 1;
        eighth.Feel_8_how = 1;
        rc = new int[4];
        // A null player and cloth are accepted; only the enemy side changes.
        Data.CalDamage(null, null, null, eighth, null, null, new int[4], rc);
        Assert.Equal(new[] { 0, 0, 1, 0 }, rc);
        Assert.Equal(eighth.D_max, eighth.D_min);
    }

    [Fact]
    public void LevelsSkillsAndPrices()
    {
        // Values are checked where the formulas step. Stone prices are 500 up to level 5, 1500 at
        // level 6 and 500 × 3^9 at level 50, which fits a tripling every five levels.
        Assert.Equal(400, Data.ExpPlayer(2));
        Assert.Equal(180, Data.Exp2Up(3, 2));
        // Mission experience and coins multiply a base of 70 or 140 by the first and third
        // arguments, 2 and 3.
        Assert.Equal(70 * 3 * 2, Data.Exp(2, 1, 3));
        Assert.Equal(140 * 3 * 2, Data.Coin(2, 1, 3));
        Assert.Equal(500, Data.CoinsQhs(5));
        Assert.Equal(1500, Data.CoinsQhs(6));
        Assert.Equal(500 * 19683, Data.CoinsQhs(50));
        Assert.Equal(180, Data.SkillUp(1, 500));
        Assert.Equal(30, Data.SkillLevelUp(1, 3));
        // Card level caps: (1, 5) allows 300, (3, 2) allows 80 and (2, 2) allows 70.
        Assert.Equal(300, Utils.CardLvMax(1, 5));
        Assert.Equal(80, Utils.CardLvMax(3, 2));
        Assert.Equal(70, Utils.CardLvMax(2, 2));
        Assert.True(Data.IsIn(100, 100));
        Assert.False(Data.IsIn(0, 100));
    }

    [Fact]
    public void FreeCardsSortBestFirstAndTeamBySlot()
    {
        // By Id: 4 is the only type 3, 3 has two stars, 1 and 2 share level 10, and 5 is level 9
        // with no stars.
        var free = new List<BeanRole> { Role(5, 1, 9, 0), Role(4, 3, 1, 0), Role(3, 1, 9, 2), Role(2, 1, 10, 0), Role(1, 1, 10, 0) };
        free.Sort(SdsComparer.sortSds);
        // The order 4, 3, 1, 2, 5 fits sorting by type, then star, then level, all descending,
        // with the lower Id first on a tie.
        Assert.Equal(new[] { 4, 3, 1, 2, 5 }, free.ConvertAll(r => r.Id));

        var cloths = new List<BeanSy> { new BeanSy { Id = 1, Type = 1, Equipe = 3 }, new BeanSy { Id = 2, Type = 2, Equipe = 1 } };
        // sortSy puts the higher type first; sortSyOn then orders the cloths by slot, ascending.
        cloths.Sort(SdsComparer.sortSy);
        Assert.Equal(2, cloths[0].Id);
        cloths.Sort(SdsComparer.sortSyOn);
        Assert.Equal(new[] { 1, 3 }, cloths.ConvertAll(s => s.Equipe));
    }
}
