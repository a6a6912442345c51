/*
 * Shows the player's enhancement stones as a reusable list of rows and sells them on request.
 * Update watches the static Waiter.FLAG_REFRESH_CARD_QHS flag and rebuilds the rows from
 * QhsManager.QhsAll when it is set. Each row's click event comes back to OnItemClick. A sale
 * changes the stone and coin values, stores them in two databases, and sets refresh flags so this
 * list and other views redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Mono.Data.Sqlite;


public class CardQHSController : MonoBehaviour
{
    private CardQHSController _instance;

    private Dictionary<int, BeanQhs> cardList;

    public Transform parent;
    public GameObject _prefab;
    public GameObject empty;
    public GameObject combine;

    public CardQHSController getInstance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // The flag is cleared before rebuilding, so each time it is set the list is rebuilt once.
        if (Waiter.FLAG_REFRESH_CARD_QHS)
        {
            Waiter.FLAG_REFRESH_CARD_QHS = false;
            ShowCards();
        }
    }

    private void ShowCards()
    {
        cardList = QhsManager.QhsAll;
        int i = 0;
        // Keys are looked up from Count down to 1, so rows appear in descending key order and the
        // dictionary is expected to hold exactly those keys.
        for (int q = cardList.Count; q > 0; q--)
        {
            // Stones with a zero count take no row, so i counts only the rows actually shown.
            if (cardList[q].Count == 0)
                continue;
            GameObject obj = null;
            // Existing children are reused by position, and a new prefab is made only when more
            // rows are needed than exist.
            if (parent.childCount <= i)
            {
                obj = Instantiate(_prefab, parent);
            }
            else
            {
                obj = parent.GetChild(i).gameObject;
            }
            CardQhsItem cqi = obj.GetComponent<CardQhsItem>();
            // Reused rows keep their handler, so subscribing again would make one click call
            // OnItemClick several times.
            if (cqi.isEventEmpty())
            {
                cqi.onItemClick += OnItemClick;
            }
            cqi.SetData(CardQhsItem.ITEM_TYPE_LIST, cardList[q], cardList[q].Id);
            i++;
        }

        // Surplus rows are destroyed from the end: with 5 children and 3 shown, indexes 4 and then
        // 3 go.
        for (int j = parent.childCount; j > i; j--)
        {
            Destroy(parent.GetChild(j - 1).gameObject);
        }
        empty.SetActive(i == 0 ? true : false);
        parent.GetComponent<ScrollRectHeightController>().SetHeight(i);
    }

    private void OnItemClick(object sender, MyArgs args)
    {
        switch (args.arg2)
        {
            case CardQhsItem.ITEM_SALE:
                if (args.arg3 == CardQhsItem.ITEM_TYPE_LIST)
                {
                    Debug.Log("sale this card for a good price， it's id = " + args.arg1);
                    //强化石id
                    if (args.arg1 > 30)
                    {//如果出售的是镶嵌类强化石，需要二次提示
                        // The sale is deferred to the callback given to the tip dialog.
                        Tip.Get().Show(null, "确定要出售该强化石？", null, () =>
                        {
                            sale(args.arg1);
                        });
                    }
                    else
                    {
                        sale(args.arg1);
                    }
                }
                break;
            case CardQhsItem.ITEM_UPDATE:
                combine.SetActive(true);
                break;
            default:
                break;
        }
    }

    private void sale(int id)
    {
        // Coins are capped at Consts.COUNT_COIN_MAX after adding the sale price. The stored stone
        // count is clamped to zero.
        QhsManager.QhsAll[id].Free--;
        BeanPlayer.Coins += Data.CoinsQhs(id);
        if (BeanPlayer.Coins > Consts.COUNT_COIN_MAX)
        {
            BeanPlayer.Coins = Consts.COUNT_COIN_MAX;
        }
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("coins=" + BeanPlayer.Coins, BeanPlayer.Name));

        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_QHS_INFO((QhsManager.QhsAll[id].Count < 0 ? 0 : QhsManager.QhsAll[id].Count), id));
        // These flags make this list and other views redraw on their next Update.
        DBManager.Get().Disconnect(false);
        Waiter.FLAG_REFRESH_CARD_QHS = true;
        Waiter.FLAG_REFRESH_ON_QHS = true;
        Waiter.FLAG_REFRESH_MAIN_COMBINE = true;
        Waiter.FLAG_REFRESH_PLAYER = true;
        Tip.Get().Close();
    }
}
