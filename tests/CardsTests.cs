/*
 * Drives the card screens end to end through their buttons, then checks the results on screen and
 * in the saved databases. Most tests seed cards with the static Give helpers and open a card
 * scene. They find list items by their shown name and click through the sale, combine, level-up or
 * star-up dialogs, accepting prompts with Sure. Assertions read shown text through Shows, count
 * list children, and query the card and player tables through Db and Player. Coin figures in the
 * asserts start from 500000, so each expected total is that start plus sale prices or minus costs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 9-19: card lists, sale, combine, details, level-up, star-up. Cards are given as the Test
// component's debug keys do; the random gold starter card is always there too.
public class CardsTests : GameTest
{
    /// <summary>
    /// Scene paths of the role and cloth card lists, the two level-up material lists and the
    /// combine rows; each test completes a combine path as "row/colParent/row-column/...".
    /// </summary>
    const string SDS_LIST = "Canvas/panel_card/card_sds/list", SY_LIST = "Canvas/panel_card/card_sy/list";
    const string SDS_MATERIALS = "Canvas/dialogs/sds_update/panelUpdate/list", SY_MATERIALS = "Canvas/dialogs/sy_update/panelUpdate/list";
    const string COMBINE = "Canvas/dialogs/combine/rows/";

    /// <summary>
    /// Adds n role cards of the given id at the quality its origin record holds, then raises the
    /// refresh flag so the role card list is rebuilt before it is next read.
    /// </summary>
    static void GiveRoles(int id, int n)
    {
        for (int i = 0; i < n; i++) Utils.GetOneSds(id, RoleManager.OriginRole[id].Quality_curr);
        Waiter.FLAG_REFRESH_CARD_SDS = true;
    }

    /// <summary>
    /// Works like GiveRoles, but for cloths and with the cloth list's own refresh flag.
    /// </summary>
    static void GiveCloths(int id, int n)
    {
        for (int i = 0; i < n; i++) Utils.GetOneSy(id, SyManager.OriginSy[id].Quality_curr);
        Waiter.FLAG_REFRESH_CARD_SY = true;
    }

    /// <summary>
    /// Adds n stones of the given id and raises no refresh flag, so the tests here call it before
    /// opening the stone scene or the combine dialog.
    /// </summary>
    static void GiveStones(int id, int n)
    {
        for (int i = 0; i < n; i++) Utils.getOneQhs(id);
    }

    /// <summary>
    /// Scans the children of the list at the given path in order and returns the first T the
    /// predicate accepts, or null when none does; the stone sale test relies on that null to see an
    /// item gone.
    /// </summary>
    T Item<T>(string list, Func<T, bool> match) where T : Component
    {
        Transform t = scene.Find(list).transform;
        for (int i = 0; i < t.childCount; i++)
        {
            if (match(t.GetChild(i).GetComponent<T>())) return t.GetChild(i).GetComponent<T>();
        }
        return null;
    }

    /// <summary>
    /// The name lookups compare the item's shown name, so with several copies they return the first
    /// in list order; the lambda overloads pick by other shown fields, such as level.
    /// </summary>
    CardSDSItem Role(Func<CardSDSItem, bool> match) => Item(SDS_LIST, match);
    CardSDSItem Role(string name) => Role(i => i.role_name.text == name);
    CardSYItem Cloth(Func<CardSYItem, bool> match) => Item(SY_LIST, match);
    CardSYItem Cloth(string name) => Cloth(i => i.role_name.text == name);
    CardQhsItem Stone(string name) => Item<CardQhsItem>("Canvas/panel_card/card_qhs/list", i => i.role_name.text == name);
    /// <summary>
    /// The material lookups skip items already selected, so clicking the same name twice picks two
    /// different copies instead of toggling one copy off again.
    /// </summary>
    ItemSdsLevelUp RoleMaterial(string name) => Item<ItemSdsLevelUp>(SDS_MATERIALS, i => i.role_name.text == name && !i.isSelected());
    ItemSyLevelUp ClothMaterial(string name) => Item<ItemSyLevelUp>(SY_MATERIALS, i => i.role_name.text == name && !i.isSelected());

    /// <summary>
    /// For the card lists this is the number of items on the current page, 30 at most in these
    /// tests.
    /// </summary>
    int Count(string list) => scene.Find(list).transform.childCount;
    bool Active(string path) => scene.Find(path).activeSelf;
    Button Btn(string path) => scene.Find(path).GetComponent<Button>();

    /// <summary>
    /// Fails the test if the button is not active in the hierarchy, so a click never reaches a
    /// hidden control; after the handlers run, it calls Run with the given seconds (half a second
    /// by default) before the caller reads the scene.
    /// </summary>
    void Click(Button button, float seconds = 0.5f)
    {
        Assert.True(button.gameObject.activeInHierarchy);
        button.onClick.Invoke();
        Run(seconds);
    }

    /// <summary>
    /// Presses the sure button of the shared tip dialog to accept a confirmation prompt.
    /// </summary>
    void Sure() => Click(scene.Get<Tip>().btnSure);
    static void Shows(string text) => Assert.Contains(text, Screen());
    /// <summary>
    /// Db runs SQL on the player's card database; Player reads one column of the test_1 row in
    /// origin_player and returns it as text.
    /// </summary>
    static string Db(string sql) => Saved(BeanPlayer.NameDB, sql);
    static string Player(string column) => Saved(Consts.DB_ORIGIN_NAME, "select " + column + " from origin_player where name='test_1'");

    /// <summary>Per route: update, improve, change active (1/0) and the change button's sprite</summary>
    string Routes(string dialog, Action<int> setData, params int[] routes)
    {
        // Builds one group per route. For example, "111 cardImage/button_sale|" means all three
        // buttons show and the change button carries that sprite, and "000|" means none shows; the
        // sprite name is added only while change is active.
        string s = string.Empty;
        foreach (int route in routes)
        {
            // Each route is applied through the callback, and Run(0.2f) is called before the
            // buttons' active states are read.
            setData(route);
            Run(0.2f);
            foreach (string b in new[] { "update", "improve", "change" }) s += Active("Canvas/dialogs/" + dialog + "/" + b) ? "1" : "0";
            s += Active("Canvas/dialogs/" + dialog + "/change") ? " " + Btn("Canvas/dialogs/" + dialog + "/change").image.sprite.name + "|" : "|";
        }
        return s;
    }

    [Fact]
    public void RoleCardsPageSellAndBatchSell() // job 9
    {
        GiveRoles(103, 1); // purple base card: 480 coins, cost 300
        GiveRoles(211, 29); // minions: 120 coins
        Open(Scene.CARD_SDS);
        // The 31 cards are the purple card, 29 minions and the starter; at 30 a page that makes
        // two pages, with 30 items on page 1.
        Shows("card_sds/mCurrPage: 1/2 (31)");
        Assert.Equal(30, Count(SDS_LIST));

        Click(Role("修普诺斯").btn_sale);
        Shows("tip/dialog/content: 确认要出售该卡牌吗？");
        Sure();
        Shows("card_sds/mCurrPage: 1/1 (30)");
        Shows("home_top/_coins: 500480");
        Assert.Equal("500480", Player("coins"));
        // Traced: 300 / 10 = 30, plus 2 × 15..25 = 30..50, gives 60..80.
        Assert.InRange(int.Parse(Player("sds_purple")), 60, 80); // star 0: cost / 10 + 2 × (15..25)
        Assert.Equal("0", Db("select count(*) from origin_sds where id='103'"));

        Click(Btn("Canvas/panel_card/card_sds/batch_sale"));
        Shows("tip/dialog/content: 确定出售所有小兵及管家卡牌？");
        Sure();
        Shows("card_sds/mCurrPage: 1/1 (1)");
        // The batch sale removes all 29 minions and keeps only the starter: 500480 + 29 × 120 =
        // 503960.
        Assert.Equal((500480 + 29 * 120).ToString(), Player("coins"));
        Assert.Equal("1", Db("select count(*) from origin_sds"));
    }

    [Fact]
    public void ClothCardsPageAndSell() // job 10
    {
        GiveCloths(100, 1); // purple base cloth: 480 coins, cost 600
        GiveCloths(175, 30);
        Open(Scene.CARD_SY);
        // The 31 cloths are the purple one plus 30 bronze ones; no starter cloth is counted.
        Shows("card_sy/mCurrPage: 1/2 (31)");
        Assert.Equal(30, Count(SY_LIST));

        Click(Cloth("阿波罗神衣").btn_sale);
        Shows("tip/dialog/content: 确认要出售该卡牌吗？");
        Sure();
        Shows("card_sy/mCurrPage: 1/1 (30)");
        Assert.Equal("500480", Player("coins"));
        // Traced: 600 / 10 = 60, plus 30..50, gives 90..110.
        Assert.InRange(int.Parse(Player("sy_purple")), 90, 110); // star 0: cost / 10 + 2 × (15..25)
        Assert.Equal("0", Db("select count(*) from origin_sy where id='100'"));

        Click(Cloth("天马座青铜圣衣").btn_sale); // no confirm for a bronze cloth
        Shows("card_sy/mCurrPage: 1/1 (29)");
        // The bronze cloth sells for 120: 500480 + 120 = 500600.
        Assert.Equal("500600", Player("coins"));
    }

    [Fact]
    public void StonesListAndSell() // job 11
    {
        GiveStones(1, 2);
        GiveStones(31, 1);
        Open(Scene.CARD_QHS);
        // Three stones make two items, because copies of one id share an item whose lv text shows
        // their count.
        Assert.Equal(2, Count("Canvas/panel_card/card_qhs/list"));
        Assert.Equal("2", Stone("一级最小战力石").lv.text);
        Assert.Equal("最小战力+21%", Stone("七级最小战力石").rate.text);

        Click(Stone("一级最小战力石").btn_sale); // id 1: sold at once
        Assert.Equal("1", Stone("一级最小战力石").lv.text);
        // The id-1 stone sells for 500 (500000 + 500), and its count drops from 2 to 1.
        Assert.Equal("500500", Player("coins"));
        Assert.Equal("1", Db("select count from origin_qhs where id='1'"));

        Click(Stone("七级最小战力石").btn_sale); // id 31 asks first
        Shows("tip/dialog/content: 确定要出售该强化石？");
        Sure();
        // The price of id 31 comes from Data.CoinsQhs; once its only copy sells, the count is 0
        // and the lookup returns null.
        Assert.Equal((500500 + Data.CoinsQhs(31)).ToString(), Player("coins"));
        Assert.Equal("0", Db("select count from origin_qhs where id='31'"));
        Assert.Null(Stone("七级最小战力石"));
    }

    [Fact]
    public void CombineThreeStonesIntoOneOfTheNextLevel() // job 12
    {
        GiveStones(2, 4);
        Open(Scene.CARD_QHS);
        Click(Stone("一级最大战力石").btn_update);
        // In these tests the combine cells match id = row × 5 + column + 1, so row 0 column 1 is
        // id 2 and row 1 column 1 is id 7.
        Shows(COMBINE + "0/colParent/0-1/count: 4");

        // One combine uses three of the four id-2 stones to make one id 7, leaving 1 of each; with
        // a single stone left, the combine button hides.
        Click(Btn(COMBINE + "0/colParent/0-1/combine"));
        Shows(COMBINE + "0/colParent/0-1/count: 1");
        Shows(COMBINE + "1/colParent/1-1/count: 1");
        Assert.False(Active(COMBINE + "0/colParent/0-1/combine"));
        Assert.Equal("1|1", Db("select group_concat(count, '|') from origin_qhs where id in ('2', '7')"));
    }

    [Fact]
    public void RoleDetailShowsTheCardAndItsRouteButtons() // job 13
    {
        GiveRoles(182, 1);
        Open(Scene.CARD_SDS);
        Click(Role("天马座星矢").btn_role); // route 4
        Shows("sds_detail/sdsName: 天马座星矢");
        Shows("战斗力:</color>最小值170 最大值 255");
        Shows("sds_detail/quality: 卡牌品质 100");
        Shows("sds_detail/extra: 【天马座青铜圣衣】 装备时圣衣战力翻倍\\n【天马流星拳】 必杀技，发动时造成额外伤害(1级)\\n【同伴·紫龙】");
        Shows("sds_detail/coin: 120");

        SDSDetailController detail = SDSDetailController.GetInstance();
        BeanRole role = RoleManager.ArrayFree.Find(r => r.Id == 182);
        // Route 1 shows none of the three buttons; routes 2, 3 and 4 show all three and differ
        // only in the change button's sprite.
        Assert.Equal("000|111 cardImage/button_battle|111 cardImage/button_detail_change|111 cardImage/button_sale|",
            Routes("sds_detail", r => detail.SetData(r, role), 1, 2, 3, 4));
        Click(detail.change); // route 4 of a free card sells it
        Assert.False(Active("Canvas/dialogs/sds_detail"));
        Assert.Equal("500120", Player("coins"));
        Assert.Equal("0", Db("select count(*) from origin_sds where id='182'"));
        // Only the starter card remains, hence the count of 1.
        Shows("card_sds/mCurrPage: 1/1 (1)");

        GiveRoles(103, 1); // a purple base card, after a confirm: its star's purple souls
        Run(0.5f);
        Click(Role("修普诺斯").btn_role);
        Click(detail.change);
        Sure();
        Assert.InRange(int.Parse(Player("sds_purple")), 60, 80);
    }

    [Fact]
    public void ClothDetailShowsTheCardAndItsRouteButtons() // job 14
    {
        GiveCloths(175, 1);
        Open(Scene.CARD_SY);
        Click(Cloth("天马座青铜圣衣").btn_role);
        Shows("sy_detail/syName: 天马座青铜圣衣");
        Shows("战斗力:</color>20");
        Shows("sy_detail/quality: 卡牌品质 100");
        Shows("sy_detail/extra: <color='#FF0000'>【天马座星矢】</color> 与天马座星矢搭配时圣衣战力翻倍");
        Shows("sy_detail/coin: 120");

        SYDetailController detail = SYDetailController.GetInstance();
        BeanSy sy = SyManager.ArrayFree[0];
        // Same layout as the role detail, except route 2's change sprite is the sure button.
        Assert.Equal("000|111 cardImage/button_big_sure|111 cardImage/button_detail_change|111 cardImage/button_sale|",
            Routes("sy_detail", r => detail.SetData(r, sy), 1, 2, 3, 4));
        Click(detail.change);
        Assert.False(Active("Canvas/dialogs/sy_detail"));
        Assert.Equal("500120", Player("coins"));
        Assert.Equal("0", Db("select count(*) from origin_sy"));
        // With the only cloth sold, the list's empty placeholder shows.
        Assert.True(Active("Canvas/panel_card/card_sy/empty"));

        GiveCloths(100, 1); // a purple base cloth, after a confirm: its star's purple souls
        Run(0.5f);
        Click(Cloth("阿波罗神衣").btn_role);
        Click(detail.change);
        Sure();
        Assert.InRange(int.Parse(Player("sy_purple")), 90, 110);
    }

    [Fact]
    public void StoneDetailShowsEffectPriceAndOpensCombineOrChange() // job 15
    {
        GameObject dialog = scene.Find("Canvas/dialogs/qhs_detail");
        QhsDetailController detail = scene.Get<QhsDetailController>();
        dialog.SetActive(true); // as the team row's stone does
        Assert.Equal("000|111 cardImage/button_detail_change|",
            Routes("qhs_detail", r => detail.SetData(r, QhsManager.QhsAll[33]), 1, 3));
        Shows("qhs_detail/qhsName: 七级战力石");
        Shows("qhs_detail/damage: <color='#FF0000'>提升效果：</color>战力提高21%");
        Shows("qhs_detail/coin: " + Data.CoinsQhs(33));

        // Update closes the detail and opens combine; change closes it and opens the stone-on
        // dialog.
        Click(detail.update);
        Assert.False(dialog.activeSelf);
        Assert.True(Active("Canvas/dialogs/combine"));
        dialog.SetActive(true);
        Click(detail.change);
        Assert.False(dialog.activeSelf);
        Assert.True(Active("Canvas/dialogs/qhs_on"));
    }

    [Fact]
    public void RoleLevelUpWithMaterialsAndQuality() // job 16
    {
        GiveRoles(182, 1); // bronze, quality 100 of 90..110
        GiveRoles(211, 3); // 60 exp each
        GiveRoles(212, 60); // a second page of materials
        Open(Scene.CARD_SDS);
        Click(Role("天马座星矢").btn_update);
        SdsUpdateController update = scene.Get<SdsUpdateController>();
        Click(update.mNext);
        // The 3 + 60 materials plus the starter make 64, because the card being upgraded is left
        // out of its own material list.
        Shows("sds_update/mCurrPage: 2/2 (64)");
        Click(RoleMaterial("骷髅兵·乙").btn, 0.1f);
        // The two page-1 picks below give LV 3 and cost 400, which matches only those picks
        // counting after this close and reopen.
        Click(Btn("Canvas/dialogs/sds_update/close")); // closing after a page-2 pick
        Click(Role("天马座星矢").btn_update);
        Click(update.mPre);
        Click(RoleMaterial("骷髅兵·甲").btn, 0.1f);
        Click(RoleMaterial("骷髅兵·甲").btn, 0.1f);
        Shows("sds_update/lv: LV 3"); // 120 exp: 20 for lv 1, 80 for lv 2, 20 left
        Shows("sds_update/cost: 400"); // 2 cards × type 1 × 200
        Click(update.update);
        Assert.Equal("3|20", Db("select lv || '|' || exp from origin_sds where id='182'"));
        Assert.Equal("1", Db("select count(*) from origin_sds where id='211'"));
        // Two of the three 211 cards are used up, and 500000 - 400 = 499600.
        Assert.Equal("499600", Player("coins"));
        Shows("home_top/_coins: 499600");

        Click(RoleMaterial("骷髅兵·甲").btn, 0.1f); // picked, then the quality panel
        Click(update.btnSwitch, 0.1f);
        Click(update.tapCoin); // (100 - 90 + 1) × type 1 × 400 coins: +1..2
        int quality = int.Parse(Db("select quality_curr from origin_sds where id='182'"));
        Assert.InRange(quality, 101, 102);
        // Traced: (100 - 90 + 1) × 400 = 4400, and 499600 - 4400 = 495200.
        Assert.Equal("495200", Player("coins"));
        Shows("sds_update/quality_curr: 卡牌品质 " + quality);
        Click(update.tapCrystal); // to the max for (110 - quality) crystals
        Assert.Equal("110", Db("select quality_curr from origin_sds where id='182'"));
        // Raising quality to 110 costs 110 - quality crystals out of 1500; for quality 101 that
        // leaves 1491.
        Assert.Equal((1500 - 110 + quality).ToString(), Player("crystals"));

        RoleManager.ArrayFree.Find(r => r.Id == 182).Lv = 49; // one below the cap of 50
        RoleManager.ArrayFree.Find(r => r.Id == 211).Exp_now = 100000; // more than two levels
        Click(update.btnSwitch, 0.1f); // back: the pick is dropped, not deleted uncredited
        Click(update.update);
        // An update with nothing picked uses up no card, so one 211 is still there; a single pick
        // of 100000 exp then stops at LV 50.
        Assert.Equal("1", Db("select count(*) from origin_sds where id='211'"));
        Click(RoleMaterial("骷髅兵·甲").btn, 0.1f);
        Shows("sds_update/lv: LV 50");
        Click(update.update);
        Assert.Equal("50", Db("select lv from origin_sds where id='182'"));
    }

    [Fact]
    public void ClothLevelUpWithMaterialsAndQuality() // job 17
    {
        GiveCloths(175, 1);
        GiveCloths(176, 3); // 60 exp each
        GiveCloths(177, 60); // a second page of materials
        Open(Scene.CARD_SY);
        Click(Cloth("天马座青铜圣衣").btn_update);
        SyUpdateController update = scene.Get<SyUpdateController>();
        Click(update.mNext);
        // The 3 + 60 materials make 63, with the cloth being upgraded left out.
        Shows("sy_update/mCurrPage: 2/2 (63)");
        Click(ClothMaterial("白鸟座青铜圣衣").btn, 0.1f);
        Click(Btn("Canvas/dialogs/sy_update/close")); // closing after a page-2 pick
        Click(Cloth("天马座青铜圣衣").btn_update);
        Click(update.mPre);
        Click(ClothMaterial("天龙座青铜圣衣").btn, 0.1f);
        Click(ClothMaterial("天龙座青铜圣衣").btn, 0.1f);
        Shows("sy_update/lv: LV 3");
        Shows("sy_update/cost: 400");
        BeanPlayer.Coins = 399; // short of the cost: nothing happens
        Click(update.update);
        // All three id-176 cloths remain after the refused update.
        Assert.Equal("3", Db("select count(*) from origin_sy where id='176'"));
        BeanPlayer.Coins = 500000;
        Click(update.update);
        Assert.Equal("3|20", Db("select lv || '|' || exp from origin_sy where id='175'"));
        Assert.Equal("1", Db("select count(*) from origin_sy where id='176'"));
        Assert.Equal("499600", Player("coins"));
        Shows("home_top/_coins: 499600");

        Click(ClothMaterial("天龙座青铜圣衣").btn, 0.1f);
        Click(update.btnSwitch, 0.1f);
        // Same quality formula as for roles: 11 × 400 = 4400 coins.
        Click(update.tapCoin);
        int quality = int.Parse(Db("select quality_curr from origin_sy where id='175'"));
        Assert.InRange(quality, 101, 102);
        Assert.Equal("495200", Player("coins")); // the level-up's 400 stays paid
        Shows("home_top/_coins: 495200");
        Click(update.tapCrystal);
        Assert.Equal("110", Db("select quality_curr from origin_sy where id='175'"));
        Assert.Equal((1500 - 110 + quality).ToString(), Player("crystals"));

        SyManager.ArrayFree.Find(s => s.Id == 175).Lv = 49;
        SyManager.ArrayFree.Find(s => s.Id == 176).Exp_now = 100000;
        Click(update.btnSwitch, 0.1f);
        Click(update.update);
        Assert.Equal("1", Db("select count(*) from origin_sy where id='176'"));
        Click(ClothMaterial("天龙座青铜圣衣").btn, 0.1f);
        Shows("sy_update/lv: LV 50");
        Click(update.update);
        Assert.Equal("50", Db("select lv from origin_sy where id='175'"));
    }

    [Fact]
    public void RoleStarUpAndSkillUpConsumeAMatchingCard() // job 18
    {
        GiveRoles(182, 3);
        RoleManager.ArrayFree.Find(r => r.Id == 182).Lv = 50; // the cap of a bronze 0-star card
        Open(Scene.CARD_SDS);
        Click(Role(i => i.lv.text == "50").btn_role);
        Click(SDSDetailController.GetInstance().improve);
        SdsImproveController improve = scene.Get<SdsImproveController>();

        Click(improve.costFace);
        // Three copies minus the one being improved leave 2 candidates; picking one closes the
        // list and shows its face on the improve dialog.
        Assert.Equal(2, Count("Canvas/dialogs/with_star/list"));
        Click(Item<CardSDSItem>("Canvas/dialogs/with_star/list", i => true).btn_update);
        Assert.False(Active("Canvas/dialogs/with_star"));
        Shows("sds_improve/costFace: [cardjiaose/role_182_face]");
        Click(improve.improve);
        Shows("sds_improve/star_curr: 1星");
        // The star-up uses up one copy, 3 → 2, and the improved card's coin and exp become
        // Data.Coin and Data.Exp for level 50, star 1.
        Assert.Equal("2", Db("select count(*) from origin_sds where id='182'"));
        Assert.Equal(Data.Coin(50, 1, 1) + "|" + Data.Exp(50, 1, 1), Db("select coin_now || '|' || exp_now from origin_sds where star='1'"));

        Click(improve.skillCostFace);
        Click(Item<CardSDSItem>("Canvas/dialogs/with_star/list", i => true).btn_update);
        // The skill-up uses up another copy, 2 → 1, and raises the skill level to 2.
        Click(improve.SkillUpdate);
        Shows("sds_improve/effect_curr: 2级（当前）");
        Assert.Equal("2", Db("select skill_lv from origin_sds where star='1'"));
        Assert.Equal("1", Db("select count(*) from origin_sds where id='182'"));
    }

    [Fact]
    public void ClothStarUpConsumesAMatchingCloth() // job 19
    {
        GiveCloths(175, 2);
        SyManager.ArrayFree[0].Lv = 50;
        Open(Scene.CARD_SY);
        Click(Cloth(i => i.lv.text == "50").btn_role);
        Click(SYDetailController.GetInstance().improve);
        SyImproveController improve = scene.Get<SyImproveController>();

        Click(improve.costFace);
        // Two copies minus the one being improved leave one candidate.
        Assert.Equal(1, Count("Canvas/dialogs/with_star_sy/list"));
        Click(Item<CardSYItem>("Canvas/dialogs/with_star_sy/list", i => true).btn_update);
        Assert.False(Active("Canvas/dialogs/with_star_sy"));
        Shows("sy_improve/costFace: [cardsy/equip1_175_face]");
        Click(improve.improve);
        Shows("sy_improve/star_curr: 1星");
        Assert.Equal("1|" + Data.Coin(50, 1, 1) + "|" + Data.Exp(50, 1, 1), Db("select star || '|' || coin_now || '|' || exp_now from origin_sy"));
    }

    // ---------------------------------------------------------------- rules

    [Fact]
    public void PagingStopsAtTheFirstAndLastPageAndFallsBackWhenThePageEmpties()
    {
        GiveRoles(211, 29);
        Open(Scene.CARD_SDS);
        CardSDSController cards = scene.Get<CardSDSController>();
        // Next on the only page stays at 1/1.
        Click(cards.mNext);
        Shows("card_sds/mCurrPage: 1/1 (30)");

        // One more card makes 31 and a second page; below, Pre on page 1 stays put and the second
        // Next stays on page 2.
        GiveRoles(212, 1);
        Run(0.2f);
        Click(cards.mPre);
        Shows("card_sds/mCurrPage: 1/2 (31)");
        Click(cards.mNext);
        Click(cards.mNext);
        Shows("card_sds/mCurrPage: 2/2 (31)");
        Assert.Equal(1, Count(SDS_LIST));

        // Selling the only page-2 card empties that page, so the view falls back to page 1 of 1.
        Click(Role("骷髅兵·乙").btn_sale);
        Shows("card_sds/mCurrPage: 1/1 (30)");
        Assert.Equal(30, Count(SDS_LIST));
    }

    [Fact]
    public void RoleSaleAsksForPurpleRefusesTheLastCardAndBatchKeepsBaseAndRareCards()
    {
        GiveRoles(103, 1);
        Open(Scene.CARD_SDS);
        Tip tip = scene.Get<Tip>();
        Click(Role("修普诺斯").btn_sale);
        // Cancel closes the tip and keeps the card.
        Click(tip.btnCancel);
        Assert.False(tip.tip.activeSelf);
        Assert.Equal("1", Db("select count(*) from origin_sds where id='103'"));

        Click(Role(i => i.role_name.text != "修普诺斯").btn_sale); // the gold starter: 360 coins, 15..25 purple souls
        Assert.Equal("500360", Player("coins"));
        Assert.InRange(int.Parse(Player("sds_purple")), 15, 25);

        Click(Role("修普诺斯").btn_sale); // now the last card, from the list and from its detail
        Shows("tip/dialog/content: 再出售你就没有可以战斗的伙伴啦！~");
        Click(tip.btnSure);
        Click(Role("修普诺斯").btn_role);
        Click(SDSDetailController.GetInstance().change);
        Shows("tip/dialog/content: 再出售你就没有可以战斗的伙伴啦！~");
        Click(tip.btnSure);
        // Both refusals keep the card and leave the coins at 500360.
        Assert.Equal("1", Db("select count(*) from origin_sds where id='103'"));
        Assert.Equal("500360", Player("coins"));

        GiveRoles(303, 1);
        GiveRoles(211, 2);
        Click(Btn("Canvas/panel_card/card_sds/batch_sale"));
        Click(tip.btnCancel);
        // The cancelled batch sale keeps all four cards: 103, 303 and two minions.
        Assert.Equal("4", Db("select count(*) from origin_sds"));
        Click(Btn("Canvas/panel_card/card_sds/batch_sale"));
        Sure();
        // The confirmed batch sale sells only the two minions (500360 + 2 × 120 = 500600), and ids
        // 103 and 303 remain.
        Assert.Equal("103,303", Db("select group_concat(id) from (select id from origin_sds order by guid)"));
        Assert.Equal("500600", Player("coins"));
    }

    [Fact]
    public void CombineNeedsThreeFreeStonesBelowId46()
    {
        GiveStones(3, 2);
        GiveStones(46, 3);
        GiveStones(45, 3);
        scene.Find("Canvas/dialogs/combine").SetActive(true);
        Run(0.2f);
        // Id 3 at row 0 column 2 has only two stones, and id 46 at row 9 column 0 has three, yet
        // neither gets a combine button.
        Shows(COMBINE + "0/colParent/0-2/count: 2");
        Assert.False(Active(COMBINE + "0/colParent/0-2/combine"));
        Shows(COMBINE + "9/colParent/9-0/count: 3");
        Assert.False(Active(COMBINE + "9/colParent/9-0/combine"));

        // Id 45 at row 8 column 4 combines its three stones into one id 50, leaving 0 of id 45.
        Click(Btn(COMBINE + "8/colParent/8-4/combine"));
        Assert.Equal("0|1", Db("select group_concat(count, '|') from origin_qhs where id in ('45', '50')"));
        Shows(COMBINE + "9/colParent/9-4/count: 1");
    }

    [Fact]
    public void ExpRollsUpToTheLevelCapWhichStarUpNeeds()
    {
        GiveRoles(182, 2);
        GiveRoles(211, 2);
        BeanRole role = RoleManager.ArrayFree.Find(r => r.Id == 182);
        role.Lv = 49; // a bronze 0-star card stops at 50
        // This puts the card 60 exp short of level 50, which one minion's 60 exp fills exactly.
        role.Exp = Data.Exp2Up(49, 1) - 60;
        Open(Scene.CARD_SDS);
        Click(Role(i => i.lv.text == "49").btn_role);
        SdsImproveController improve = scene.Get<SdsImproveController>();
        Click(SDSDetailController.GetInstance().improve);
        Click(improve.costFace);
        // A star-up at level 49 is refused with a tip, and the candidate list stays closed.
        Shows("tip/dialog/content: 卡牌需升级到50才可进阶");
        Assert.False(Active("Canvas/dialogs/with_star"));
        Click(scene.Get<Tip>().btnSure);

        Click(SDSDetailController.GetInstance().update);
        Click(RoleMaterial("骷髅兵·甲").btn, 0.1f);
        Shows("sds_update/lv: LV 50");
        // At the cap a second pick is refused, so the cost stays at one card's 200 and only one
        // 211 is used up.
        Click(RoleMaterial("骷髅兵·甲").btn, 0.1f);
        Shows("tip/dialog/content: 卡牌已达到最高等级");
        Shows("sds_update/cost: 200");
        Click(scene.Get<SdsUpdateController>().update);
        // The exp rolls into the level and stops at 0 at the cap.
        Assert.Equal("50|0", Db("select lv || '|' || exp from origin_sds where guid=" + role.Guid));
        Assert.Equal("1", Db("select count(*) from origin_sds where id='211'"));

        Click(improve.costFace);
        // At level 50 the candidate list opens.
        Assert.True(Active("Canvas/dialogs/with_star"));
    }

    [Fact]
    public void ClothLevelUpCountsFromTheClothsOwnExpTakesAtMostTenAndNeedsAPick()
    {
        GiveCloths(175, 2);
        GiveCloths(176, 12);
        Open(Scene.CARD_SY);
        SyUpdateController update = scene.Get<SyUpdateController>();
        Click(Cloth("天马座青铜圣衣").btn_update);
        Click(ClothMaterial("天龙座青铜圣衣").btn, 0.1f);
        Click(update.update); // lv 2, exp 40
        Click(update.update); // nothing picked: no charge
        // One pick costs 200 and the empty second update charges nothing: 500000 - 200 = 499800.
        Assert.Equal("499800", Player("coins"));
        Click(Btn("Canvas/dialogs/sy_update/close"));

        // This is the other copy, still at level 1.
        Click(Cloth(i => i.role_name.text == "天马座青铜圣衣" && i.lv.text == "1").btn_update);
        // Ten picks at 60 exp each.
        for (int i = 0; i < 10; i++) Click(ClothMaterial("天龙座青铜圣衣").btn, 0.1f);
        Shows("sy_update/lv: LV 5"); // 600 exp: 20 + 80 + 180 + 320
        // An eleventh pick is refused.
        Click(ClothMaterial("天龙座青铜圣衣").btn, 0.1f);
        Shows("tip/dialog/content: 一次最多选择10张卡牌");
        Click(update.update);
        // Ordered by guid, the first cloth is LV 2 with 40 exp and the second is LV 5 with 0 exp;
        // 12 - 1 - 10 leaves one 176, and 499800 - 10 × 200 = 497800.
        Assert.Equal("2|40,5|0", Db("select group_concat(lv || '|' || exp) from (select lv, exp from origin_sy where id='175' order by guid)"));
        Assert.Equal("1", Db("select count(*) from origin_sy where id='176'"));
        Assert.Equal("497800", Player("coins"));
    }
}
