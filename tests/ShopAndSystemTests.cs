/*
 * Drives the running game scene through the shop, handbook, settings, quit dialog, overlays,
 * audio, debug keys, data inspector and tween demos. Each test acts through real buttons and
 * toggles, then calls Run to advance game time so coroutines and animations finish before it
 * checks both the screen dump and the saved SQLite rows. Saved reads one value either from the
 * player's database (BeanPlayer.NameDB) or from the database named by O. Screen returns the
 * visible UI as "path: value" lines. Shop tests must call OpenShop first, and each reward is
 * dismissed with CloseReward so the next draw starts from a closed panel.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopAndSystemTests : GameTest
{
    /// <summary>
    /// The player-wide counters (coins, crystals, skips, souls, bgm/sound) and the per-card get
    /// flags live in this database. The owned cards are read from BeanPlayer.NameDB instead.
    /// </summary>
    static readonly string O = Consts.DB_ORIGIN_NAME;

    [Fact]
    public void SoulSummonsSpendSoulsAndSaveTheCard()
    {
        ShopController shop = OpenShop();
        // The chained assignments give the matching sds and sy counters the same value. The
        // summons cost 20, 30 and 40, as ShopRefusesWhatThePlayerCannotPay shows, so each counter
        // is left at 1. For example, 21 - 20 = 1, which is what the soul-column assert expects.
        BeanPlayer.SdsBronze = BeanPlayer.SyBronze = 21;
        BeanPlayer.SdsSilver = BeanPlayer.SySilver = 31;
        BeanPlayer.SdsGold = BeanPlayer.SyGold = 41;
        // button, its table, its soul column, the id range of the card it gives
        var summons = new (Button b, string table, string soul, int lo, int hi)[] {
            (shop.sdsBronze, "origin_sds", "sds_bronze", 182, 196), (shop.sdsSilver, "origin_sds", "sds_silver", 155, 181),
            (shop.sdsGold, "origin_sds", "sds_gold", 115, 154), (shop.syBronze, "origin_sy", "sy_bronze", 175, 189),
            (shop.sySilver, "origin_sy", "sy_silver", 148, 174), (shop.syGold, "origin_sy", "sy_gold", 121, 147) };
        // Each pass presses one summon button and checks four things: the newest card's id falls
        // in that tier's range, the single-card panel names it, the soul column dropped to 1, and
        // the card's get flag in the origin table became 1.
        foreach (var s in summons)
        {
            s.b.onClick.Invoke();
            Run(0.5f);
            // Ordering by guid descending takes the row with the highest guid as the card just
            // summoned.
            int id = int.Parse(Saved(BeanPlayer.NameDB, "select id from " + s.table + " order by guid desc limit 1"));
            Assert.InRange(id, s.lo, s.hi);
            Assert.True(shop.singlePanel.activeInHierarchy);
            Assert.Equal(Saved(BeanPlayer.NameDB, "select name from " + s.table + " order by guid desc limit 1"), shop.singleName.text);
            Assert.Equal("1", Saved(O, "select " + s.soul + " from origin_player"));
            Assert.Equal("1", Saved(O, "select get from " + s.table + " where id='" + id + "'"));
            CloseReward(shop);
        }
        // After the gold sds summon, the gold counter label shows the remaining soul: 41 - 40 = 1.
        Assert.Contains("Canvas/panel_shop/countSdsGold: 1", Screen());
        // Owned returns 7: the starter card plus the six summoned cards.
        Assert.Equal(7, Owned());
    }

    [Fact]
    public void CoinAndCrystalDrawsAndSkipsArePaidAndSaved()
    {
        // A fixed seed makes the draws repeatable, so the card counts and the gold border of the
        // first 999 card come out the same on every run.
        UnityEngine.Random.InitState(24);
        ShopController shop = OpenShop();
        shop.once.onClick.Invoke();
        Run(0.5f);
        // A single coin draw costs 200000 (199999 is refused in the next test), so the starting
        // 500000 drops to 300000.
        Assert.Equal("300000", Saved(O, "select coins from origin_player"));
        Assert.True(shop.singlePanel.activeInHierarchy);
        Assert.False(string.IsNullOrEmpty(shop.singleName.text));
        // The count is 2: the starter plus the drawn card.
        Assert.Equal(2, Owned());
        CloseReward(shop);

        shop.tenGold.onClick.Invoke();
        Run(4.5f);
        // The ten-card gold draw costs 249 crystals (248 is refused), so 1500 - 249 = 1251.
        Assert.Equal("1251", Saved(O, "select crystals from origin_player"));
        // Ten reward items are spawned under rewardParent. CloseReward clears them again, as the
        // zero count below checks.
        Assert.Equal(10, shop.rewardParent.childCount);
        Assert.Equal(12, Owned());
        CloseReward(shop);
        Assert.Equal(0, shop.rewardParent.childCount);

        shop.tenGod.onClick.Invoke();
        Run(4.5f);
        // The ten-card draw costs 999 crystals (998 is refused), so 1251 - 999 = 252.
        Assert.Equal("252", Saved(O, "select crystals from origin_player"));
        Assert.Equal(22, Owned());
        // the first card of the 999 draw is always a gold one
        string first = Screen().Split('\n').First(line => line.Contains("/reward/multy/list/FightRewardItem(Clone)/border"));
        Assert.EndsWith("border: [newCardBg/card_bg_3_0]", first);
        CloseReward(shop);

        // Buying skips costs 100 crystals (99 is refused) and adds 100 skips to the starting 10.
        // That gives 110 skips and 252 - 100 = 152 crystals, and the tip and the top bar show the
        // same numbers.
        shop.skip.onClick.Invoke();
        Run(0.2f);
        Assert.Equal("110", Saved(O, "select skips from origin_player"));
        Assert.Equal("152", Saved(O, "select crystals from origin_player"));
        Assert.Contains("Overlay/tip/dialog/content: 购买跳过次数成功，当前拥有跳过次数:110", Screen());
        Assert.Contains("Canvas/home_top/_crystals: 152", Screen());
    }

    [Fact]
    public void GodShopSellsPurpleCardsForPurpleSouls()
    {
        Open(Scene.CARD_SDS); // listed once before the purchase
        ShopController shop = OpenShop();
        // The first god-shop entry costs 600, so each purse keeps its excess: 650 - 600 = 50 and
        // 700 - 600 = 100.
        BeanPlayer.SdsPurple = 650;
        BeanPlayer.SyPurple = 700;
        shop.buyGod.onClick.Invoke();
        Run(0.2f);
        // The sds god list holds 19 entries, and the entry at index 0 is card id 96.
        Assert.Equal(19, shop.godParent.childCount);
        ItemGodBuy athena = shop.godParent.GetChild(0).GetComponent<ItemGodBuy>();
        Assert.Equal("雅典娜", athena.cardName.text);
        Assert.Equal("600", athena.cost.text);
        athena.buy.onClick.Invoke();
        Run(0.2f);
        // soulCount and the countSdsPurple label update at once. The save shows the same 50, so
        // the purchase writes sds_purple straight away.
        Assert.Equal("50", shop.soulCount.text);
        Assert.Equal("50", Saved(O, "select sds_purple from origin_player"));
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select count(*) from origin_sds where id='96'"));
        Assert.Equal("1", Saved(O, "select get from origin_sds where id='96'"));
        Assert.Equal("雅典娜", shop.singleName.text);
        Assert.Contains("countSdsPurple: 50", Screen());
        CloseReward(shop);

        // Switching on the sy toggle hides the sds god list and fills syParent with 25 entries.
        // Its first entry is also bought for 600.
        shop.syToggle.isOn = true;
        Run(0.2f);
        Assert.False(shop.godParent.gameObject.activeSelf);
        Assert.Equal(25, shop.syParent.childCount);
        shop.syParent.GetChild(0).GetComponent<ItemGodBuy>().buy.onClick.Invoke();
        Run(0.2f);
        Assert.Equal("100", shop.soulCount.text);
        Assert.Equal("100", Saved(O, "select sy_purple from origin_player"));
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select count(*) from origin_sy where id='96'"));
        Assert.Equal("1", Saved(O, "select get from origin_sy where id='96'"));
        Assert.Contains("countSyPurple: 100", Screen());

        // both reach the card list and the handbook at once
        Open(Scene.CARD_SDS);
        // The card list, shown once before the purchase, now reports page 1 of 1 holding 2 cards:
        // the starter and the bought card.
        Assert.Contains("card_sds/mCurrPage: 1/1 (2)", Screen());
        scene.menus[Scene.MENU_TJ].isOn = true;
        Run(0.5f);
        Assert.Contains("cardjiaose/role_96_face", Unmasked(scene.Get<TJSdsManager>().parentSDS));
        // Only one cloth shows unmasked in the handbook: the one just bought.
        Assert.Single(Unmasked(scene.Get<TJSyManager>().parentSY));
    }

    [Fact]
    public void ShopRefusesWhatThePlayerCannotPay()
    {
        ShopController shop = OpenShop();
        // Every amount is one below its price: 199999 coins against 200000, 998 crystals against
        // 999, souls 19/29/39 against 20/30/40, and 299 purple souls against the stone at index 7
        // priced 300. Later, 248 crystals are set against the 249 ten-draw and 99 against the 100
        // skip purchase.
        BeanPlayer.Coins = 199999;
        BeanPlayer.Crystals = 998;
        BeanPlayer.SdsBronze = BeanPlayer.SyBronze = 19;
        BeanPlayer.SdsSilver = BeanPlayer.SySilver = 29;
        BeanPlayer.SdsGold = BeanPlayer.SyGold = 39;
        BeanPlayer.SdsPurple = 299;
        foreach (Button b in new[] { shop.sdsBronze, shop.sdsSilver, shop.sdsGold, shop.syBronze, shop.sySilver, shop.syGold, shop.once, shop.tenGod })
        {
            b.onClick.Invoke();
            Run(0.1f);
        }
        BeanPlayer.Crystals = 248;
        shop.tenGold.onClick.Invoke();
        Run(0.1f);
        BeanPlayer.Crystals = 99;
        shop.skip.onClick.Invoke();
        Run(0.1f);
        shop.buyGod.onClick.Invoke();
        Run(0.1f);
        shop.godParent.GetChild(7).GetComponent<ItemGodBuy>().buy.onClick.Invoke(); // 修普诺斯, 300
        Run(0.1f);

        // A refusal opens neither the reward panel nor a tip dialog, and no card is added beyond
        // the starter.
        Assert.False(shop.rewardPanel.activeSelf);
        Assert.False(scene.Find("Overlay/tip/dialog").activeSelf);
        Assert.Equal(1, Owned());
        // The BeanPlayer fields set above are only in memory. The screen shows them, but
        // origin_player keeps its starting values, so each refused purchase wrote nothing.
        Assert.Equal("500000|1500|10|0|0|0|0|0|0|0", Saved(O, "select coins||'|'||crystals||'|'||skips||'|'||sds_bronze||'|'||sds_silver"
            + "||'|'||sds_gold||'|'||sds_purple||'|'||sy_bronze||'|'||sy_silver||'|'||sy_gold from origin_player"));
        string screen = Screen();
        foreach (string shown in new[] { "home_top/_coins: 199999", "home_top/_crystals: 99", "countSdsBronze: 19", "countSySilver: 29",
            "countSyGold: 39", "god/soulCount: 299" })
        {
            Assert.Contains(shown, screen);
        }
    }

    [Fact]
    public void HandbookListsEveryBaseCardMaskedUntilOwned()
    {
        // A new save holds exactly one sds row, the starter, so this query returns its id.
        string starter = Saved(BeanPlayer.NameDB, "select id from origin_sds");
        scene.menus[Scene.MENU_TJ].isOn = true;
        Run(0.5f);
        // The first check happens right after starting, before any restart.
        Assert.Equal(new[] { "cardjiaose/role_" + starter + "_face" }, Unmasked(scene.Get<TJSdsManager>().parentSDS)); // at once
        // Restart rebuilds the scene from the same save folder, so this check proves the unmask
        // state is read back from the database.
        Scene restarted = Restart(); // and from the save
        restarted.menus[Scene.MENU_TJ].isOn = true;
        Run(0.5f);
        Transform roles = restarted.Get<TJSdsManager>().parentSDS, cloths = restarted.Get<TJSyManager>().parentSY;
        // The handbook lists all 101 base roles and 94 base cloths, whether owned or not.
        Assert.Equal(101, roles.childCount);
        Assert.Equal(94, cloths.childCount);
        BeanTjItem[] items = Items(roles);
        Assert.Equal(new[] { "cardjiaose/role_" + starter + "_face" }, Unmasked(roles));
        Assert.True(Items(cloths).All(i => i.mask.gameObject.activeSelf));

        // Clicking a masked item still opens its detail dialog and raises the Menu3 mask. The item
        // at index 0 is the role named in the detail title.
        items[0].btn.onClick.Invoke();
        Run(0.2f);
        Assert.True(MaskController.Get().Menu3);
        Assert.True(restarted.Find("Canvas/dialogs/sds_detail").activeSelf);
        Assert.Contains("Canvas/dialogs/sds_detail/sdsName: 雅典娜", Screen());
        cloths.GetChild(25).GetComponent<BeanTjItem>().btn.onClick.Invoke();
        Run(0.2f);
        Assert.True(restarted.Find("Canvas/dialogs/sy_detail").activeSelf);
        Assert.Contains("Canvas/dialogs/sy_detail/syName: 白羊座黄金圣衣", Screen());
    }

    [Fact]
    public void SettingsSwitchMusicAndSoundAndSaveThem()
    {
        scene.menus[Scene.MENU_SETTINGS].isOn = true;
        Run(0.2f);
        SettingsController settings = scene.Get<SettingsController>();
        AudioController audio = AudioController.Get();
        Assert.True(settings.bgmToggle.isOn && settings.soundToggle.isOn);
        // The toggles write the flags synchronously: the save reads "0|0" without any Run in
        // between.
        settings.bgmToggle.isOn = false;
        settings.soundToggle.isOn = false;
        Assert.False(audio.bgmPlayer.isPlaying);
        Assert.Equal("0|0", Saved(O, "select bgm||'|'||sound from origin_player"));
        settings.bgmToggle.isOn = true;
        // Turning music back on resumes the main background clip, while sound stays off ("1|0").
        Assert.True(audio.bgmPlayer.isPlaying);
        Assert.Same(audio.mainBg, audio.bgmPlayer.clip);
        Assert.Equal("1|0", Saved(O, "select bgm||'|'||sound from origin_player"));
    }

    [Fact]
    public void EscapeAsksThenQuitsAndClosesTheDatabases()
    {
        Tip tip = Tip.Get();
        Host.PressKey(KeyCode.Escape);
        Run(0.1f);
        Assert.Contains("Overlay/tip/dialog/content: 确定退出游戏吗？", Screen());
        // The confirm dialog pauses the game through timeScale 0. Cancel restores 1, hides the tip
        // and requests no quit.
        Assert.Equal(0, Time.timeScale);
        tip.btnCancel.onClick.Invoke();
        Assert.Equal(1, Time.timeScale);
        Assert.False(tip.tip.activeSelf);
        Assert.False(Host.QuitRequested);

        Host.PressKey(KeyCode.Escape);
        Run(0.1f);
        // Logged captures the Debug.Log output produced while Sure runs. Confirming both requests
        // the quit and disconnects the player database (test_1.db) and sds_origin.db.
        string log = Logged(() => tip.btnSure.onClick.Invoke());
        Assert.True(Host.QuitRequested);
        Assert.Contains("Disconnected from db URI = file:" + Application.persistentDataPath + "/test_1.db", log);
        Assert.Contains("Disconnected from db URI = file:" + Application.persistentDataPath + "/sds_origin.db", log);
    }

    [Fact]
    public void OverlaysShowAndHide()
    {
        Tip tip = Tip.Get();
        bool sure = false;
        // Show takes a title, the content, then two actions. Only the fourth is set here, so
        // Cancel closes the dialog without setting sure.
        tip.Show("标题", "内容", null, () => sure = true);
        Assert.Contains("Overlay/tip/dialog/title: 标题", Screen());
        Assert.True(tip.mask.enabled);
        tip.btnCancel.onClick.Invoke();
        Assert.False(tip.tip.activeSelf || tip.mask.enabled);
        // A null title falls back to the default title. No callback was passed this time, so Sure
        // leaves sure false: callbacks do not carry over from an earlier Show.
        tip.Show(null, "再来");
        Assert.Contains("Overlay/tip/dialog/title: 提示", Screen());
        tip.btnSure.onClick.Invoke();
        Assert.False(sure);
        Assert.False(tip.tip.activeSelf);

        Loading loading = Loading.Get();
        loading.Show();
        // The spinner angle must change while Loading is shown, and stay fixed after Hide.
        Vector3 angle = loading.loading.transform.localEulerAngles;
        Run(0.3f);
        Assert.True(loading.self.enabled && loading.loading.gameObject.activeSelf);
        Assert.NotEqual(angle, loading.loading.transform.localEulerAngles);
        loading.Hide();
        angle = loading.loading.transform.localEulerAngles;
        Run(0.3f);
        Assert.False(loading.self.enabled || loading.loading.gameObject.activeSelf);
        Assert.Equal(angle, loading.loading.transform.localEulerAngles);

        MaskController.Get().Menu4 = true;
        Assert.True(MaskController.Get().menu4Mask.enabled);
        MaskController.Get().Menu4 = false;
        Assert.False(MaskController.Get().menu4Mask.enabled);

        // Finish switches from the fight canvas back to the main canvas and refreshes the top bar,
        // which shows the user test_1 again.
        scene.canvas.SetActive(false);
        scene.fightCanvas.SetActive(true);
        scene.Get<FightFinish>().Finish();
        Assert.True(scene.canvas.activeSelf);
        Assert.False(scene.fightCanvas.activeSelf);
        Assert.Contains("Canvas/home_top/_user: test_1", Screen());
    }

    [Fact]
    public void MusicAndSoundsPlayOnlyWhenEnabled()
    {
        AudioController audio = AudioController.Get();
        Assert.True(audio.bgmPlayer.isPlaying);
        Assert.Same(audio.mainBg, audio.bgmPlayer.clip);
        audio.PlayFight();
        Assert.Same(audio.fightBg, audio.bgmPlayer.clip);
        // PlayWelcome(true) switches the clip and plays. PlayMain(false) stops the music player
        // instead.
        audio.PlayWelcome(true);
        Assert.Same(audio.welcome, audio.bgmPlayer.clip);
        Assert.True(audio.bgmPlayer.isPlaying);
        audio.PlayMain(false);
        Assert.False(audio.bgmPlayer.isPlaying);

        // With music disabled, every Play call leaves the player silent, even when passed true.
        audio.EnableBgm(false);
        foreach (Action play in new Action[] { () => audio.PlayFight(), () => audio.PlayWelcome(true), () => audio.PlayMain(true) })
        {
            play();
            Assert.False(audio.bgmPlayer.isPlaying);
        }

        // soundPlayer.lastOneShot records the last clip played. PlayWin(false) plays the lose
        // clip.
        audio.PlayWin(false);
        Assert.Same(audio.fightLose, audio.soundPlayer.lastOneShot);
        audio.PlayLevelUp();
        Assert.Same(audio.levelUp, audio.soundPlayer.lastOneShot);
        audio.EnableSound(false);
        // With sound disabled, PlayGetCard plays nothing, so lastOneShot still holds the level-up
        // clip.
        audio.PlayGetCard();
        Assert.Same(audio.levelUp, audio.soundPlayer.lastOneShot);
    }

    [Fact]
    public void DebugKeysGiveCardsStonesAndLevels()
    {
        // The seed fixes which cards the debug keys roll.
        UnityEngine.Random.InitState(30);
        foreach (KeyCode key in new[] { KeyCode.A, KeyCode.B, KeyCode.C, KeyCode.D })
        {
            Host.PressKey(key);
            Run(0.1f);
        }
        // Key C raises the level, as LevelUp in TeamTests uses it. After the four keys, the save
        // holds one extra role beside the starter, one cloth and one stone, and the level is 2.
        Assert.Equal("2", Saved(BeanPlayer.NameDB, "select count(*) from origin_sds"));
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select count(*) from origin_sy"));
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select sum(count) from origin_qhs"));
        Assert.Contains("Canvas/home_top/_lv: 2", Screen());
    }

    [Fact]
    public void DataInspectorLogsTheChosenRolesPower()
    {
        DataTest data = scene.Get<DataTest>();
        // 天马座星矢 lv 2 (bronze, no bond partner on the team), cloth 96 lv 2 (not his), stone 8 (二级战力石, +6%)
        data.roleId = 182;
        data.roleLv = 2;
        data.syLv = 2;
        data.qhsId = 8;
        // Setting refresh makes the inspector recompute once on the next update and clear the flag
        // again. Its result goes to the log.
        data.refresh = true;
        string log = Logged(() => Run(0.1f));
        Assert.False(data.refresh);
        Assert.Contains("天马座星矢 战斗力:333-443 爆发率:70 爆发伤害:350", log);
    }

    [Fact]
    public void TweenDemosMoveLoopAndFollowTheirSequence()
    {
        Transform a = scene.Get<Basics>().cubeA, b = scene.Get<Basics>().cubeB, target = scene.Get<Sequences>().target;
        float minX = 0, maxXLate = -2, minScaleY = 1;
        Vector3 atMinScale = Vector3.zero;
        // Steps 270 frames of Program.FRAME each. On every frame, cube A must stay on the line y =
        // -x (to 3 decimals) and cube B must match A exactly.
        for (int frame = 0; frame < 9 * 30; frame++)
        {
            Host.Frame(Program.FRAME);
            Assert.Equal(a.position.y, -a.position.x, 3);
            Assert.Equal(a.position, b.position);
            minX = Math.Min(minX, a.position.x);
            // Only frames after 90 count toward maxXLate, so a return to x = 0 proves the cubes
            // came back rather than just started there.
            if (frame > 3 * 30) maxXLate = Math.Max(maxXLate, a.position.x);
            // squashed only once it is up
            if (target.localScale.y < 0.99f) Assert.Equal(2, target.position.y, 2);
            // Records where the target is at its smallest y scale, to check that the squash
            // happens 4 to the right at height 2.
            if (target.localScale.y < minScaleY)
            {
                minScaleY = target.localScale.y;
                atMinScale = target.position;
            }
        }
        // the cubes go to (-2, 2) and back, again and again
        Assert.Equal(-2, minX, 1);
        Assert.Equal(0, maxXLate, 1);
        // move up, then squash, while sliding 4 to the right; four yoyo loops end where it began
        Assert.Equal(0.2f, minScaleY, 1);
        Assert.Equal(4, atMinScale.x, 1);
        Assert.Equal(2, atMinScale.y, 1);
        Assert.Equal(Vector3.zero, target.position);
        Assert.Equal(1, target.localScale.y, 3);
    }

    // ---------------------------------------------------------------- helpers

    private ShopController OpenShop()
    {
        // The 0.6 s run lets the menu switch finish before ShopController is fetched.
        scene.menus[Scene.MENU_SHOP].isOn = true;
        Run(0.6f);
        return scene.Get<ShopController>();
    }

    private void CloseReward(ShopController shop)
    {
        // Asserting the panel is inactive here keeps every caller from leaving a reward open.
        scene.Find("Canvas/panel_shop/reward/close").GetComponent<Button>().onClick.Invoke();
        Run(0.1f);
        Assert.False(shop.rewardPanel.activeSelf);
    }

    /// <summary>Cards and stones the player owns, read back from the save.</summary>
    private static int Owned()
    {
        // Adds the owned roles, the owned cloths and the summed stone counts from the player's
        // database.
        return int.Parse(Saved(BeanPlayer.NameDB, "select (select count(*) from origin_sds) + (select count(*) from origin_sy)"
            + " + (select sum(count) from origin_qhs)"));
    }

    private static BeanTjItem[] Items(Transform list)
    {
        // Returns the BeanTjItem of each child, in sibling order.
        return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<BeanTjItem>()).ToArray();
    }

    /// <summary>The faces of the handbook items shown without a mask.</summary>
    private static string[] Unmasked(Transform list)
    {
        // An item counts as unmasked when its mask object is inactive. Its face sprite name
        // identifies the card.
        return Items(list).Where(i => !i.mask.gameObject.activeSelf).Select(i => i.face.sprite.name).ToArray();
    }

    /// <summary>The game started again on the same save folder, welcome button pressed.</summary>
    private static Scene Restart()
    {
        // Builds a second scene over the same save. One frame lets it start, and the welcome press
        // followed by Run(1) loads the player before it is returned.
        Scene restarted = Scene.Build();
        Host.Frame(Program.FRAME);
        restarted.welcomeButton.onClick.Invoke();
        Run(1);
        return restarted;
    }

    /// <summary>What the game writes to standard error (Debug.Log) while the action runs.</summary>
    private static string Logged(Action action)
    {
        // Console.Error is swapped for a StringWriter and restored in finally, so a throwing
        // action still gives the stream back.
        TextWriter old = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetError(old);
        }
        return log.ToString();
    }
}
