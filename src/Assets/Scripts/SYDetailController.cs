/*
 * Shows one BeanSy card's artwork, stars, level, power and texts, and sets up the upgrade, improve
 * and change buttons according to the route passed to SetData. SetData stores the route and runs
 * RefreshView, which shows the loading overlay, waits a frame and then calls ShowCardDetail.
 * ShowCardDetail keeps the card in tempSy for the click handlers. The handlers open the upgrade,
 * improve or team panels, move the card into a team slot, or sell it. Each one writes its changes
 * through DBManager and the SyManager lists and raises Waiter flags so that other views refresh
 * themselves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 卡牌详细页面
/// </summary>
public class SYDetailController : MonoBehaviour
{
    /// <summary>
    /// 功能模式：1：详细
    /// 2：背包
    /// 3：配置
    /// 4：升级
    /// </summary>
    public const int ROUTE_DETAIL = 1;
    public const int ROUTE_CARD_ON = 2;
    public const int ROUTE_CARD_ZR = 3;
    public const int ROUTE_CARD_SY = 4;
    /// <summary>
    /// 自身实例
    /// </summary>
    public static SYDetailController _instance;

    /// <summary>
    /// sy的id
    /// </summary>
    public int id;

    /// <summary>
    /// Holds one of the ROUTE_ constants; ShowCardDetail reads it to decide which buttons appear
    /// and what the change button does.
    /// </summary>
    public int route;

    /// <summary>
    /// UI 成员
    /// </summary>
    public Text syName;
    public Image sy_bg;
    public Image sy_border;
    public Image sy_face;
    public Image[] stars; //星级
    public Slider lv;   //等级
    public Text lv_num; //等级数值
    public Text damage;
    public Text description;
    public Text quality;
    public Text extra;
    public Text exp;
    public Text coin;

    public Button update;
    public Button improve;
    public Button change;
    public GameObject goder;

    public GameObject updateFab;
    public GameObject improveFab;
    public GameObject changeFab;
    public GameObject saleFab;

    /// <summary>
    /// Holds the card last shown; the upgrade, improve, sure and sale handlers act on it, so
    /// ShowCardDetail must have run before those buttons are pressed.
    /// </summary>
    BeanSy tempSy;

    /// <summary>
    /// 单例模式
    /// </summary>
    /// <returns></returns>
    public static SYDetailController GetInstance()
    {
        return _instance;
    }

    public void SetData(int route, BeanSy sy)
    {
        // The route must be stored before the coroutine starts, because ShowCardDetail reads it
        // one frame later.
        this.route = route;
        StartCoroutine(RefreshView(sy));
    }

    // Use this for initialization
    void Awake()
    {
        _instance = this;
    }


    void ShowCardDetail(BeanSy sy)
    {
        // A null card leaves the view and tempSy as they were.
        if (sy == null)
            return;
        tempSy = sy;

        syName.text = sy.Name;
        sy_bg.sprite = Utils.LoadSprite(Consts.CARD_BG(sy.Type));
        sy_border.sprite = Utils.LoadSprite(Consts.CARD_BG_0(sy.Type));
        sy_face.sprite = Utils.LoadSprite(Consts.CARD_SY(sy.Id));
        // Shown only for cards with five or more stars.
        goder.SetActive(sy.Star >= 5);
        Utils.ShowStars(stars, sy.Star);
        // The bar's capacity grows with the square of the level: Lv 3 gives 3 × 3 × 20 = 180
        // experience to fill.
        lv.maxValue = sy.Lv * sy.Lv * 20;
        lv.value = sy.Exp;
        lv_num.text = "LV " + sy.Lv;
        damage.text = string.Format(Consts.TEXT_RICH_COLOR("战斗力:", Consts.COLOR_RED) + Data.SyDamage(sy) + "");
        extra.text = sy.Content;
        quality.text = "卡牌品质 " + sy.Quality_curr;
        if (string.IsNullOrEmpty(sy.Content))
        {
            extra.text = string.Empty;
        }
        else
        {
            extra.text = string.Format(Consts.TEXT_RICH_COLOR(Utils.getTitle(sy.Content), Consts.COLOR_RED) + Utils.getContent(sy.Content));
        }
        coin.text = sy.Coin_now + "";
        exp.text = sy.Exp_now + "";
        // Listeners are removed first because this method runs on every SetData; without this,
        // each showing would stack another handler and one click would fire several times.
        update.onClick.RemoveAllListeners();
        improve.onClick.RemoveAllListeners();
        change.onClick.RemoveAllListeners();
        switch (route)
        {
            case ROUTE_DETAIL:
                update.gameObject.SetActive(false);
                improve.gameObject.SetActive(false);
                change.gameObject.SetActive(false);
                break;
            case ROUTE_CARD_ON:
                update.gameObject.SetActive(true);
                improve.gameObject.SetActive(true);
                change.gameObject.SetActive(true);
                change.image.sprite = Utils.LoadSprite("cardImage/button_big_sure");
                update.onClick.AddListener(() =>
                {
                    OnUpdateClick();
                });
                improve.onClick.AddListener(() =>
                {
                    OnImproveClick();
                });
                change.onClick.AddListener(() =>
                {
                    OnSureClick();
                });
                break;
            case ROUTE_CARD_ZR:
                update.gameObject.SetActive(true);
                improve.gameObject.SetActive(true);
                change.gameObject.SetActive(true);
                change.image.sprite = Utils.LoadSprite("cardImage/button_detail_change");
                update.onClick.AddListener(() =>
                {
                    OnUpdateClick();
                });
                improve.onClick.AddListener(() =>
                {
                    OnImproveClick();
                });
                change.onClick.AddListener(() =>
                {
                    OnChangeClick();
                });
                break;
            case ROUTE_CARD_SY:
                //自职业卡
                update.gameObject.SetActive(true);
                improve.gameObject.SetActive(true);
                change.gameObject.SetActive(true);
                // A card with Equipe above zero already sits in a team slot, so its 0-based slot
                // goes into ValueTemp.Position and change opens the team panel; otherwise change
                // sells the card.
                if (sy.Equipe > 0)
                {
                    change.image.sprite = Utils.LoadSprite("cardImage/button_detail_change");
                    ValueTemp.Position = sy.Equipe - 1;
                    change.onClick.AddListener(() =>
                    {
                        OnChangeClick();
                    });
                }
                else
                {
                    change.image.sprite = Utils.LoadSprite("cardImage/button_sale");
                    change.onClick.AddListener(() =>
                    {
                        OnSaleClick();
                    });
                }
                update.onClick.AddListener(() =>
                {
                    OnUpdateClick();
                });
                improve.onClick.AddListener(() =>
                {
                    OnImproveClick();
                });
                break;
        }
    }




    #region Click Functions

    void OnUpdateClick()
    {
        Debug.Log("sy detail onUpdateClick");
        if (tempSy == null)
            return;
        MaskController.Get().Menu4 = true;
        updateFab.SetActive(true);
        SyUpdateController.Get().SetData(tempSy);
        Waiter.FLAG_REFRESH_UPDATE_SY = true;
    }

    /// <summary>
    /// 进阶
    /// </summary>
    public void OnImproveClick()
    {
        Debug.Log("sy detail OnImproveClick");
        MaskController.Get().Menu4 = true;
        improveFab.SetActive(true);
        SyImproveController.Get().SetData(tempSy);
        Waiter.FLAG_REFRESH_IMPROVE_SY = true;
    }

    /// <summary>
    /// 配置队伍
    /// </summary>
    public void OnChangeClick()
    {
        Debug.Log("sy detail OnChangeClick");
        MaskController.Get().Menu3 = false;
        MaskController.Get().Menu2 = true;
        // Hides this detail panel and opens changeFab; the team list refreshes through
        // FLAG_REFRESH_ON_SY.
        gameObject.SetActive(false);
        changeFab.SetActive(true);
        Waiter.FLAG_REFRESH_ON_SY = true;
    }

    public void OnSureClick()
    {
        Debug.Log("sy detail OnSureClick");
        // Frees whichever card already holds slot ValueTemp.Position + 1: its Equipe is cleared in
        // memory and in the database, and it moves to ArrayFree. The loop breaks right after
        // RemoveAt because only one card holds a slot and removal shifts the later indices.
        for (int i = 0; i < SyManager.ArrayTeam.Count; i++)
        {
            if (SyManager.ArrayTeam[i].Equipe == ValueTemp.Position + 1)
            {
                SyManager.ArrayTeam[i].Equipe = 0;
                SyManager.ArrayFree.Add(SyManager.ArrayTeam[i]);
                DBManager.Get().GetDB(BeanPlayer.NameDB)
                    .ExecuteUpdate(SqliteCmd.SQL_UPDATE_SY_INFO("equipe=0", SyManager.ArrayTeam[i].Guid));
                SyManager.ArrayTeam.RemoveAt(i);
                break;
            }
        }

        // The shown card then takes that slot, for example Position 2 writes equipe=3; the
        // connection is closed after both updates.
        DBManager.Get().GetDB(BeanPlayer.NameDB)
            .ExecuteUpdate(SqliteCmd.SQL_UPDATE_SY_INFO("equipe=" + (ValueTemp.Position + 1), tempSy.Guid));
        DBManager.Get().Disconnect();
        tempSy.Equipe = ValueTemp.Position + 1;
        SyManager.ArrayFree.Remove(tempSy);
        SyManager.ArrayTeam.Add(tempSy);
        // Both lists are re-sorted after the move so that views reading them keep their order.
        SyManager.ArrayFree.Sort(SdsComparer.sortSy);
        SyManager.ArrayTeam.Sort(SdsComparer.sortSyOn);
        Waiter.FLAG_REFRESH_CARD_SY = true;
        Waiter.FLAG_REFRESH_CARD_ZR = true;
        Waiter.FLAG_REFRESH_ON_SY = true;
        Waiter.FLAG_REFRESH_UPDATE_SY = true;
        Waiter.FLAG_REFRESH_PLAYER = true;
        Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 出售卡牌
    /// </summary>
    public void OnSaleClick()
    {
        Debug.Log("sy detail OnSaleClick");
        // Cards with Type above 3 and Sy_base 1 ask for confirmation first, and the sale runs in
        // the Tip callback; other cards are sold at once.
        if (tempSy.Type > 3 && tempSy.Sy_base == 1)
        {
            Tip.Get().Show("提示", "确认要出售该卡牌吗？", null, () =>
            {
                Sale();
            });
        }
        else
        {
            Sale();
        }
    }

    /// <summary>
    /// 交易逻辑
    /// </summary>
    void Sale()
    {
        // The card's current value is added first, and coins are then capped at
        // Consts.COUNT_COIN_MAX.
        BeanPlayer.Coins += tempSy.Coin_now;
        if (BeanPlayer.Coins > Consts.COUNT_COIN_MAX)
        {
            BeanPlayer.Coins = Consts.COUNT_COIN_MAX;
        }
        //计算紫晶石，召唤师卡和装备有紫晶石，城墙砖头没有
        try
        {
            // If Cost cannot be parsed, int.Parse throws and the empty catch skips the rest of
            // this block; the player then gains no purple stones, but coins still change and the
            // card is still deleted.
            var sp = 0;
            // Integer Random.Range(15, 26) yields 15 to 25. Type 3 base cards give 2^Star times
            // that roll, so Star 3 with a roll of 20 gives 8 × 20 = 160.
            if (tempSy.Type == 3 && tempSy.Sy_base == 1)
            {
                sp = (int)(Mathf.Pow(2, tempSy.Star) * UnityEngine.Random.Range(15, 26));
            }
            else if (tempSy.Type == 4 && tempSy.Sy_base == 1)
            {
                if (tempSy.Star == 5)
                {
                    // Cost is parsed as an integer and divided with integer division: Cost 500 at
                    // Star 5 with a roll of 20 gives 50 × 4 + 32 × 20 = 840.
                    sp = int.Parse(tempSy.Cost) / 10 * 4 + 32 * UnityEngine.Random.Range(15, 26);
                }
                else if (tempSy.Star == 4)
                {
                    sp = int.Parse(tempSy.Cost) / 10 * 2 + 16 * UnityEngine.Random.Range(15, 26);
                }
                else
                {
                    // Below four stars the multiplier is 2^(Star + 1): Star 2 with Cost 100 and a
                    // roll of 15 gives 10 + 8 × 15 = 130.
                    sp = (int)(int.Parse(tempSy.Cost) / 10 + Mathf.Pow(2, tempSy.Star + 1) * UnityEngine.Random.Range(15, 26));
                }
            }
            BeanPlayer.SyPurple += sp;
            Waiter.FLAG_REFRESH_PLAYER = true;
            Waiter.FLAG_REFRESH_SHOP = true;
        }
        catch
        {
        }

        // Player totals are written to the origin database, while the card row is deleted from the
        // player's own database; a single Disconnect follows both.
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("coins=" +
            BeanPlayer.Coins + ",sy_purple=" + BeanPlayer.SyPurple, BeanPlayer.Name));
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteDelete(SqliteCmd.SQL_DELETE_SY(tempSy.Guid));
        DBManager.Get().Disconnect();
        SyManager.ArrayFree.Remove(tempSy);
        Waiter.FLAG_REFRESH_CARD_SY = true;
        Waiter.FLAG_REFRESH_ON_SY = true;
        Waiter.FLAG_REFRESH_UPDATE_SY = true;
        // Closing the panel, the mask and any open tip ends the sale flow, including when it was
        // started from the confirmation dialog.
        gameObject.SetActive(false);
        MaskController.Get().Menu3 = false;
        Tip.Get().Close();
    }

    #endregion

    IEnumerator RefreshView(BeanSy sy)
    {
        Loading.Get().Show();
        // The loading overlay stays up until ShowCardDetail has finished, one frame later.
        yield return StartCoroutine(AsyncThread(sy));
        Loading.Get().Hide();
    }

    IEnumerator AsyncThread(BeanSy sy)
    {
        yield return null;
        ShowCardDetail(sy);
    }
}
