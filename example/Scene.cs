using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 场景：Unity 编辑器里的场景所持有的一切，由代码搭建。控制器挂在各自的物体上，
/// 彼此引用的字段（面板、预制体、列表）手工连好，其余 public 字段填上同类型的空白物体，
/// 如同在场景里被赋值过。按需打开的面板开始时不激活，预制体在不激活的 Prefabs 之下。
///
/// Canvas: welcome/start (调用 Init.init) | home_top | home_bottom (menu_0..6) | panel_main/team |
///   panel_card (tab_0..3; card_team, card_sds, card_sy, card_qhs) | panel_mission (mission) |
///   panel_arena | panel_shop | panel_tj | panel_settings | dialogs (详情、升级、进阶、选卡、合成) |
///   mask | loading | audio
/// FightCanvas: fight (FightController; pre, bg, ing, fight, skill, bonus, win, level, card)
/// Overlay: tip | controller (在两个画布之外，战斗时也可见、可用)
/// Demo: basics, sequences (DOTween 演示)    Prefabs: 各列表的预制体，名字即组件名
/// </summary>
public class Scene
{
    /** 底部菜单 OnClickController.OnMenuClick(i) 的序号 */
    public const int MENU_MAIN = 0, MENU_CARD = 1, MENU_MISSION = 2, MENU_ARENA = 3, MENU_SHOP = 4, MENU_TJ = 5, MENU_SETTINGS = 6;
    /** 卡牌页签 OnClickController.OnCardTopClick(i) 的序号 */
    public const int CARD_TEAM = 0, CARD_SDS = 1, CARD_SY = 2, CARD_QHS = 3;

    /// <summary>
    /// The order must match the MENU_* indices and the order of bottom.panels, because a tab's
    /// index selects both its label and its panel.
    /// </summary>
    static readonly string[] MENU_NAMES = { "主页", "卡牌", "关卡", "演武场", "商店", "图鉴", "设置" };
    /// <summary>
    /// The order must match the CARD_* indices and the order of top.panels.
    /// </summary>
    static readonly string[] CARD_NAMES = { "阵容", "圣斗士", "圣衣", "强化石" };

    public GameObject canvas, fightCanvas, overlay, demo, prefabs;
    public Init init;
    public Button welcomeButton;
    public Toggle[] menus, cardTabs;

    private GameObject[] roots;
    private readonly List<Component> parts = new List<Component>();

    /// <summary>如同程序重新启动后载入场景：先 Restart，再搭建；调用者已设置 Application.persistentDataPath</summary>
    public static Scene Build()
    {
        // Restart runs before the new Scene is built, so the controllers' static instances and
        // flags start from their initial values.
        Restart();
        Scene scene = new Scene();
        scene.BuildAll();
        return scene;
    }

    /// <summary>场景里该类型的那个组件（无论是否激活）；先找场景，后找预制体</summary>
    public T Get<T>() where T : Component
    {
        // The roots are searched in order and Prefabs comes last, so a component in the scene wins
        // over a prefab of the same type. The search is depth-first and includes inactive objects.
        foreach (GameObject root in roots)
        {
            T found = Search<T>(root.transform);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>按从根开始的路径查找物体（包括未激活的），如 "Canvas/panel_main"</summary>
    public GameObject Find(string path)
    {
        // The first segment must equal a root's name, and each later segment takes the first child
        // with that name. A path with a single name returns the root itself.
        string[] names = path.Split('/');
        foreach (GameObject root in roots)
        {
            Transform t = root.name == names[0] ? root.transform : null;
            for (int i = 1; i < names.Length && t != null; i++)
            {
                Transform parent = t;
                t = null;
                for (int c = 0; c < parent.childCount && t == null; c++)
                {
                    if (parent.GetChild(c).name == names[i]) t = parent.GetChild(c);
                }
            }
            if (t != null) return t.gameObject;
        }
        return null;
    }

    /// <summary>屏幕上的内容：每个激活的 Text（有文字）"路径: 文字"，Image（有图片）"路径: [图片名]"</summary>
    public static string Dump()
    {
        StringBuilder sb = new StringBuilder();
        // This walks Host.Roots rather than this scene's roots. An inactive object hides its whole
        // subtree.
        foreach (GameObject root in Host.Roots)
        {
            Dump(root.transform, root.name, sb);
        }
        return sb.ToString();
    }

    private static void Dump(Transform t, string path, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy) return;
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
        {
            // Newlines are escaped so that every entry stays on one line. An object with both a
            // Text and an Image yields two lines.
            sb.Append(path).Append(": ").Append(text.text.Replace("\n", "\\n")).Append('\n');
        }
        Image image = t.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null)
        {
            sb.Append(path).Append(": [").Append(image.sprite.name).Append("]\n");
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Dump(t.GetChild(i), path + "/" + t.GetChild(i).name, sb);
        }
    }

