/*
 * Lists the player's role cards page by page, combining the on-team and free role lists, and
 * handles each card's detail, sell and upgrade buttons. Other code requests a redraw by setting
 * Waiter.FLAG_REFRESH_CARD_SDS, which Update polls and clears before calling SetData. Selling goes
 * through Sale and DoSale, which credit coins and purple currency, delete the card from the player
 * database and raise refresh flags for this and related screens. BatchSale sells free non-base
 * cards after confirmation, and OnPreClick/OnNextClick move mPageIndex and redraw.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CardSDSController : MonoBehaviour
{
    private CardSDSController _instance;

    /// <summary>
    /// Snapshot built by SetData: ArrayOn entries first, then ArrayFree. Item positions and click
    /// indices refer into this list until the next SetData.
    /// </summary>
    private List<BeanRole> cardList;
    public Transform parent;
    public GameObject _prefab;

    public GameObject sdsDetail;
    public GameObject sdsUpdate;

    public GameObject mPage;
    public Button mPre;
    public Button mNext;
    public Text mCurrPage;
    /// <summary>
    /// Zero-based page shown; SetData pulls it back when the list has shrunk below it.
    /// </summary>
    public int mPageIndex = 0;

    public CardSDSController getInstance()
    {
        return _instance;
    }
    void Awake()
    {
        _instance = this;
    }


    void Update()
    {
        // The flag is cleared before SetData so that a refresh requested during SetData is picked
        // up on the next frame rather than lost.
        if (Waiter.FLAG_REFRESH_CARD_SDS)
        {
            Waiter.FLAG_REFRESH_CARD_SDS = false;
            SetData();
        }
    }
    public void SetData()
    {
        if (cardList == null)
        {
            cardList = new List<BeanRole>();
        }
        else
        {
            cardList.Clear();
        }
        cardList.AddRange(RoleManager.ArrayOn);
        cardList.AddRange(RoleManager.ArrayFree);

        // Steps back while the page start is at or past the list end, e.g. after selling the last
        // card of the last page. On an empty list it steps to -1, where Count - (-1) * page size
        // is positive, and the next line clamps it to 0.
        while (cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER <= 0)
        {
            mPageIndex--;
        }
        mPageIndex = mPageIndex < 0 ? 0 : mPageIndex;
        // Shows "page/pages (total)"; pages is Count over the page size rounded up, e.g. with a
        // page size of 10, 23 cards give 22/10 + 1 = 3.
        mCurrPage.text = string.Format("{0}/{1} ({2})", mPageIndex + 1, (cardList.Count - 1) / Consts.COUNT_ITEM_PAGE_PER + 1, cardList.Count);

        // Items on this page: a full page, or the remainder on the last page, e.g. 23 cards at a
        // page size of 10 give 3 on page index 2.
        int count = cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER > Consts.COUNT_ITEM_PAGE_PER ? Consts.COUNT_ITEM_PAGE_PER : cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER;

        parent.GetComponent<ScrollRectHeightController>().SetHeight(count);
        int index = 0;
        for (int i = 0; i < count; i++)
        {
            CardSDSItem mCardSDSItem = null;
            GameObject instance = null;
            // Existing child objects are reused in order and only missing ones are instantiated,
            // so paging does not rebuild the whole list.
            if (parent.childCount <= index)
            {
                instance = Instantiate(_prefab, parent);
            }
            else
            {
                instance = parent.GetChild(index).gameObject;
            }

            int position = Consts.COUNT_ITEM_PAGE_PER * mPageIndex + i;
            mCardSDSItem = instance.GetComponent<CardSDSItem>();
            // position is the absolute index in cardList, and the item passes it back as args.arg1
            // on click.
            mCardSDSItem.SetData(CardSDSItem.ITEM_TYPE_LIST, cardList[position], position);
            instance.name = i + string.Empty;
            // Reused items keep their handler, so it is attached only once per item.
            if (mCardSDSItem.isEventEmpty())
            {
                mCardSDSItem.onItemClick += OnItemClick;
            }
            index++;
        }
        int childCount = parent.childCount;
        // Removes leftover children from the end when this page has fewer items than the one drawn
        // before.
        while (childCount > index)
        {
            Destroy(parent.GetChild(--childCount).gameObject);
        }


    }
    /// <summary>
    /// args.arg1 is the card's index in cardList, args.arg2 the button pressed, and args.arg3 the
    /// item type set in SetData.
    /// </summary>
    void OnItemClick(object sender, MyArgs args)
    {
        switch (args.arg2)
        {
            case CardSDSItem.ITEM_ROLE:
                {
                    Debug.Log("cardSds show detail of + " + args.arg1);

                    if (sdsDetail != null)
                    {
                        MaskController.Get().Menu3 = true;
                        sdsDetail.SetActive(true);
                        SDSDetailController.GetInstance().SetData(SDSDetailController.ROUTE_CARD_SDS, cardList[args.arg1]);
                    }
                    break;
                }
            case CardSDSItem.ITEM_SALE:
                {
                    Debug.Log("cardSds sale + " + args.arg1);
                    // With no cards on the team, a sale is refused unless at least two free cards
                    // exist, so one fighting card always remains.
                    if (RoleManager.ArrayFree.Count <= 1 && RoleManager.ArrayOn.Count == 0)
                    {
                        Tip.Get().Show(null, "再出售你就没有可以战斗的伙伴啦！~");
                        return;
                    }
                    switch (args.arg3)
                    {
                        case CardSDSItem.ITEM_TYPE_LIST:
                            {
                                // Cards with Type above 3 and Role_base 1 need a confirmation; the
                                // sale then runs from the dialog's callback.
                                if (cardList[args.arg1].Type > 3 && cardList[args.arg1].Role_base == 1)
                                {
                                    Tip.Get().Show("提示", "确认要出售该卡牌吗？", null, () =>
                                    {
                                        Sale(cardList[args.arg1]);
                                    });
                                }
                                else
                                {
                                    Sale(cardList[args.arg1]);
                                    // cardList is not rebuilt until the next Update, so
                                    // cardList[args.arg1] still points at the sold card here. This
                                    // branch adds a further bonus of 2^Star * Cost * 8 / 10, e.g.
                                    // Star 2 and Cost "50" give 4 * 50 * 8 / 10 = 160; if Cost
                                    // does not parse, the exception is caught and the bonus is
                                    // skipped.
                                    try
                                    {
                                        BeanPlayer.SdsPurple += (int)Mathf.Pow(2, cardList[args.arg1].Star) * int.Parse(cardList[args.arg1].Cost) * 8 / 10;
                                        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("sds_purple=" + BeanPlayer.SdsPurple, BeanPlayer.Name));
                                        Waiter.FLAG_REFRESH_PLAYER = true;
                                    }
                                    catch
                                    {
                                    }
                                }
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                    break;
                }
            case CardSDSItem.ITEM_UPDATE:
                {
                    Debug.Log("cardSds update + " + args.arg1);
                    MaskController.Get().Menu4 = true;
                    sdsUpdate.SetActive(true);
                    SdsUpdateController.Get().SetData(cardList[args.arg1]);
                    Waiter.FLAG_REFRESH_UPDATE_SDS = true;
                    break;
                }
        }
    }
    private void Sale(BeanRole role)
    {
        DoSale(role);
    }
    /// <summary>
    /// Credits the card's Coin_now, capped at Consts.COUNT_COIN_MAX, and a purple amount depending
    /// on Type, Role_base and Star, then saves both player columns and deletes the role row by
    /// Guid.
    /// </summary>
    private void DoSale(BeanRole role)
    {
        BeanPlayer.Coins += role.Coin_now;
        if (BeanPlayer.Coins > Consts.COUNT_COIN_MAX) BeanPlayer.Coins = Consts.COUNT_COIN_MAX;

        // The purple reward stays 0 unless Role_base is 1 and Type is 3 or 4. Random.Range(15, 26)
        // on ints returns 15 to 25. Example: Type 4, Star 4, Cost "500" and a roll of 20 give 500
        // / 10 * 2 + 16 * 20 = 420.
        int temp = 0;
        if (role.Type == 3 && role.Role_base == 1)
        {
            temp = (int)(Mathf.Pow(2, role.Star) * UnityEngine.Random.Range(15, 26));//15-25
        }
        else if (role.Type == 4 && role.Role_base == 1)
        {
            if (role.Star == 5)
            {
                temp = int.Parse(role.Cost) / 10 * 4 + 32 * UnityEngine.Random.Range(15, 26);
            }
            else if (role.Star == 4)
            {
                temp = int.Parse(role.Cost) / 10 * 2 + 16 * UnityEngine.Random.Range(15, 26);
            }

            else
            {
                temp = (int)(int.Parse(role.Cost) / 10 + Mathf.Pow(2, role.Star + 1) * UnityEngine.Random.Range(15, 26));
            }
        }
        BeanPlayer.SdsPurple += temp;
        // Only the free list changes here; the card leaves the view once the CARD_SDS flag makes
        // Update call SetData.
        RoleManager.ArrayFree.Remove(role);
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("coins=" + BeanPlayer.Coins + ",sds_purple=" + BeanPlayer.SdsPurple, BeanPlayer.Name));
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteDelete(SqliteCmd.SQL_DELETE_ROLE(role.Guid));
        DBManager.Get().Disconnect(false);

        Waiter.FLAG_REFRESH_PLAYER = true;
        Waiter.FLAG_REFRESH_CARD_SDS = true;
        Waiter.FLAG_REFRESH_ON_SDS = true;
        Waiter.FLAG_REFRESH_SHOP = true;

        // Closes the confirmation dialog when the sale came from one.
        Tip.Get().Close();
    }
    public void BatchSale()
    {
        Tip.Get().Show(string.Empty, "确定出售所有小兵及管家卡牌？", null, () =>
        {
            DoBatchSale();
        });
    }
    /// <summary>
    /// Walks ArrayFree from the end so removing an entry does not shift the entries not yet
    /// visited. Cards with Role_base 0 are sold except Ids 303 and 304, each adding Data.Coin for
    /// its level, star and type; coins are saved once after the loop.
    /// </summary>
    private void DoBatchSale()
    {
        int all = 0, m = RoleManager.ArrayFree.Count;
        for (int i = m; i > 0; i--)
        {
            BeanRole tempRole = RoleManager.ArrayFree[i - 1];
            if (tempRole.Role_base == 0 && tempRole.Id != 303 && tempRole.Id != 304)
            {
                all += Data.Coin(tempRole.Lv, tempRole.Star, tempRole.Type);
                RoleManager.ArrayFree.Remove(tempRole);
                DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteDelete(SqliteCmd.SQL_DELETE_ROLE(tempRole.Guid));
            }
        }
        BeanPlayer.Coins += all;
        Tip.Get().Close();
        Waiter.FLAG_REFRESH_CARD_SDS = true;
        Waiter.FLAG_REFRESH_IMPROVE_LIST_SDS = true;
        Waiter.FLAG_REFRESH_UPDATE_SDS = true;
        Waiter.FLAG_REFRESH_SKILL_LIST_SDS = true;
        Waiter.FLAG_REFRESH_PLAYER = true;
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("coins=" + BeanPlayer.Coins, BeanPlayer.Name));
    }
    public void OnPreClick()
    {
        if (mPageIndex > 0)
        {
            mPageIndex--;
            SetData();
        }
    }
    public void OnNextClick()
    {
        // The last page index is (Count - 1) / page size; this reads cardList as built by the last
        // SetData.
        if (mPageIndex < (cardList.Count - 1) / Consts.COUNT_ITEM_PAGE_PER)
        {
            mPageIndex++;
            SetData();
        }
    }
}
