/*
 * Raises the star of a BeanSy card and keeps the static lists of those cards. SyImproveController
 * shows the card given to SetData. Once the card is at its level cap, it opens a selection dialog
 * for a material card. On confirmation it raises the star, deletes the material from the player
 * database and from SyManager.ArrayFree, and raises Waiter flags; its Update picks up
 * FLAG_REFRESH_IMPROVE_SY to redraw a frame later. SyManager.Init loads the player's cards into
 * free and team lists, and initOrigin loads the base cards keyed by Id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SyImproveController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Get returns null until then.
    /// </summary>
    private static SyImproveController instance;
    public Text sdsName;
    public Text lv;
    public Slider exp;
    public Text damage;
    public Text xyz;
    public Image role_bg;
    public Image role_border;
    public Image role_face;
    public Image[] stars;
    public Text star_curr;
    public Text star_next;
    public Image[] stars_curr;
    public Image[] stars_next;
    public Text levelTop;
    public Text feel_next;
    public Text paramUp;
    public Text improveCost;
    public Image costBg;
    public Button costFace;
    public Button improve;
    public GameObject goder;
    public GameObject improveList;
    public GameObject skillUpdateList;
    BeanSy sy;
    /// <summary>
    /// Material card for the next star; null until one is picked, and reset by Finish and after a
    /// successful improve.
    /// </summary>
    BeanSy selectedSy;

    /// <summary>
    /// Public so the material can be set from outside; Show draws its face once it is set.
    /// </summary>
    public BeanSy SelectedSy
    {
        get
        {
            return selectedSy;
        }

        set
        {
            selectedSy = value;
        }
    }

    public static SyImproveController Get()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public void SetData(BeanSy sy)
    {
        this.sy = sy;
    }

    void Update()
    {
        // Cleared first so each raise leads to one delayed redraw.
        if (Waiter.FLAG_REFRESH_IMPROVE_SY)
        {
            Waiter.FLAG_REFRESH_IMPROVE_SY = false;
            StartCoroutine(RefreshView());
        }
    }

    public void Finish()
    {
        selectedSy = null;
    }

    public void Show()
    {
        sdsName.text = sy.Name;
        lv.text = "LV " + sy.Lv;
        exp.maxValue = Data.Exp2Up(sy.Lv, sy.Type);
        exp.value = sy.Exp;
        damage.text = string.Format("{0}{1}", Consts.TEXT_RICH_COLOR("战斗力：", Consts.COLOR_WHITE), Data.SyDamage(sy) + "");
        role_bg.sprite = Utils.LoadSprite(Consts.CARD_FACE_BG(sy.Type));
        role_border.sprite = Utils.LoadSprite(Consts.CARD_FACE_BG_0(sy.Type));
        role_face.sprite = Utils.LoadSprite(Consts.CARD_SY(sy.Id));
        if (sy.Star >= 5)
        {
            goder.SetActive(true);
        }
        else
        {
            goder.SetActive(false);
        }
        Utils.ShowStars(stars, sy.Star);
        Utils.ShowStars(stars_curr, sy.Star);
        // The remainder by 6 shows no stars as the next step when the card is already at 5.
        Utils.ShowStars(stars_next, (sy.Star + 1) % 6);
        star_curr.text = sy.Star + "星";
        star_next.text = sy.Star > 4 ? "已达到最高" : (sy.Star + 1) + "星";
        // For example, star 2 gives a cap of 70 + 2 * 10 = 90.
        levelTop.text = sy.Star == 5 ? "卡牌已升至最高阶" : string.Format("【等级突破】 等级上限增加至{0}级", (70 + sy.Star * 10));
        // For example, type 3 at star 2 shows 15 + 3 + 2 = 20 percent.
        paramUp.text = sy.Star == 5 ? string.Empty : string.Format("【+基础属性】 战斗力+{0}%", (15 + sy.Type + sy.Star));
        // Type 4 cards below star 3 take a different material than other cards, and the same rule
        // sets the dialog target in OnImproveSelectClick.
        if (sy.Type == 4 && sy.Star < 3)
        {
            improveCost.text = string.Format("{0}星 {1} ×1张", sy.Star + 1, Consts.TEXT_RICH_COLOR("任意黄金圣衣", Consts.COLOR_YELLOW));
        }
        else
        {
            improveCost.text = sy.Star == 5 ? string.Empty : string.Format("{0}星 {1} ×1张", sy.Star, Consts.TEXT_RICH_COLOR(sy.Name, Consts.COLOR_YELLOW));
        }

        costBg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(sy.Type));
        if (selectedSy == null)
        {
            costFace.image.sprite = Utils.LoadSprite("cardImage/card_add_stuff");
        }
        else
        {
            costFace.image.sprite = Utils.LoadSprite(Consts.CARD_SY_FACE(selectedSy.Id));
        }
        // Listeners are replaced so repeated Show calls do not stack handlers.
        costFace.onClick.RemoveAllListeners();
        costFace.onClick.AddListener(() =>
        {
            OnImproveSelectClick();
        });
        improve.onClick.RemoveAllListeners();
        improve.onClick.AddListener(() =>
        {
            OnImproveClick();
        });
    }

    private void OnImproveSelectClick()
    {
        Debug.Log("choose a card as material to improve");
        // Nothing happens at star 5 or above, and a card below its level cap only gets a tip.
        if (sy.Star >= 5)
        {
            return;
        }
        int maxLv = Utils.CardLvMax(sy.Type, sy.Star);
        if (sy.Lv < maxLv)
        {
            Tip.Get().Show(string.Empty, "卡牌需升级到" + maxLv + "才可进阶", null, null);
            return;
        }
        MaskController.Get().Menu5 = true;
        improveList.SetActive(true);
        // Passes the current pick, this card's guid and the target filter to the dialog, then
        // raises the list refresh flag so the dialog rebuilds.
        DialogWithStarSy.getInstance().selectedSy = SelectedSy;
        DialogWithStarSy.getInstance().selfGuid = sy.Guid;
        // For type 4 below star 3 the target is id 0, type 3 and one star higher; otherwise it is
        // a card with the same id at the same star.
        DialogWithStarSy.getInstance().targetId = sy.Type == 4 && sy.Star < 3 ? 0 : sy.Id;
        DialogWithStarSy.getInstance().targetStar = sy.Type == 4 && sy.Star < 3 ? sy.Star + 1 : sy.Star;
        DialogWithStarSy.getInstance().targetType = sy.Type == 4 && sy.Star < 3 ? 3 : sy.Type;
        Waiter.FLAG_REFRESH_IMPROVE_LIST_SY = true;
    }

    private void OnImproveClick()
    {
        Debug.Log("improve");
        if (selectedSy == null)
        {
            return;
        }
        // Coin and exp values depend on star, so they are recomputed right after the increment and
        // saved with it.
        sy.Star++;
        sy.Coin_now = Data.Coin(sy.Lv, sy.Star, sy.Type);
        sy.Exp_now = Data.Exp(sy.Lv, sy.Star, sy.Type);
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SY_INFO("star=" + sy.Star + ",coin_now=" + sy.Coin_now + ",exp_now=" + sy.Exp_now, sy.Guid));
        // Deletes the material row before the connection is dropped, and then removes it from the
        // in-memory free list.
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteDelete(SqliteCmd.SQL_DELETE_SY(SelectedSy.Guid));
        DBManager.Get().Disconnect(false);
        SyManager.ArrayFree.Remove(SelectedSy);
        SelectedSy = null;
        // Re-sorted so the free list keeps the same order that Init gives it.
        SyManager.ArrayFree.Sort(SdsComparer.sortSy);
        Waiter.FLAG_REFRESH_CARD_ZR = true;
        Waiter.FLAG_REFRESH_CARD_SY = true;
        Waiter.FLAG_REFRESH_ON_SY = true;
        Waiter.FLAG_REFRESH_IMPROVE_SY = true;
        Waiter.FLAG_REFRESH_PLAYER = true;
        // Equipped cards also raise the flag for a player refresh that includes damage.
        if (sy.Equipe > 0)
        {
            Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;
        }
        Waiter.FLAG_REFRESH_IMPROVE_SY = true;
        if (SYDetailController.GetInstance() != null)
        {
            SYDetailController.GetInstance().SetData(SYDetailController.GetInstance().route, sy);
        }
    }

    IEnumerator RefreshView()
    {
        Loading.Get().Show();
        yield return StartCoroutine(AsyncThread());
        Loading.Get().Hide();
    }

    IEnumerator AsyncThread()
    {
        yield return null;
        Show();
    }
}

public class SyManager
{
    private static List<BeanSy> syArrayFree;
    private static List<BeanSy> syArrayTeam;
    private static Dictionary<int, BeanSy> syOn;
    private static Dictionary<int, BeanSy> originSy;

    /// <summary>
    /// 初始化圣衣数据
    /// </summary>
    public static void Init()
    {
        // Lists are reused and cleared when they already exist, so callers holding ArrayFree or
        // ArrayTeam see the reload.
        if (syArrayFree == null)
        {
            syArrayFree = new List<BeanSy>();
        }
        else
        {
            syArrayFree.Clear();
        }
        if (syArrayTeam == null)
        {
            syArrayTeam = new List<BeanSy>();
        }
        else
        {
            syArrayTeam.Clear();
        }
        if (syOn == null)
        {
            syOn = new Dictionary<int, BeanSy>();
        }
        else
        {
            syOn.Clear();
        }
        // Reads every card row from the player database.
        Mono.Data.Sqlite.SqliteDataReader reader = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteQuery(SqliteCmd.SQL_CHECK_SY_ALL());
        while (reader.Read())
        {
            BeanSy sy = Utils.ParseSQLToSy(reader);
            // Rows with Id 0 are skipped.
            if (sy.Id == 0)
            {
                continue;
            }
            // Cards with Equipe above 0 go to the team list; the rest are free.
            if (sy.Equipe > 0)
            {
                syArrayTeam.Add(sy);
            }
            else
            {
                syArrayFree.Add(sy);
            }
        }
        reader.Close();
        // Only the free list is sorted.
        ArrayFree.Sort(SdsComparer.sortSy);
    }

    /// <summary>
    /// 初始化圣衣数据
    /// </summary>
    public static void initOrigin()
    {
        if (originSy == null)
        {
            originSy = new Dictionary<int, BeanSy>();
        }
        else
        {
            originSy.Clear();
        }
        // Reads the same query from the origin database for base card data.
        Mono.Data.Sqlite.SqliteDataReader reader = DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteQuery(SqliteCmd.SQL_CHECK_SY_ALL());
        while (reader.Read())
        {
            BeanSy sy = Utils.ParseSQLToSy(reader);
            if (sy.Id == 0)
            {
                continue;
            }
            // Keyed by Id; a repeated Id makes Dictionary.Add throw ArgumentException.
            originSy.Add(sy.Id, sy);
        }
        reader.Close();
    }

    public static List<BeanSy> ArrayFree
    {
        get
        {
            return syArrayFree;
        }

        set
        {
            syArrayFree = value;
        }
    }

    public static List<BeanSy> ArrayTeam
    {
        get
        {
            return syArrayTeam;
        }

        set
        {
            syArrayTeam = value;
        }
    }

    public static Dictionary<int, BeanSy> OriginSy
    {
        get
        {
            return originSy;
        }
    }
}
