/*
 * Checks the top bar, menu navigation, home team slots and card-team formation by clicking through
 * the same dialogs a player uses, then reading the result from the save and the UI. Most tests
 * call OpenTeam, then PutRole or PutStone: these click a row button to open a pick dialog and
 * press an item's button, found through Item<T> by the item's displayed name. Each Click runs 0.6
 * s so panels finish switching before the next lookup. Rows and home slots are fetched by child
 * index under fixed paths, so the matching panel must be open first. LevelUp raises the level with
 * debug key C, which opens more slots.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 2–8: the top bar, navigation, the home team, the team formation and putting
/// roles, cloths and stones on the team. Cards the tests need come from the game's own
/// Utils.GetOneSds / GetOneSy / getOneQhs (as the shop, arena and debug keys give them),
/// with a fixed quality so nothing depends on a roll; the starter card is read back
/// from the save, since its id is rolled.
/// </summary>
public class TeamTests : GameTest
{
    /// <summary>
    /// HOME is the home screen's slot prefix, and ROWS is the formation list. RED opens the red
    /// colour tag that a row's extra text uses for a bonus in effect, such as a bond between two
    /// team roles.
    /// </summary>
    private const string HOME = "Canvas/panel_main/team/";
    private const string ROWS = "Canvas/panel_card/card_team/list";
    private const string RED = "<color='#FF0000'>";

    [Fact]
    public void TopBarShowsPlayerAndSavesTeamPower()
    {
        string screen = Screen();
        Assert.Contains("Canvas/home_top/_coins: 500000\n", screen);
        Assert.Contains("Canvas/home_top/_crystals: 1500\n", screen);
        Assert.Contains("Canvas/home_top/_lv: 1\n", screen);
        Assert.Contains("Canvas/home_top/_damage: 0-0\n", screen);
        Slider exp = scene.Get<MenuTopController>()._lvValue;
        // The experience bar's maximum is the experience needed at level 1, and a new player
        // starts at 0.
        Assert.Equal(Data.ExpPlayer(1), exp.maxValue);
        Assert.Equal(0, exp.value);

        // Four level-ups take the player from 1 to 5, which opens a second formation row.
        LevelUp(4);
        Assert.Contains("Canvas/home_top/_lv: 5\n", Screen());
        Give(182);
        OpenTeam();
        PutRole(0, Starter());
        PutRole(1, Name(182));
        int[] a = Power(Row(0)), b = Power(Row(1));
        // The top bar shows the team power as the sum of the rows' minimums and maximums. For
        // example, rows 100-150 and 200-260 give "300-410". The same text is saved as
        // damage_min-damage_max.
        string sum = (a[0] + b[0]) + "-" + (a[1] + b[1]);
        Assert.Contains("Canvas/home_top/_damage: " + sum + "\n", Screen());
        Assert.Equal(sum, Saved(Consts.DB_ORIGIN_NAME, "select damage_min || '-' || damage_max from origin_player"));
    }

    [Fact]
    public void MenusAndCardTabsShowOnePanelAtATime()
    {
        // Each menu toggle and card tab shows its own panel and hides the one shown before.
        scene.menus[Scene.MENU_CARD].isOn = true;
        Run(0.6f);
        Assert.True(Active("Canvas/panel_card"));
        Assert.False(Active("Canvas/panel_main"));
        Assert.True(Active("Canvas/panel_card/card_team"));

        scene.cardTabs[Scene.CARD_SDS].isOn = true;
        Run(0.6f);
        Assert.True(Active("Canvas/panel_card/card_sds"));
        Assert.False(Active("Canvas/panel_card/card_team"));

        scene.menus[Scene.MENU_SETTINGS].isOn = true;
        Run(0.6f);
        Assert.True(Active("Canvas/panel_settings"));
        Assert.False(Active("Canvas/panel_card"));

        scene.menus[Scene.MENU_MAIN].isOn = true;
        Run(0.6f);
        Assert.True(Active("Canvas/panel_main"));
        Assert.False(Active("Canvas/panel_settings"));
    }

    [Fact]
    public void NewPlayerGetsAStarterAndAnOpenSlotLeadsToTheCards()
    {
        int id = int.Parse(Saved(BeanPlayer.NameDB, "select id from origin_sds"));
        // The starter is always drawn from ids 143 to 154. At level 1, only slot 0 is open, and
        // slots 1 to 9 show the lock border.
        Assert.InRange(id, 143, 154);
        string screen = Screen();
        Assert.Contains(HOME + "0/border: [newCardBg/home_card_s_0]\n", screen);
        for (int i = 1; i < 10; i++)
        {
            Assert.Contains(HOME + i + "/border: [newCardBg/card_lock]\n", screen);
        }

        // Clicking the open home slot switches from the main panel to the card panel.
        Click(Home(0).btn);
        Assert.True(Active("Canvas/panel_card"));
        Assert.False(Active("Canvas/panel_main"));
    }

    [Fact]
    public void FormationRowsShowRolesBondsAndOpenTheDialogs()
    {
        LevelUp(4);
        Give(143);
        Give(144);
        OpenTeam();
        // At level 5 the formation has two rows, and the empty one shows the prompt to add a new
        // role.
        Assert.Equal(2, Rows());
        Assert.Equal("~可以上阵新角色~", Row(1).role_name.text);

        PutRole(0, Name(143));
        Assert.Equal(Name(143), Row(0).role_name.text);
        Assert.DoesNotContain(RED, Row(0).extra.text);
        int clicks = 0; // an open row raises one click, however often the team was shown
        // The handler is attached after several team refreshes, so a count above 1 would mean the
        // row's event fired more than once per click.
        Row(1).OnItemClick += (sender, args) => clicks++;
        PutRole(1, Name(144));
        Assert.Equal(1, clicks);
        // Putting role 144 beside 143 marks both rows with the red bond text. Role 143 alone had
        // none.
        Assert.Contains(RED + "【同伴·", Row(0).extra.text);
        Assert.Contains(RED + "【同伴·", Row(1).extra.text);

        // On a filled row, the role, cloth and stone buttons open the detail or pick dialogs
        // instead of the role picker.
        Click(Row(0).btn_role);
        Assert.True(Active("Canvas/dialogs/sds_detail"));
        Assert.Equal(Name(143), scene.Get<SDSDetailController>().sdsName.text);
        Click(Close("sds_detail"));
        Click(Row(0).btn_sy);
        Assert.True(Active("Canvas/dialogs/sy_on"));
        Click(Close("sy_on"));
        Click(Row(0).btn_qhs);
        Assert.True(Active("Canvas/dialogs/qhs_on"));
    }

    [Fact]
    public void BattleButtonPutsARoleOnTheTeam()
    {
        string name = Starter();
        OpenTeam();
        Click(Row(0).btn_role);
        Assert.True(Active("Canvas/dialogs/sds_on"));
        // The pick dialog shows page 1 of 1 holding the starter only.
        Assert.Equal("1/1 (1)", scene.Get<DialogSdsOn>().mCurrPage.text);

        PutRole(0, name);
        Assert.False(Active("Canvas/dialogs/sds_on"));
        // equipe holds the slot index plus one: slot 0 saves 1, and slots 1 and 2 save 2 and 3. A
        // value of 0 marks a card that is not on the team.
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select equipe from origin_sds"));
        Assert.Equal(name, Row(0).role_name.text);
        scene.menus[Scene.MENU_MAIN].isOn = true;
        Run(0.6f);
        Assert.Equal("1", Home(0).lv.text);
        Assert.True(Home(0).head.enabled);
    }

    [Fact]
    public void ASecondCopyOfAPurpleRoleIsRefusedButOfAGoldRoleIsNot()
    {
        // Nine level-ups reach level 10, which gives three rows.
        LevelUp(9);
        Give(96);
        Give(96);
        Give(143);
        Give(143);
        OpenTeam();
        PutRole(0, Name(96));
        // A second copy of the purple role 96 is refused. The tip explains why, the pick dialog
        // stays open, and row 1 stays empty. Two copies of the gold role 143 are both accepted.
        PutRole(1, Name(96));
        Assert.True(Active("Overlay/tip/dialog"));
        Assert.Equal("相同紫卡圣斗士只能上一张", scene.Get<Tip>().content.text);
        Assert.True(Active("Canvas/dialogs/sds_on"));
        Assert.Equal("0", Saved(BeanPlayer.NameDB, "select count(*) from origin_sds where id='96' and equipe='2'"));
        Assert.Equal("~可以上阵新角色~", Row(1).role_name.text);
        Click(scene.Get<Tip>().btnSure);
        Click(Close("sds_on"));

        PutRole(1, Name(143));
        PutRole(2, Name(143));
        Assert.Equal("2", Saved(BeanPlayer.NameDB, "select count(*) from origin_sds where id='143' and equipe in ('2', '3')"));
    }

    [Fact]
    public void ARoleReplacedOnItsSlotGoesBackAndPassesItsStoneOn()
    {
        Give(182);
        Give(183);
        Utils.getOneQhs(1);
        OpenTeam();
        PutRole(0, Name(182));
        // The only copy of stone 1 is now worn by role 182 on slot 0.
        PutStone(0, 1);

        Click(Row(0).btn_role);
        Click(scene.Get<SDSDetailController>().change);
        // Swapping 183 into the slot moves both the slot and the stone: 183 saves "1,1", and 182
        // goes back to "0,0".
        Click(Item<CardSDSItem>("sds_on", Name(183)).btn_sale);
        Assert.Equal("1,1", Saved(BeanPlayer.NameDB, "select equipe || ',' || equipe_qhs from origin_sds where id='183'"));
        Assert.Equal("0,0", Saved(BeanPlayer.NameDB, "select equipe || ',' || equipe_qhs from origin_sds where id='182'"));
        Assert.Equal(Name(183), Row(0).role_name.text);
        Assert.True(Row(0).qhs_face.enabled);
        // the stone is still worn: none of it is free
        Click(Row(0).btn_qhs);
        Click(scene.Get<QhsDetailController>().change);
        // The stone list's lv text is the free count. It is 0 because the stone moved to 183
        // instead of being freed.
        Assert.Equal("0", Item<CardQhsItem>("qhs_on", QhsName(1)).lv.text);
        Click(Close("qhs_on"));

        // the same swap from the picked card's detail (route 2) passes the stone back
        Click(Row(0).btn_role);
        Click(scene.Get<SDSDetailController>().change);
        // This time the swap starts from the detail of the card picked in the list: pressing its
        // change button moves the slot and the stone back to 182.
        Click(Item<CardSDSItem>("sds_on", Name(182)).btn_role);
        Click(scene.Get<SDSDetailController>().change);
        Assert.Equal("1,1", Saved(BeanPlayer.NameDB, "select equipe || ',' || equipe_qhs from origin_sds where id='182'"));
        Assert.Equal("0,0", Saved(BeanPlayer.NameDB, "select equipe || ',' || equipe_qhs from origin_sds where id='183'"));
        Assert.Equal(Name(182), Row(0).role_name.text);
        Assert.True(Row(0).qhs_face.enabled);
    }

    [Fact]
    public void BattleButtonPutsAClothOnAndFreesThePreviousOne()
    {
        Give(143);
        GiveCloth(121);
        GiveCloth(175);
        OpenTeam();
        PutRole(0, Name(143));
        Click(Row(0).btn_sy);
        // In the sy_on list, btn_update is the put-on button. It closes the dialog and saves
        // equipe 1 for cloth 121.
        Click(Item<CardSYItem>("sy_on", ClothName(121)).btn_update);
        Assert.False(Active("Canvas/dialogs/sy_on"));
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select equipe from origin_sy where id='121'"));
        Assert.Equal("1", Row(0).syLv.text);
        Assert.Contains(RED, Row(0).extra.text);
        // The power with cloth 121 is kept so the later re-wearing can be checked against it.
        int[] worn = Power(Row(0));

        Click(Row(0).btn_sy);
        Assert.True(Active("Canvas/dialogs/sy_detail"));
        Click(scene.Get<SYDetailController>().change);
        Click(Item<CardSYItem>("sy_on", ClothName(175)).btn_update);
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select equipe from origin_sy where id='175'"));
        // Changing to cloth 175 frees 121 (equipe 0) and removes the red bonus text. The freed
        // cloth shows up in the pick list again.
        Assert.Equal("0", Saved(BeanPlayer.NameDB, "select equipe from origin_sy where id='121'"));
        Assert.DoesNotContain(RED, Row(0).extra.text);
        Click(Row(0).btn_sy);
        Click(scene.Get<SYDetailController>().change);
        Assert.NotNull(Item<CardSYItem>("sy_on", ClothName(121)));

        // put on from the picked cloth's detail (route 2): it joins the team and leaves the free list
        Click(Item<CardSYItem>("sy_on", ClothName(121)).btn_role);
        Click(scene.Get<SYDetailController>().change);
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select equipe from origin_sy where id='121'"));
        Assert.Contains(RED, Row(0).extra.text);
        Assert.Equal(worn, Power(Row(0)));
        Click(Row(0).btn_sy);
        Click(scene.Get<SYDetailController>().change);
        Assert.Null(Item<CardSYItem>("sy_on", ClothName(121)));
        Assert.NotNull(Item<CardSYItem>("sy_on", ClothName(175)));
    }

    [Fact]
    public void StoneGoesOnAndComesOffWithItsCounts()
    {
        Utils.getOneQhs(1);
        Utils.getOneQhs(1);
        OpenTeam();
        PutRole(0, Starter());
        Click(Row(0).btn_qhs);
        // With two copies of stone 1 owned, the pick list shows a free count of 2.
        Assert.Equal("2", Item<CardQhsItem>("qhs_on", QhsName(1)).lv.text);

        PutStone(0, 1);
        Assert.False(Active("Canvas/dialogs/qhs_on"));
        Assert.Equal("1", Saved(BeanPlayer.NameDB, "select equipe_qhs from origin_sds"));
        Assert.True(Row(0).qhs_face.enabled);
        // Wearing one copy leaves 1 free on the stones tab.
        Assert.Equal("1", StoneTab(1));

        Click(Row(0).btn_qhs);
        Assert.True(Active("Canvas/dialogs/qhs_detail"));
        // In the stone detail, the improve button takes the stone off. The dialog closes,
        // equipe_qhs returns to 0, and the free count goes back to 2.
        Click(scene.Get<QhsDetailController>().improve);
        Assert.False(Active("Canvas/dialogs/qhs_detail"));
        Assert.Equal("0", Saved(BeanPlayer.NameDB, "select equipe_qhs from origin_sds"));
        Assert.False(Row(0).qhs_face.enabled);
        Assert.Equal("2", StoneTab(1));
    }

    [Fact]
    public void AStoneNeedsAFreeCopyAndAChangedStoneComesBack()
    {
        LevelUp(4);
        Give(182);
        Utils.getOneQhs(1);
        Utils.getOneQhs(2);
        OpenTeam();
        PutRole(0, Starter());
        PutRole(1, Name(182));
        PutStone(0, 1);

        // the only stone 1 is worn on slot 0: slot 1 can't take it
        Click(Row(1).btn_qhs);
        // The slot-1 role cannot take stone 1 because no copy is free: the dialog stays open and
        // nothing is saved.
        Click(Item<CardQhsItem>("qhs_on", QhsName(1)).btn_sale);
        Assert.True(Active("Canvas/dialogs/qhs_on"));
        Assert.Equal("0", Saved(BeanPlayer.NameDB, "select equipe_qhs from origin_sds where id='182'"));
        Click(Close("qhs_on"));

        Click(Row(0).btn_qhs);
        Click(scene.Get<QhsDetailController>().change);
        // Changing slot 0 to stone 2 hands stone 1 back. The free counts become 1 for stone 1 and
        // 0 for stone 2.
        Click(Item<CardQhsItem>("qhs_on", QhsName(2)).btn_sale);
        // The only sds row that is not 182 is the starter, which wears the stone on slot 0.
        Assert.Equal("2", Saved(BeanPlayer.NameDB, "select equipe_qhs from origin_sds where id<>'182'"));
        Assert.Equal("1", StoneTab(1));
        Assert.Equal("0", StoneTab(2));
    }

    [Fact]
    public void OpenSlotsFollowTheLevelUpToTen()
    {
        // At level 1 slot 1 is locked, so clicking it stays on the main panel.
        Click(Home(1).btn);
        Assert.False(Active("Canvas/panel_card"));
        Assert.True(Active("Canvas/panel_main"));

        // Level 10 opens slot 2 (three rows) but keeps slot 3 locked.
        LevelUp(9);
        string screen = Screen();
        Assert.Contains(HOME + "2/border: [newCardBg/home_card_s_0]\n", screen);
        Assert.Contains(HOME + "3/border: [newCardBg/card_lock]\n", screen);
        Click(Home(2).btn);
        Assert.True(Active("Canvas/panel_card"));
        Assert.Equal(3, Rows());

        // Forty more level-ups reach level 50, where all ten rows exist and no lock border
        // remains.
        LevelUp(40);
        PutRole(0, Starter());
        Assert.Equal(10, Rows());
        Assert.DoesNotContain("card_lock", Screen());
    }

    // ------------------------------------------------------------------ helpers

    /// <summary>A formation row's "战斗力:min-max".</summary>
    private static int[] Power(BeanCardTeamItem row)
    {
        // Removes the label, then splits on '-' into the minimum and maximum. A negative or
        // non-numeric text would make the parse fail.
        string[] parts = row.damage.text.Replace("战斗力:", "").Split('-');
        return new[] { int.Parse(parts[0]), int.Parse(parts[1]) };
    }

    private static void Give(int id)
    {
        // Giving the role its listed current quality keeps the card's stats the same on every run.
        Utils.GetOneSds(id, RoleManager.OriginRole[id].Quality_curr);
    }

    private static void GiveCloth(int id)
    {
        Utils.GetOneSy(id, SyManager.OriginSy[id].Quality_curr);
    }

    private static string Name(int id)
    {
        // Names come from the origin table of all base cards, so they can be read before the
        // player owns the card.
        return Saved(Consts.DB_ORIGIN_NAME, "select name from origin_sds where id='" + id + "'");
    }

    private static string ClothName(int id)
    {
        return Saved(Consts.DB_ORIGIN_NAME, "select name from origin_sy where id='" + id + "'");
    }

    private static string QhsName(int id)
    {
        // Stone names are read from the player's own database, unlike role and cloth names.
        return Saved(BeanPlayer.NameDB, "select name from origin_qhs where id='" + id + "'");
    }

    /// <summary>The starter card's name, read back from the save.</summary>
    private static string Starter()
    {
        // The starter has the lowest guid, so ordering by guid puts it first. Saved takes that
        // first row.
        return Saved(BeanPlayer.NameDB, "select name from origin_sds order by guid");
    }

    /// <summary>Debug key C, once per level, then the refreshes.</summary>
    private static void LevelUp(int times)
    {
        for (int i = 0; i < times; i++)
        {
            // Each key press gets its own frame so every press is handled separately.
            Host.PressKey(KeyCode.C);
            Host.Frame(Program.FRAME);
        }
        Run(0.2f);
    }

    private static void Click(Button button)
    {
        button.onClick.Invoke();
        // Every click runs 0.6 s, long enough for the dialog and panel switches that follow.
        Run(0.6f);
    }

    private void OpenTeam()
    {
        scene.menus[Scene.MENU_CARD].isOn = true;
        Run(0.6f);
    }

    /// <summary>An empty row's role button opens the pick dialog; the named role's battle button.</summary>
    private void PutRole(int slot, string name)
    {
        Click(Row(slot).btn_role);
        // The item is found by its displayed name in the dialog's list. A name missing from the
        // list makes Item return null, and the click then throws.
        Click(Item<CardSDSItem>("sds_on", name).btn_sale);
    }

    /// <summary>A row without a stone opens the stone dialog; the stone's equip button.</summary>
    private void PutStone(int slot, int id)
    {
        Click(Row(slot).btn_qhs);
        Click(Item<CardQhsItem>("qhs_on", QhsName(id)).btn_sale);
    }

    /// <summary>The free count the stones tab shows for a stone.</summary>
    private string StoneTab(int id)
    {
        // Switches to the stones tab to read the count, then switches back to the team tab so
        // later Row lookups still find the formation. It returns null when the stone is not
        // listed.
        scene.cardTabs[Scene.CARD_QHS].isOn = true;
        Run(0.6f);
        Transform list = scene.Find("Canvas/panel_card/card_qhs/list").transform;
        string free = null;
        for (int i = 0; i < list.childCount; i++)
        {
            CardQhsItem item = list.GetChild(i).GetComponent<CardQhsItem>();
            // Looking up by name means a later matching item overwrites an earlier one, so the
            // last match wins.
            if (item.role_name.text == QhsName(id)) free = item.lv.text;
        }
        scene.cardTabs[Scene.CARD_TEAM].isOn = true;
        Run(0.6f);
        return free;
    }

    /// <summary>The item of a dialog's list showing the given name.</summary>
    private T Item<T>(string dialog, string name) where T : Component
    {
        Transform list = scene.Find("Canvas/dialogs/" + dialog + "/list").transform;
        for (int i = 0; i < list.childCount; i++)
        {
            Transform item = list.GetChild(i);
            // Only direct children named role_name are compared. Tests assert Null on the result
            // to check that an item is absent.
            for (int c = 0; c < item.childCount; c++)
            {
                Transform child = item.GetChild(c);
                if (child.name == "role_name" && child.GetComponent<Text>().text == name) return item.GetComponent<T>();
            }
        }
        return null;
    }

    private Button Close(string dialog)
    {
        return scene.Find("Canvas/dialogs/" + dialog + "/close").GetComponent<Button>();
    }

    private BeanCardTeamItem Row(int i)
    {
        return scene.Find(ROWS + "/" + i).GetComponent<BeanCardTeamItem>();
    }

    private int Rows()
    {
        return scene.Find(ROWS).transform.childCount;
    }

    private BeanTeamItem Home(int i)
    {
        return scene.Find(HOME + i).GetComponent<BeanTeamItem>();
    }

    private bool Active(string path)
    {
        // activeInHierarchy counts an object under a hidden parent panel as inactive.
        return scene.Find(path).activeInHierarchy;
    }
}