    /// <summary>
    /// The search is pre-order: the object itself first, then each child's subtree in turn. It
    /// stops at the first match.
    /// </summary>
    private static T Search<T>(Transform t) where T : Component
    {
        T found = t.GetComponent<T>();
        for (int i = 0; i < t.childCount && found == null; i++)
        {
            found = Search<T>(t.GetChild(i));
        }
        return found;
    }

    /// <summary>游戏各类的静态字段在第一次搭建前的值</summary>
    private static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>
    /// 如同重新启动程序：关闭数据库连接，清空引擎与补间，游戏各类的静态字段回到初始值
    /// （测试在同一进程里多次搭建场景，每次用新的存档目录）
    /// </summary>
    private static void Restart()
    {
        // The snapshot is taken only on the first call, before any scene has run, so every later
        // Restart restores the values the game's static fields had before the first build.
        if (initialStatics == null)
        {
            initialStatics = new Dictionary<FieldInfo, object>();
            foreach (Type t in typeof(Init).Assembly.GetTypes())
            {
                // Open generic type definitions have no static fields that can be read without
                // type arguments. Types whose name starts with '<' are skipped as well.
                if (t.IsGenericTypeDefinition || t.Name.StartsWith("<")) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Constants and readonly fields are left out of the snapshot and are never
                    // written back.
                    if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = f.GetValue(null);
                }
            }
        }
        // These three steps run before the statics are restored, while the previous run's static
        // state is still in place.
        DBManager.Get().Release();
        Host.Reset();
        DOTween.Clear(true);
        foreach (KeyValuePair<FieldInfo, object> field in initialStatics)
        {
            field.Key.SetValue(null, field.Value);
        }
    }

    private void BuildAll()
    {
        // 根物体在搭建时不激活：Awake 在激活时才运行，那时字段都已赋值
        canvas = Obj("Canvas", null, false);
        canvas.AddComponent<Canvas>();
        fightCanvas = Obj("FightCanvas", null, false);
        fightCanvas.AddComponent<Canvas>();
        overlay = Obj("Overlay", null, false);
        demo = Obj("Demo", null, false);
        prefabs = Obj("Prefabs", null, false);
        roots = new GameObject[] { canvas, fightCanvas, overlay, demo, prefabs };
        Transform c = canvas.transform;

        GameObject teamItem = Prefab<BeanTeamItem>();
        GameObject cardTeamItem = Prefab<BeanCardTeamItem>();
        GameObject sdsItem = Prefab<CardSDSItem>();
        GameObject syItem = Prefab<CardSYItem>();
        GameObject qhsItem = Prefab<CardQhsItem>();
        GameObject comRow = Prefab<BeanComRow>();
        GameObject comCol = Prefab<BeanComCol>();
        GameObject mainItem = Prefab<FightMainItem>();
        GameObject missionItem = Prefab<FightMissionItem>();
        GameObject arenaItem = Prefab<ArenaItem>();
        GameObject roleItem = Prefab<FightRoleItem>();
        GameObject rewardItem = Prefab<FightRewardItem>();
        GameObject godItem = Prefab<ItemGodBuy>();
        GameObject sdsLevelItem = Prefab<ItemSdsLevelUp>();
        GameObject syLevelItem = Prefab<ItemSyLevelUp>();
        GameObject tjItem = Prefab<BeanTjItem>();

        // 欢迎页与 Init：init() 显示主页的各部分
        GameObject welcome = Obj("welcome", c);
        GameObject homeTop = Obj("home_top", c, false);
        GameObject homeBottom = Obj("home_bottom", c, false);
        GameObject panelMain = Obj("panel_main", c, false);
        GameObject panelCard = Obj("panel_card", c, false);
        GameObject panelMission = Obj("panel_mission", c, false);
        GameObject panelArena = Obj("panel_arena", c, false);
        GameObject panelShop = Obj("panel_shop", c, false);
        GameObject panelTj = Obj("panel_tj", c, false);
        GameObject panelSettings = Obj("panel_settings", c, false);
        Transform dialogs = Obj("dialogs", c).transform;
        GameObject controller = Obj("controller", overlay.transform, false);

        init = Add<Init>(canvas);
        init.welcome = welcome;
        init.home_top = homeTop;
        init.home_bottom = homeBottom;
        init.panel_main = panelMain;
        init.controller = controller;
        welcomeButton = Make<Button>("start", welcome.transform);
        Label(welcomeButton.transform, "开始游戏");
        welcomeButton.onClick.AddListener(init.init);

        GameObject sdsOn = Obj("sds_on", dialogs, false);
        GameObject syOn = Obj("sy_on", dialogs, false);
        GameObject qhsOn = Obj("qhs_on", dialogs, false);
        GameObject combine = Obj("combine", dialogs, false);
        GameObject sdsDetail = Obj("sds_detail", dialogs, false);
        GameObject syDetail = Obj("sy_detail", dialogs, false);
        GameObject qhsDetail = Obj("qhs_detail", dialogs, false);
        GameObject sdsUpdate = Obj("sds_update", dialogs, false);
        GameObject syUpdate = Obj("sy_update", dialogs, false);
        GameObject sdsImprove = Obj("sds_improve", dialogs, false);
        GameObject syImprove = Obj("sy_improve", dialogs, false);
        GameObject withStar = Obj("with_star", dialogs, false);
        GameObject withStarSy = Obj("with_star_sy", dialogs, false);

        // 顶部栏、底部菜单
        Add<MenuTopController>(homeTop);
        OnClickController click = Add<OnClickController>(homeBottom);
        MenuBottomController bottom = Add<MenuBottomController>(homeBottom);
        // The indices match MENU_*, so OnMenuClick(i) opens panels[i].
        bottom.panels = new GameObject[] { panelMain, panelCard, panelMission, panelArena, panelShop, panelTj, panelSettings };
        bottom.panelEase = Ease.OutQuad;
        menus = Tabs(homeBottom.transform, "menu_", MENU_NAMES, click.OnMenuClick);

        // 主页的队伍：空位点击后切到卡牌页
        TeamController team = Add<TeamController>(panelMain);
        team.parent = List("team", panelMain.transform);
        team._prefab = teamItem;
        team.togCard = menus[MENU_CARD];

        // 卡牌页：阵容、圣斗士、圣衣、强化石
        GameObject cardTeam = Obj("card_team", panelCard.transform);
        GameObject cardSds = Obj("card_sds", panelCard.transform, false);
        GameObject cardSy = Obj("card_sy", panelCard.transform, false);
        GameObject cardQhs = Obj("card_qhs", panelCard.transform, false);
        CardTopController top = Add<CardTopController>(panelCard);
        top.panels = new GameObject[] { cardTeam, cardSds, cardSy, cardQhs };
        top.panelEase = Ease.OutQuad;
        cardTabs = Tabs(panelCard.transform, "tab_", CARD_NAMES, click.OnCardTopClick);

        CardTeamController cardTeamC = Add<CardTeamController>(cardTeam);
        cardTeamC.parent = List("list", cardTeam.transform);
        cardTeamC._prefab = cardTeamItem;
        cardTeamC.sdsSelect = sdsOn;
        cardTeamC.sySelect = syOn;
        cardTeamC.qhsSelect = qhsOn;
        cardTeamC.sdsDetail = sdsDetail;
        cardTeamC.syDetail = syDetail;
        cardTeamC.qhsDetail = qhsDetail;

        CardSDSController cardSdsC = Add<CardSDSController>(cardSds);
        cardSdsC.parent = List("list", cardSds.transform);
        cardSdsC._prefab = sdsItem;
        cardSdsC.sdsDetail = sdsDetail;
        cardSdsC.sdsUpdate = sdsUpdate;
        Fill(cardSdsC);
        Paging(cardSdsC.mPre, cardSdsC.OnPreClick, cardSdsC.mNext, cardSdsC.OnNextClick);
        Make<Button>("batch_sale", cardSds.transform).onClick.AddListener(cardSdsC.BatchSale);

        CardSYController cardSyC = Add<CardSYController>(cardSy);
        cardSyC.parent = List("list", cardSy.transform);
        cardSyC._prefab = syItem;
        cardSyC.syDetail = syDetail;
        cardSyC.syUpdate = syUpdate;
        Fill(cardSyC);
        Paging(cardSyC.mPre, cardSyC.OnPreClick, cardSyC.mNext, cardSyC.OnNextClick);

        CardQHSController cardQhsC = Add<CardQHSController>(cardQhs);
        cardQhsC.parent = List("list", cardQhs.transform);
        cardQhsC._prefab = qhsItem;
        cardQhsC.combine = combine;

        // 按需打开的面板：合成、选卡、详情、升级、进阶
        CombineController combineC = Add<CombineController>(combine);
        combineC._prefabRow = comRow;
        combineC._prefabCol = comCol;
        combineC._parentRow = List("rows", combine.transform);
        Close(combine, null);

        DialogSdsOn sdsOnC = Add<DialogSdsOn>(sdsOn);
        sdsOnC.parent = List("list", sdsOn.transform);
        sdsOnC._prefab = sdsItem;
        sdsOnC.sdsDetail = sdsDetail;
        sdsOnC.sdsUpdate = sdsUpdate;
        Fill(sdsOnC);
        Paging(sdsOnC.mPre, sdsOnC.OnPreClick, sdsOnC.mNext, sdsOnC.OnNextClick);
        Close(sdsOn, sdsOnC.Finish);

        DialogSyOn syOnC = Add<DialogSyOn>(syOn);
        syOnC.parent = List("list", syOn.transform);
        syOnC._prefab = syItem;
        syOnC.syDetail = syDetail;
        Fill(syOnC);
        Paging(syOnC.mPre, syOnC.OnPreClick, syOnC.mNext, syOnC.OnNextClick);
        Close(syOn, syOnC.Finish);

        DialogQhsOn qhsOnC = Add<DialogQhsOn>(qhsOn);
        qhsOnC.parent = List("list", qhsOn.transform);
        qhsOnC._prefab = qhsItem;
        qhsOnC.combine = combine;
        Close(qhsOn, () => { qhsOn.SetActive(false); MaskController.Get().Menu2 = false; });

        DialogWithStar withStarC = Add<DialogWithStar>(withStar);
        withStarC.parent = List("list", withStar.transform);
        withStarC._prefab = sdsItem;
        Close(withStar, withStarC.onDelClick);

        DialogWithStarSy withStarSyC = Add<DialogWithStarSy>(withStarSy);
        withStarSyC.parent = List("list", withStarSy.transform);
        withStarSyC._prefab = syItem;
        Close(withStarSy, withStarSyC.onDelClick);

        SDSDetailController sdsDetailC = Add<SDSDetailController>(sdsDetail);
        sdsDetailC.updateFab = sdsUpdate;
        sdsDetailC.improveFab = sdsImprove;
        sdsDetailC.changeFab = sdsOn;
        Close(sdsDetail, () => { sdsDetail.SetActive(false); MaskController.Get().Menu3 = false; });

        SYDetailController syDetailC = Add<SYDetailController>(syDetail);
        syDetailC.updateFab = syUpdate;
        syDetailC.improveFab = syImprove;
        syDetailC.changeFab = syOn;
        Close(syDetail, () => { syDetail.SetActive(false); MaskController.Get().Menu3 = false; });

        QhsDetailController qhsDetailC = Add<QhsDetailController>(qhsDetail);
        qhsDetailC.combine = combine;
        qhsDetailC.qhsPanel = qhsOn;
        Close(qhsDetail, () => { qhsDetail.SetActive(false); MaskController.Get().Menu3 = false; });

        SdsUpdateController sdsUpdateC = Add<SdsUpdateController>(sdsUpdate);
        sdsUpdateC.panelUpdate = Obj("panelUpdate", sdsUpdate.transform);
        sdsUpdateC.parent = List("list", sdsUpdateC.panelUpdate.transform);
        sdsUpdateC.materialFab = sdsLevelItem;
        Fill(sdsUpdateC);
        Paging(sdsUpdateC.mPre, sdsUpdateC.OnPreClick, sdsUpdateC.mNext, sdsUpdateC.OnNextClick);
        Close(sdsUpdate, sdsUpdateC.Finish);

        SyUpdateController syUpdateC = Add<SyUpdateController>(syUpdate);
        syUpdateC.panelUpdate = Obj("panelUpdate", syUpdate.transform);
        syUpdateC.parent = List("list", syUpdateC.panelUpdate.transform);
        syUpdateC.materialFab = syLevelItem;
        Fill(syUpdateC);
        Paging(syUpdateC.mPre, syUpdateC.OnPreClick, syUpdateC.mNext, syUpdateC.OnNextClick);
        Close(syUpdate, syUpdateC.Finish);

        SdsImproveController sdsImproveC = Add<SdsImproveController>(sdsImprove);
        sdsImproveC.improveList = withStar;
        sdsImproveC.skillUpdateList = withStar;
        // Finish runs before the panel is hidden and its mask level is cleared.
        Close(sdsImprove, () => { sdsImproveC.Finish(); sdsImprove.SetActive(false); MaskController.Get().Menu4 = false; });

        SyImproveController syImproveC = Add<SyImproveController>(syImprove);
        syImproveC.improveList = withStarSy;
        syImproveC.skillUpdateList = withStarSy;
        Close(syImprove, () => { syImproveC.Finish(); syImprove.SetActive(false); MaskController.Get().Menu4 = false; });

        // 关卡：章节列表，点击后打开该章的关卡
        GameObject mission = Obj("mission", panelMission.transform, false);
        MissionMenuController missionMenu = Add<MissionMenuController>(panelMission);
        missionMenu.mainPre = mainItem;
        missionMenu.parent = List("list", panelMission.transform);
        missionMenu.missionPanel = mission;
        MissionController missionC = Add<MissionController>(mission);
        missionC.mainPre = missionItem;
        missionC.parent = List("list", mission.transform);
        missionC.main = canvas.GetComponent<Canvas>();
        missionC.fight = fightCanvas.GetComponent<Canvas>();
        Close(mission, null);

        // 演武场
        ArenaController arena = Add<ArenaController>(panelArena);
        arena.arenaPre = arenaItem;
        arena.parent = List("list", panelArena.transform);
        arena.mainCanvas = canvas;
        arena.fightCanvas = fightCanvas;

        // 商店：奖励面板（单张/多张）、神卡兑换面板（圣斗士/圣衣两个列表）
        ShopController shop = Add<ShopController>(panelShop);
        shop.rewardPanel = Obj("reward", panelShop.transform, false);
        shop.singlePanel = Obj("single", shop.rewardPanel.transform);
        shop.multyPanel = Obj("multy", shop.rewardPanel.transform);
        shop.rewardParent = List("list", shop.multyPanel.transform);
        shop.rewardPrefab = rewardItem;
        shop.godPanel = Obj("god", panelShop.transform, false);
        shop.godScroll = Make<ScrollRect>("scroll", shop.godPanel.transform);
        shop.godParent = List("sds", shop.godScroll.transform);
        shop.syParent = List("sy", shop.godScroll.transform);
        shop.godPrefab = godItem;
        // The saint and cloth lists deliberately share the same item prefab.
        shop.syPrefab = godItem;
        // Fields whose names start with "single" go under the single panel. Fields starting with
        // "soul" or ending in "Toggle" go under the god panel, and all others under the shop.
        Fill(shop, n => n.StartsWith("single") ? shop.singlePanel.transform
            : n.StartsWith("soul") || n.EndsWith("Toggle") ? shop.godPanel.transform : shop.transform);
        // This must come after Fill, which is what creates sdsToggle.
        shop.sdsToggle.isOn = true;
        Make<Button>("close", shop.rewardPanel.transform).onClick.AddListener(shop.OnRewardPanelClick);
        Make<Button>("back", shop.godPanel.transform).onClick.AddListener(shop.OnGodBackClick);

        // 图鉴
        TJSdsManager tjSds = Add<TJSdsManager>(Obj("tj_sds", panelTj.transform));
        tjSds.sdsPrefab = tjItem;
        tjSds.parentSDS = List("list", tjSds.transform);
        tjSds.tjSDS = sdsDetail.transform;
        TJSyManager tjSy = Add<TJSyManager>(Obj("tj_sy", panelTj.transform));
        tjSy.syPrefab = tjItem;
        tjSy.parentSY = List("list", tjSy.transform);
        tjSy.tjSY = syDetail.transform;

        Add<SettingsController>(panelSettings);

        // 遮罩、加载、提示、音频：init 之前就已激活
        MaskController mask = Add<MaskController>(Obj("mask", c));
        Fill(mask);
        // All mask levels start closed. The dialogs' close buttons clear their own level: 2 for
        // selection, 3 for details, 4 for upgrade and advance.
        mask.Menu2 = mask.Menu3 = mask.Menu4 = mask.Menu5 = false;

        GameObject loadingGo = Obj("loading", c);
        Loading loading = Add<Loading>(loadingGo);
        loading.self = loadingGo.AddComponent<Image>();
        loading.self.enabled = false;
        loading.loading = Make<Image>("spinner", loadingGo.transform, false);
        loading.rotateEase = Ease.Linear;
        loading.rotateMode = RotateMode.FastBeyond360;
        loading.duration = 1f;

        GameObject tipGo = Obj("tip", overlay.transform);
        Tip tip = Add<Tip>(tipGo);
        tip.mask = tipGo.AddComponent<Image>();
        tip.mask.enabled = false;
        tip.tip = Obj("dialog", tipGo.transform, false);
        Fill(tip, n => tip.tip.transform);

        Add<AudioController>(Obj("audio", c));

        // init 之后才激活：退出、调试键、数据查看
        Add<QuitController>(controller);
        Add<Test>(controller);
        DataTest data = Add<DataTest>(controller);
        data.roleId = 143;
        data.syId = 96;
        data.qhsId = 1;
        data.roleLv = 1;
        data.syLv = 1;

        // 战斗画布
        BuildFight(Add<FightController>(Obj("fight", fightCanvas.transform)), roleItem, rewardItem);
        FightFinish finish = Add<FightFinish>(fightCanvas);
        finish.main = canvas.GetComponent<Canvas>();
        finish.fight = fightCanvas.GetComponent<Canvas>();

        // DOTween 的演示
        Add<Basics>(Obj("basics", demo.transform));
        Add<Sequences>(Obj("sequences", demo.transform));

        // The last pass fills every registered component's fields that are still unassigned.
        // Components that need their blanks earlier, for Paging, Close or isOn, call Fill
        // themselves first.
        foreach (Component part in parts)
        {
            Fill(part);
        }
        // Only these three roots are activated. FightCanvas and Prefabs stay inactive, so their
        // components do not Awake now. Controllers under an inactive panel only Awake when that
        // panel is first opened.
        overlay.SetActive(true);
        canvas.SetActive(true);
        demo.SetActive(true);
    }

    private void BuildFight(FightController f, GameObject roleItem, GameObject rewardItem)
    {
        Transform t = f.transform;
        f.mainCanvas = canvas;
        f.fightCanvas = fightCanvas;
        f.rolePrefab = roleItem;
        f.rewardPrefab = rewardItem;
        f.containerPre = Obj("pre", t, false);
        f.containerBg = Obj("bg", t, false);
        f.containerIng = Obj("ing", t, false);
        f.containerFight = Obj("fight", t, false);
        f.fightRole1 = Obj("role1", f.containerFight.transform);
        f.fightRole2 = Obj("role2", f.containerFight.transform);
        f.containerSkill = Obj("skill", t, false);
        f.containerBonus = Obj("bonus", t, false);
        f.containerWin = Obj("win", t, false);
        f.containerLevel = Obj("level", t, false);
        f.containerCard = Obj("card", t, false);
        f.cardParent = List("list", f.containerCard.transform);
        f.tapSkip = Make<Button>("tapSkip", t, false);
        f.tapSkipImage = f.tapSkip.image;
        Add<SkillController>(f.containerSkill);
        // 各字段按名字放进所属的容器
        Fill(f, n => n.StartsWith("pre") ? f.containerPre.transform
            : n.StartsWith("ing") ? f.containerIng.transform
            : n.StartsWith("damageTotal") || n == "damageSlider" ? f.containerBg.transform
            : n.StartsWith("win") ? f.containerBonus.transform
            : n == "resultWinOrLose" || n == "numReward" ? f.containerWin.transform
            : n.StartsWith("level") || n.StartsWith("team") ? f.containerLevel.transform
            : n.StartsWith("fightDo1") || n == "fightLeftGoder" ? f.fightRole1.transform
            : n.StartsWith("fightDo2") || n == "fightRightGoder" ? f.fightRole2.transform
            : n.StartsWith("fight") || n.StartsWith("feel") || n.StartsWith("damage")
                ? (n.Contains("1") ? f.fightRole1.transform : n.Contains("2") ? f.fightRole2.transform : f.containerFight.transform)
            : t);
        // Fill creates its blanks active, so these two are switched off afterwards.
        f.preVs.gameObject.SetActive(false);
        f.preStart.gameObject.SetActive(false);
    }

    // ---------------------------------------------------------------- 搭建用的小工具

    private static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Passing false keeps the new object's local position, rotation and scale instead of
            // its world values.
            go.transform.SetParent(parent, false);
        }
        go.SetActive(active);
        return go;
    }

    /// <summary>挂上游戏的组件，记下它，最后填它的空字段</summary>
    private T Add<T>(GameObject go) where T : Component
    {
        T part = go.AddComponent<T>();
        // Every component added here is remembered so that the final pass can fill its remaining
        // fields.
        parts.Add(part);
        return part;
    }

    private static T Make<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return (T)Blank(typeof(T), name, parent, active);
    }

    private static void Label(Transform parent, string text)
    {
        Make<Text>("label", parent).text = text;
    }

    /// <summary>列表的父物体：带 GridLayoutGroup 与 ScrollRectHeightController</summary>
    private static Transform List(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        GridLayoutGroup grid = go.AddComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(160, 120);
        grid.spacing = new Vector2(10, 10);
        grid.constraintCount = 1;
        go.AddComponent<ScrollRectHeightController>();
        return go.transform;
    }

    private GameObject Prefab<T>() where T : Component
    {
        // The prefab object itself is active; only its Prefabs parent is not. So clones placed
        // under a visible list come out active. Registering the component lets its own fields be
        // filled too, and clones copy those blanks.
        GameObject go = Obj(typeof(T).Name, prefabs.transform);
        Add<T>(go);
        return go;
    }

    /// <summary>一组互斥的开关（如同 ToggleGroup）：打开第 i 个时关上其余的并调用 onSelect(i)</summary>
    private static Toggle[] Tabs(Transform parent, string prefix, string[] labels, Action<int> onSelect)
    {
        Toggle[] tabs = new Toggle[labels.Length];
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i] = Make<Toggle>(prefix + i, parent);
            Label(tabs[i].transform, labels[i]);
        }
        // The first tab is turned on before any listener is attached, so onSelect is not called
        // during the build.
        tabs[0].isOn = true;
        for (int i = 0; i < tabs.Length; i++)
        {
            int index = i;
            tabs[i].onValueChanged.AddListener(on =>
            {
                // Turning the other tabs off re-enters their listeners, which stop here because on
                // is false.
                if (!on) return;
                foreach (Toggle other in tabs)
                {
                    if (other != tabs[index]) other.isOn = false;
                }
                onSelect(index);
            });
        }
        return tabs;
    }

    private static void Paging(Button pre, UnityAction onPre, Button next, UnityAction onNext)
    {
        pre.onClick.AddListener(onPre);
        next.onClick.AddListener(onNext);
    }

    /// <summary>面板的关闭按钮</summary>
    private static void Close(GameObject panel, UnityAction onClose)
    {
        // With no callback, the button only hides the panel. The callbacks given above also clear
        // the mask level that the panel raised.
        Make<Button>("close", panel.transform).onClick.AddListener(onClose ?? (() => panel.SetActive(false)));
    }

    /// <summary>
    /// 给组件未赋值的 public 字段（UnityEngine.Object 及其数组）填上空白对象，
    /// 放在 where(字段名) 之下，默认是组件所在的物体；数组长 5（星级最多 5 颗）
    /// </summary>
    private static void Fill(Component c, Func<string, Transform> where = null)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type type = f.FieldType;
            Transform parent = where == null ? c.transform : where(f.Name);
            if (type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
            {
                // An array that is already assigned is kept as it is, even when it is empty or has
                // null slots.
                if (f.GetValue(c) != null) continue;
                // Each blank element is named after the field plus its index, for example
                // "stars_0" to "stars_4", all placed under the same parent.
                Array array = Array.CreateInstance(type.GetElementType(), 5);
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(Blank(type.GetElementType(), f.Name + "_" + i, parent, true), i);
                }
                f.SetValue(c, array);
            }
            else if (typeof(UnityEngine.Object).IsAssignableFrom(type) && (UnityEngine.Object)f.GetValue(c) == null)
            {
                f.SetValue(c, Blank(type, f.Name, parent, true));
            }
        }
    }

    /// <summary>该类型的空白对象：物体、Transform、组件（可点击的带 Image）或资源</summary>
    private static UnityEngine.Object Blank(Type type, string name, Transform parent, bool active)
    {
        // Anything that is neither a GameObject nor a Component is created directly as a loose
        // object, with no GameObject.
        if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
        {
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        GameObject go = Obj(name, parent, active);
        if (type == typeof(GameObject)) return go;
        if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
        // Each Selectable gets an Image on the same object, so a Button or Toggle has a graphic.
        if (typeof(Selectable).IsAssignableFrom(type)) go.AddComponent<Image>();
        return go.AddComponent(type);
    }
}
