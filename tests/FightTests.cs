/*
 * End-to-end tests of missions, arena and fights, driven through the UI. Each test clicks real
 * buttons and menu toggles, advances simulated time with Run, then checks the screen and the
 * player's saved databases. The helpers at the bottom repeat the player's steps: put the starter
 * on the team, open the lowest chapter, start its first mission and tap through the result panels.
 * Outcomes are fixed by raising the starter's power, the mission's damage or the random seed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 20–23: missions, arena, the fight and the skill animation.</summary>
public class FightTests : GameTest
{
    /// <summary>
    /// Looked up through scene.Get on every use.
    /// </summary>
    private FightController Fight => scene.Get<FightController>();

    // ------------------------------------------------------------------ job tests

    [Fact]
    public void MissionsShowClearedPlusNextNeedATeamAndSweepSpendsASkip() // job 20
    {
        // A fresh save has one chapter and ten skips, and offers only the first mission, with no
        // sweep because nothing is cleared yet.
        OpenChapter();
        Assert.Equal(1, List("Canvas/panel_mission/list").Length);
        Assert.Contains("Canvas/panel_mission/list/1/fightName: 银河战争", Screen());
        Assert.Contains("Canvas/panel_mission/mission/skips: 跳过:10", Screen());
        FightMissionItem[] missions = Missions();
        Assert.Equal(new[] { "初战独角兽" }, missions.Select(m => m.missionName.text));
        Assert.False(missions[0].sweep.gameObject.activeSelf);

        // With nobody on the team the mission is refused with a tip, and the fight canvas stays
        // hidden.
        missions[0].btn.onClick.Invoke();
        Run(0.5f);
        Assert.Equal("请先上阵战斗卡牌", TipShown());
        Assert.False(scene.fightCanvas.activeSelf);
        // Dismisses the tip before the save is changed.
        scene.Get<Tip>().btnSure.onClick.Invoke();

        // the first mission cleared: it gets a sweep button and the second one opens
        Execute(BeanPlayer.NameDB, "update mission set state='1' where guid=1");
        // A cleared state written straight to the database only shows once the chapter is opened
        // again.
        PutStarterOnTeam();
        OpenChapter();
        missions = Missions();
        // The newest mission is listed first, and only the cleared one offers a sweep.
        Assert.Equal(new[] { "天龙的庐山升龙霸", "初战独角兽" }, missions.Select(m => m.missionName.text));
        Assert.Equal(new[] { false, true }, missions.Select(m => m.sweep.gameObject.activeSelf));

        // Sweeping a cleared mission costs one skip, skips the fight itself and lands on the win
        // panel with its coin reward.
        missions[1].sweep.onClick.Invoke();
        Run(0.5f);
        Assert.Equal("9", Saved(Consts.DB_ORIGIN_NAME, "select skips from origin_player"));
        Assert.False(scene.canvas.activeSelf);
        Assert.True(Fight.containerWin.activeSelf);
        Assert.StartsWith("获得银币:500\n", Fight.numReward.text);
    }

    [Fact]
    public void ArenaListsStagesFightsAndSweeps() // job 21
    {
        // the easiest stage (guid 94) saved as cleared: it and the next one are listed
        Execute(BeanPlayer.NameDB, "update arena set status='1' where guid=94");
        // Reloads the arena stages after the SQL change.
        ArenaManager.Init();
        PutStarterOnTeam();
        scene.menus[Scene.MENU_ARENA].isOn = true;
        Run(1);
        // The harder stage comes first, so index 1 is the cleared stage 94 with the sweep and
        // index 0 is the next stage to fight.
        ArenaItem[] stages = List("Canvas/panel_arena/list").Select(t => t.GetComponent<ArenaItem>()).ToArray();
        Assert.Equal(new[] { "白鸟座的试炼", "天马座的试炼" }, stages.Select(a => a.arena.text));
        Assert.Equal(new[] { false, true }, stages.Select(a => a.sweep.gameObject.activeSelf));

        // The sweep brings skips to 9 on screen and in the save, and adds 1000 coins and 1 crystal
        // to the starting 500000 and 1500.
        stages[1].sweep.onClick.Invoke();
        Run(0.5f);
        Assert.Equal("跳过:9", scene.Get<ArenaController>().skips.text);
        Assert.Equal("9", Saved(Consts.DB_ORIGIN_NAME, "select skips from origin_player"));
        Assert.Equal("获得银币:1000\n获得钻石:1", Fight.numReward.text);
        Assert.Equal("501000", Saved(Consts.DB_ORIGIN_NAME, "select coins from origin_player"));
        Assert.Equal("1501", Saved(Consts.DB_ORIGIN_NAME, "select crystals from origin_player"));
        Continue(2); // win panel → card rewards → main
        Assert.False(scene.fightCanvas.activeSelf);

        // Fighting the uncleared stage opens the fight canvas with that stage's name and enemies.
        stages[0].btn.onClick.Invoke();
        Run(1);
        Assert.True(scene.fightCanvas.activeSelf);
        Assert.Equal("白鸟座的试炼", Fight.preName2.text);
        Transform[] enemies = List("FightCanvas/fight/pre/preParent2");
        Assert.Equal(2, enemies.Length); // 95 - guid enemies of the stage's boss, level 2 * (95 - guid)
        // Every enemy shows the stage boss's card face at level 4.
        Assert.All(enemies, e => Assert.Equal("cardjiaose/role_184_face", e.GetComponent<FightRoleItem>().body.sprite.name));
        Assert.All(enemies, e => Assert.Equal("4", e.GetComponent<FightRoleItem>().lv.text));
    }

    [Fact]
    public void FightWinPaysLevelsUpSavesRewardsAndGoesBack() // job 22
    {
        PutStarterOnTeam();
        BeanRole starter = RoleManager.ArrayOn[0];
        // This is the same object as the team slot, so the fight uses the raised power.
        starter.D_min = starter.D_max = 1000000; // a sure win
        // A fixed seed makes the card drop checked later the same on every run.
        UnityEngine.Random.InitState(7);
        StartFirstMission();

        // After three seconds the fight panel shows the player's card against a level 2 enemy;
        // twelve more seconds finish the round.
        Run(3);
        Assert.True(Fight.containerFight.activeSelf);
        Assert.Equal(starter.Name, Fight.fightName1.text);
        Assert.Equal("2", Fight.fightLv2.text);
        Run(12);
        Assert.True(Fight.containerBonus.activeSelf);
        Assert.Equal("1", Fight.winCount1.text);
        Assert.Equal("0", Fight.winCount2.text);

        // The first tap shows the win. Coins and experience are paid and saved, level 1 becomes 2,
        // and mission 1 is stored as cleared.
        Continue();
        Assert.Equal("fightImage/fight_all_success", Fight.resultWinOrLose.sprite.name);
        Assert.Equal("获得银币:500\n获得经验:100", Fight.numReward.text);
        Assert.Equal("500500", Saved(Consts.DB_ORIGIN_NAME, "select coins from origin_player"));
        Assert.Equal("2", Saved(Consts.DB_ORIGIN_NAME, "select lv from origin_player"));
        Assert.Equal("0", Saved(Consts.DB_ORIGIN_NAME, "select exp from origin_player"));
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select state from mission where guid=1"));

        // The second tap shows the level-up panel.
        Continue();
        Assert.True(Fight.containerLevel.activeSelf);
        Assert.Equal("1", Fight.levelNow.text);
        Assert.Equal("2", Fight.levelNext.text);

        // The third tap shows the card rewards; each visible reward is a new saved card next to
        // the single starter.
        Continue();
        Assert.True(Fight.containerCard.activeSelf);
        FightRewardItem[] rewards = List("FightCanvas/fight/card/list").Select(t => t.GetComponent<FightRewardItem>()).ToArray();
        int cards = rewards.Count(r => r.bg.gameObject.activeSelf);
        Assert.True(cards > 0, "seed 7 drops a card");
        Assert.Equal((1 + cards).ToString(), Saved(BeanPlayer.NameDB, "select count(*) from origin_sds"));
        // A bronze soul reward shows its count after a five-character prefix, and the saved
        // sds_bronze must equal it, or be 0 when none dropped.
        FightRewardItem soul = rewards.FirstOrDefault(r => r.nameText.text.StartsWith("青铜战魂x"));
        Assert.Equal(soul == null ? "0" : soul.nameText.text.Substring(5), Saved(Consts.DB_ORIGIN_NAME, "select sds_bronze from origin_player"));

        // The fourth tap leaves the fight, and the home bar shows the new level.
        Continue();
        Assert.False(scene.fightCanvas.activeSelf);
        Assert.True(scene.canvas.activeSelf);
        Assert.Contains("Canvas/home_top/_lv: 2", Screen());
    }

    [Fact]
    public void SkillAnimationShowsTheSkillWordsThenPlaysTheSkillState() // job 23
    {
        PutStarterOnTeam();
        StartFirstMission();
        Run(3);
        Fight.skip.onClick.Invoke(); // no playback of the fight's own
        // The skill name holds dash-separated words, and each word picks its own sprite.
        BeanRole role = RoleManager.ArrayOn[0];
        string[] words = role.SkillName.Split('-');
        SkillController skill = scene.Get<SkillController>();
        Fight.containerSkill.SetActive(true); // as the fight does before playing a skill
        // Played directly with the starter's record. After 0.1 s only the first word shows, the
        // border and skill animator stay hidden, and the background and body sprites come from the
        // role's type and Id.
        skill.PlayAnim(new FightRecord(role, 100, 50, 0, 150, 300), 1);
        Run(0.1f);
        Assert.True(skill.word1.gameObject.activeSelf);
        Assert.False(skill.wordBorder.gameObject.activeSelf);
        Assert.Equal("skill/t1_" + words[0], skill.word1.sprite.name);
        Assert.Equal("skill/skill_bg_" + role.Type, skill.bg.sprite.name);
        Assert.Equal("cardjiaosebody/role_body_" + role.Id, skill.body.sprite.name);
        Assert.False(skill.skillAnimator.gameObject.activeSelf);

        // Two seconds later the second and third words, the border and the skill state named by
        // Skill_id have all appeared.
        Run(2);
        Assert.Equal("skill/t2_" + words[1], skill.word2.sprite.name);
        Assert.Equal("skill/t3_" + words[2], skill.word3.sprite.name);
        Assert.True(skill.word3.gameObject.activeSelf);
        Assert.True(skill.wordBorder.gameObject.activeSelf);
        Assert.True(skill.skillAnimator.gameObject.activeSelf);
        Assert.Equal(role.Skill_id, skill.skillAnimator.lastPlayedState);

        role = (BeanRole)Tools.CloneObject(role); // a two-word name after a three-word one
        role.SkillName = words[0] + "-" + words[1];
        // Replaying with two words must hide the third word left over from the previous run, while
        // the border still shows.
        skill.PlayAnim(new FightRecord(role, 100, 50, 0, 150, 300), 1);
        Run(2);
        Assert.False(skill.word3.gameObject.activeSelf);
        Assert.True(skill.wordBorder.gameObject.activeSelf);
    }

    // ------------------------------------------------------------------ rules

    [Fact]
    public void LostFightSkippedGoesBackToMainWithNothingGained()
    {
        PutStarterOnTeam();
        StartFirstMission();
        FightController.Mission.Damage = 10000000; // a sure loss
        Run(3);
        // Skipping a lost fight goes straight to the result panel with one win for the enemy.
        Fight.skip.onClick.Invoke();
        Run(0.1f);
        Assert.True(Fight.containerBonus.activeSelf);
        Assert.False(Fight.containerFight.activeSelf);
        Assert.Equal("0", Fight.winCount1.text);
        Assert.Equal("1", Fight.winCount2.text);

        // A loss shows no reward text, and the next tap skips the card panel and returns home.
        Continue();
        Assert.Equal("fightImage/fight_all_fail", Fight.resultWinOrLose.sprite.name);
        Assert.Equal(string.Empty, Fight.numReward.text);
        Continue();
        Assert.False(Fight.containerCard.activeSelf);
        Assert.False(scene.fightCanvas.activeSelf);
        Assert.True(scene.canvas.activeSelf);
        // Coins, level, mission state and card count all stay at the starting save.
        Assert.Equal("500000", Saved(Consts.DB_ORIGIN_NAME, "select coins from origin_player"));
        Assert.Equal("1", Saved(Consts.DB_ORIGIN_NAME, "select lv from origin_player"));
        Assert.Equal("0", Saved(BeanPlayer.NameDB, "select state from mission where guid=1"));
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select count(*) from origin_sds"));
    }

    [Fact]
    public void ABossOnlyMissionWonDropsNoMinion()
    {
        // Mission 1 is rewritten as a single boss, Id 186.
        Execute(BeanPlayer.NameDB, "update mission set boss='186', count='1' where guid=1");
        PutStarterOnTeam();
        RoleManager.ArrayOn[0].D_min = RoleManager.ArrayOn[0].D_max = 1000000;
        UnityEngine.Random.InitState(1); // one minion drop rolled
        StartFirstMission();
        Run(3);
        Fight.skip.onClick.Invoke();
        Run(0.1f);
        // After the skip, three taps reach the card rewards.
        Continue(3);
        Assert.True(Fight.containerCard.activeSelf);
        // No free card with an Id between 200 and 300 may appear.
        Assert.DoesNotContain(RoleManager.ArrayFree, r => r.Id > 200 && r.Id < 300);
    }

    [Fact]
    public void SpeedCyclesByLevelAndIsSaved()
    {
        PutStarterOnTeam();
        StartFirstMission();
        Run(3);
        // At level 1 the speed button only shows the unlock tip and stays at ×1.
        Fight.faster.onClick.Invoke();
        Assert.Equal("升到10级后开启2倍加速,30级后开启4倍加速", TipShown());
        Assert.Equal("fightImage/fight_speed_x1", Fight.faster.image.sprite.name);
        scene.Get<Tip>().btnSure.onClick.Invoke();
        Host.PressKey(KeyCode.Escape); // the quit tip over the fight; cancel resumes it
        Host.Frame(Program.FRAME);
        Assert.Equal("确定退出游戏吗？", TipShown());
        scene.Get<Tip>().btnCancel.onClick.Invoke();
        // Cancelling the quit tip sets the time scale back to 1.
        Assert.Equal(1, Time.timeScale);

        BeanPlayer.Lv = 10; // ×2 only: 1 → 2 → 1
        // Each click returns the sprite suffix and the saved speed; the saved value counts from 0
        // and the suffix from 1.
        Assert.Equal(new[] { "2:1", "1:0" }, new[] { Faster(), Faster() });
        BeanPlayer.Lv = 30; // ×2 and ×4: 1 → 2 → 4 → 1
        Assert.Equal(new[] { "2:1", "3:2", "1:0" }, new[] { Faster(), Faster(), Faster() });
    }

    [Fact]
    public void ClearingAChaptersLastMissionOpensTheNextChapter()
    {
        // Column id selects every mission of chapter 1, where the other tests use guid.
        Execute(BeanPlayer.NameDB, "update mission set state='1' where id='1'");
        OpenChapter();
        Run(0.5f);
        // Opening a chapter whose missions are all cleared saves the chapter itself as cleared.
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select state from mission_menu where id='1'"));
        // The newly opened second chapter is listed above the first.
        Assert.Equal(new[] { "白银圣斗士", "银河战争" },
            List("Canvas/panel_mission/list").Select(t => t.GetComponent<FightMainItem>().fightName.text));
        Assert.Equal(4, Missions().Length); // all four cleared, none of chapter 2 listed here
    }

    [Fact]
    public void RefusalsWithoutTeamOrSkips()
    {
        // Stage 94 is cleared so a sweep button exists, but the team is still empty.
        Execute(BeanPlayer.NameDB, "update arena set status='1' where guid=94");
        ArenaManager.Init();
        scene.menus[Scene.MENU_ARENA].isOn = true;
        Run(1);
        ArenaItem stage = List("Canvas/panel_arena/list")[1].GetComponent<ArenaItem>();
        // Fighting with no team is refused with the same tip as for missions.
        stage.btn.onClick.Invoke();
        Assert.Equal("请先上阵战斗卡牌", TipShown());
        Assert.False(scene.fightCanvas.activeSelf);

        PutStarterOnTeam();
        // Skips are set to 0 only in memory; the final check confirms the saved 10 was not spent.
        BeanPlayer.Skips = 0;
        scene.menus[Scene.MENU_ARENA].isOn = true;
        Run(1);
        // The arena sweep and the mission sweep both refuse with the same message when no skips
        // remain.
        stage.sweep.onClick.Invoke();
        Assert.Equal("扫荡次数不足", TipShown());
        Execute(BeanPlayer.NameDB, "update mission set state='1' where guid=1");
        OpenChapter();
        Missions()[1].sweep.onClick.Invoke();
        Assert.Equal("扫荡次数不足", TipShown());
        Run(0.5f);
        Assert.False(scene.fightCanvas.activeSelf);
        Assert.Equal("10", Saved(Consts.DB_ORIGIN_NAME, "select skips from origin_player"));
    }

    // ------------------------------------------------------------------ helpers

    /// <summary>The player's way: card tab, the first open slot, the starter card's battle button.</summary>
    private void PutStarterOnTeam()
    {
        // Card tab, the first team slot's role button, then the first card offered in the team
        // dialog; a saved equipe of 1 shows the card was placed.
        scene.menus[Scene.MENU_CARD].isOn = true;
        Run(0.5f);
        List("Canvas/panel_card/card_team/list")[0].GetComponent<BeanCardTeamItem>().btn_role.onClick.Invoke();
        Run(0.5f);
        List("Canvas/dialogs/sds_on/list")[0].GetComponent<CardSDSItem>().btn_sale.onClick.Invoke();
        Run(0.5f);
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select equipe from origin_sds"));
    }

    /// <summary>Missions tab, then the lowest chapter listed.</summary>
    private void OpenChapter()
    {
        scene.menus[Scene.MENU_MISSION].isOn = true;
        Run(0.5f);
        Transform[] chapters = List("Canvas/panel_mission/list");
        // The last child is the lowest chapter, because newer chapters are listed first.
        chapters[chapters.Length - 1].GetComponent<FightMainItem>().btn.onClick.Invoke();
        Run(0.5f);
    }

    private void StartFirstMission()
    {
        OpenChapter();
        // Starting a mission swaps the main canvas for the fight canvas at once.
        Missions()[0].btn.onClick.Invoke();
        Assert.True(scene.fightCanvas.activeSelf);
        Assert.False(scene.canvas.activeSelf);
    }

    private FightMissionItem[] Missions()
    {
        return List("Canvas/panel_mission/mission/list").Select(t => t.GetComponent<FightMissionItem>()).ToArray();
    }

    /// <summary>Taps the fight's continue area.</summary>
    private void Continue(int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            // Each tap gets half a second for the next panel to open.
            Fight.tapSkip.onClick.Invoke();
            Run(0.5f);
        }
    }

    /// <summary>Clicks the speed button: "sprite suffix:saved speed".</summary>
    private string Faster()
    {
        Fight.faster.onClick.Invoke();
        // Strips the fixed sprite name prefix, leaving only its number.
        return Fight.faster.image.sprite.name.Substring("fightImage/fight_speed_x".Length)
            + ":" + Saved(Consts.DB_ORIGIN_NAME, "select speed from origin_player");
    }

    private string TipShown()
    {
        Tip tip = scene.Get<Tip>();
        // Fails the test when no tip is visible, so callers need not check for one.
        Assert.True(tip.tip.activeInHierarchy);
        return tip.content.text;
    }

    private Transform[] List(string path)
    {
        Transform list = scene.Find(path).transform;
        // Children come back in hierarchy order, the order the list shows them.
        return Enumerable.Range(0, list.childCount).Select(list.GetChild).ToArray();
    }

    private static void Execute(string db, string sql)
    {
        // Runs a raw update on the named database.
        DBManager.Get().GetDB(db).ExecuteUpdate(sql);
    }
}
