/*
 * Lists the player's free sy cards by page, showing an empty-state object when there are none, and
 * handles the detail, sell and upgrade buttons on each card. When Waiter.FLAG_REFRESH_CARD_SY is
 * set, Update clears it and starts RefreshView, which shows a loading indicator, waits one frame,
 * runs ShowCards and hides the indicator. Sale credits coins and purple currency, saves them,
 * deletes the card row and raises refresh flags, including the one that redraws this list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CardSYController : MonoBehaviour
{
    private CardSYController _instance;

    /// <summary>
    /// Snapshot of SyManager.ArrayFree taken by ShowCards; click indices refer into it until the
    /// next redraw.
    /// </summary>
    List<BeanSy> cardList;
    public Transform parent;
    public GameObject _prefab;
    public GameObject empty;
    public GameObject syDetail;
    public GameObject syUpdate;

    public Button mPre;
    public Button mNext;
    public Text mCurrPage;
    public int mPageIndex = 0;

    public CardSYController getInstance()
    {
        return _instance;
    }


    void Awake()
    {
        _instance = this;

    }
    void Update()
    {
        if (Waiter.FLAG_REFRESH_CARD_SY)
        {
            Waiter.FLAG_REFRESH_CARD_SY = false;
            StartCoroutine(RefreshView());
        }
    }
    private void ShowCards()
    {
        if (cardList == null)
        {
            cardList = new List<BeanSy>();
        }
        else
        {
            cardList.Clear();
        }
        cardList.AddRange(SyManager.ArrayFree);
        if (cardList.Count == 0)
        {
            empty.SetActive(true);
        }
        else
        {
            empty.SetActive(false);
        }
        // Steps back past an emptied last page; on an empty list it goes down to -1 before the
        // clamp below resets it to 0.
        while (cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER <= 0)
        {
            mPageIndex--;
        }
        mPageIndex = mPageIndex < 0 ? 0 : mPageIndex;
        mCurrPage.text = string.Format("{0}/{1} ({2})", mPageIndex + 1, (cardList.Count - 1) / Consts.COUNT_ITEM_PAGE_PER + 1, cardList.Count);
        // Items on this page: a full page, or what remains on the last page.
        int count = cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER > Consts.COUNT_ITEM_PAGE_PER ? Consts.COUNT_ITEM_PAGE_PER : cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER;
        int index = 0;
        for (int i = 0; i < count; i++)
        {
            GameObject instance = null;
            CardSYItem mCardSYItem = null;
            // Children are reused by index and created only when missing; extras are destroyed
            // after the loop.
            if (parent.childCount <= index)
            {
                instance = Instantiate(_prefab, parent);
            }
            else
            {
                instance = parent.GetChild(index).gameObject;
            }

            int position = Consts.COUNT_ITEM_PAGE_PER * mPageIndex + i;
            mCardSYItem = instance.GetComponent<CardSYItem>();
            mCardSYItem.SetData(CardSYItem.ITEM_TYPE_LIST, cardList[position], position);
            instance.name = i + string.Empty;
            // Attach the handler once, since reused items keep it.
            if (mCardSYItem.isEventEmpty())
            {
                mCardSYItem.onItemClick += OnItemClick;
            }
            index++;
        }
        int childCount = parent.childCount;
        while (childCount > index)
        {
            Destroy(parent.GetChild(--childCount).gameObject);
        }
        // Called after the loop here, with the final item count of this page.
        parent.GetComponent<ScrollRectHeightController>().SetHeight(count);
    }
    /// <summary>
    /// args.arg1 is the card's index in cardList and args.arg2 the button pressed.
    /// </summary>
    void OnItemClick(object sender, MyArgs args)
    {
        switch (args.arg2)
        {
            case CardSYItem.ITEM_ROLE:
                {
                    Debug.Log("cardSy show detail of + " + args.arg1);
                    MaskController.Get().Menu3 = true;
                    syDetail.gameObject.SetActive(true);
                    SYDetailController.GetInstance().SetData(SYDetailController.ROUTE_CARD_SY, cardList[args.arg1]);
                    break;
                }
            case CardSYItem.ITEM_SALE:
                {
                    Debug.Log("cardSy sale + " + args.arg1);
                    // Type above 3 with Sy_base 1 asks for confirmation and sells from the dialog
                    // callback; other cards sell at once.
                    if (cardList[args.arg1].Type > 3 && cardList[args.arg1].Sy_base == 1)
                    {
                        Tip.Get().Show("提示", "确认要出售该卡牌吗？", null, () =>
                        {
                            Sale(cardList[args.arg1]);
                        });
                    }
                    else
                    {

                        Sale(cardList[args.arg1]);
                    }
                    break;
                }
            case CardSYItem.ITEM_UPDATE:
                {
                    Debug.Log("cardSy update + " + args.arg1);
                    MaskController.Get().Menu4 = true;
                    syUpdate.SetActive(true);
                    SyUpdateController.Get().SetData(cardList[args.arg1]);
                    Waiter.FLAG_REFRESH_UPDATE_SY = true;
                    break;
                }
        }
    }
    /// <summary>
    /// Coins are added before the try, so they are saved even if the purple calculation throws; in
    /// that case purple is unchanged and the player and shop flags are not set.
    /// </summary>
    private void Sale(BeanSy sy)
    {
        BeanPlayer.Coins += sy.Coin_now;
        try
        {
            int temp = 0;
            if (sy.Type == 3 && sy.Sy_base == 1)
            {
                // Random.Range(15, 26) returns 15 to 25, so Type 3 at Star 3 gives 8 * 15 = 120 up
                // to 8 * 25 = 200.
                temp = (int)(Mathf.Pow(2, sy.Star) * Random.Range(15, 26));//15-25
            }
            else if (sy.Type == 4 && sy.Sy_base == 1)
            {
                if (sy.Star == 5)
                {
                    temp = int.Parse(sy.Cost) / 10 * 4 + 32 * Random.Range(15, 26);
                }
                else if (sy.Star == 4)
                {
                    temp = int.Parse(sy.Cost) / 10 * 2 + 16 * Random.Range(15, 26);
                }
                else
                {
                    // Stars other than 4 and 5, e.g. Star 2 with Cost "100" and a roll of 15: 100
                    // / 10 + 2^3 * 15 = 130.
                    temp = (int)(int.Parse(sy.Cost) / 10 + Mathf.Pow(2, sy.Star + 1) * Random.Range(15, 26));
                }
            }
            BeanPlayer.SyPurple += temp;
            Waiter.FLAG_REFRESH_PLAYER = true;
            Waiter.FLAG_REFRESH_SHOP = true;
        }
        catch
        { }
        // Writes coins and sy_purple together, then deletes the sy row by Guid from the player
        // database.
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("coins=" + BeanPlayer.Coins + ",sy_purple=" + BeanPlayer.SyPurple, BeanPlayer.Name));
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteDelete(SqliteCmd.SQL_DELETE_SY(sy.Guid));
        DBManager.Get().Disconnect();
        // cardList keeps the card until ShowCards rebuilds it on the next refresh.
        SyManager.ArrayFree.Remove(sy);
        Waiter.FLAG_REFRESH_CARD_SY = true;
        Waiter.FLAG_REFRESH_ON_SY = true;
        Waiter.FLAG_REFRESH_UPDATE_SY = true;
        Tip.Get().Close();
    }
    private IEnumerator RefreshView()
    {
        Loading.Get().Show();
        yield return StartCoroutine(AsyncThread());
        Loading.Get().Hide();
    }

    private IEnumerator AsyncThread()
    {
        // Yields one frame so the loading indicator can be drawn before ShowCards does its work.
        yield return null;
        ShowCards();
    }
    public void OnPreClick()
    {
        if (mPageIndex > 0)
        {
            mPageIndex--;
            ShowCards();
        }
    }
    public void OnNextClick()
    {
        // The last page index is (Count - 1) / page size.
        if (mPageIndex < (cardList.Count - 1) / Consts.COUNT_ITEM_PAGE_PER)
        {
            mPageIndex++;
            ShowCards();
        }
    }
}
