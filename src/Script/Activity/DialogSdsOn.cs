/*
 * Shows the free roles from RoleManager.ArrayFree as pages of Consts.COUNT_ITEM_PAGE_PER items,
 * with a label of the form page/total (count). Clicking an item opens the role's detail view,
 * opens the upgrade panel, or places the role into team slot ValueTemp.Position+1. Placing a role
 * pushes the slot's current occupant back to the free list and hands the occupant's equipped card
 * to the newcomer. Each change is written to the database and announced through Waiter flags. A
 * rebuild is triggered by FLAG_REFRESH_ON_SDS or by the paging buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogSdsOn : MonoBehaviour
{
    private static DialogSdsOn _instance;

    /// <summary>
    /// A private copy of ArrayFree filled by AddRange, so page indexes passed back as args.arg1
    /// still point at the snapshot on screen while OnItemClick changes ArrayFree.
    /// </summary>
    private List<BeanRole> cardList;

    public Transform parent;
    public GameObject _prefab;
    public GameObject empty;

    public GameObject sdsDetail;
    public GameObject sdsUpdate;

    public Button mPre;
    public Button mNext;
    public Text mCurrPage;
    /// <summary>
    /// Zero-based page number, which ShowCards pulls back into range after the list shrinks.
    /// </summary>
    public int mPageIndex;

    public static DialogSdsOn getInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        if (Waiter.FLAG_REFRESH_ON_SDS) {
            Waiter.FLAG_REFRESH_ON_SDS = false;

            StartCoroutine(RefreshView());
        }
    }

    public void Finish()
    {
        gameObject.SetActive (false);
        MaskController.Get ().Menu2 = false;
    }

    private void ShowCards()
    {
        if (cardList == null) {
            cardList = new List<BeanRole>();
        } else {
            cardList.Clear ();
        }
        cardList.AddRange (RoleManager.ArrayFree);

        // Steps back until the page holds at least one item. With 10 per page, 15 cards and page
        // 2, the check gives 15-20 ≤ 0, so the page drops to 1, where 15-10 = 5 > 0 stops the
        // loop. An empty list stops at -1, which the next line clamps to 0.
        while (cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER <= 0) {
            mPageIndex--;
        }
        mPageIndex = mPageIndex < 0 ? 0 : mPageIndex;
        // The total page count uses integer division that truncates toward zero. With 15 cards
        // (14/10)+1 = 2, and with 0 cards (-1/10)+1 = 1, so an empty list reads "1/1 (0)".
        mCurrPage.text = string.Format("{0}/{1} ({2})", mPageIndex + 1, (cardList.Count - 1) / Consts.COUNT_ITEM_PAGE_PER + 1, cardList.Count);
        // Takes the smaller of the items left and one full page, so page index 1 of 15 cards gives
        // 5.
        int count = cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER > Consts.COUNT_ITEM_PAGE_PER ? Consts.COUNT_ITEM_PAGE_PER : cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER;
        GameObject instance = null;
        int childIndex = 0;
        for (int i = 0; i < count; i++) {
            if (parent.childCount <= childIndex) {
                instance = Instantiate (_prefab, parent);
            } else {
                instance = parent.GetChild (childIndex).gameObject;
            }
            // Absolute index into cardList. It is handed to the item and comes back as args.arg1
            // on click.
            int index = Consts.COUNT_ITEM_PAGE_PER * mPageIndex + i;
            var item = instance.GetComponent<CardSDSItem> ();
            item.SetData (CardSDSItem.ITEM_TYPE_ON, cardList [index], index);
            // Renames the row's GameObject after its position on the page.
            item.name = i + string.Empty;
            if (item.isEventEmpty ()) {
                item.onItemClick += OnItemClick;
            }
            childIndex++;
        }
        // delete
        for (int i = parent.childCount; i > count; ) {
            Destroy (parent.GetChild (--i).gameObject);
        }
        empty.SetActive (count == 0 ? true : false);
        parent.GetComponent<ScrollRectHeightController> ().SetHeight (count);
    }

    private void OnItemClick(object sender, MyArgs args)
    {
        int type = args.arg2;
        switch (type) {
            case CardSDSItem.ITEM_ROLE: 
                {
                    Debug.Log ("cardSds show detail of + " + args.arg1);
                    if (sdsDetail != null) { 
                        MaskController.Get ().Menu2 = true;
                        sdsDetail.SetActive (true); 
                        SDSDetailController.GetInstance ().SetData (SDSDetailController.ROUTE_CARD_ON, cardList [args.arg1]); 
                    }
                    break;
                }
            case CardSDSItem.ITEM_SALE:
                {
                    int path = args.arg3;
                    if (path != CardSDSItem.ITEM_TYPE_ON) {
                        break;
                    }
                    BeanRole selected = cardList [args.arg1];
                    int index = ValueTemp.Position + 1;

                    // Refuses the placement when the team already holds a role with Type 4,
                    // Role_base 1 and the same Id as the selection, showing a tip and leaving all
                    // data untouched.
                    foreach(BeanRole one in RoleManager.ArrayOn) {
                        if(one.Type == 4 && one.Id == selected.Id && one.Role_base == 1) {
                            Tip.Get().Show(string.Empty, "相同紫卡圣斗士只能上一张", null, null);
                            return;
                        }
                    }

                    // Removed from the shared ArrayFree, not from cardList, which keeps its
                    // snapshot until the next ShowCards.
                    RoleManager.ArrayFree.Remove (selected);

                    selected.Equipe = index;

                    int onIndex = -1;
                    // There is no break, so if several team roles share the slot, the last one is
                    // treated as the occupant.
                    for (int i = 0; i < RoleManager.ArrayOn.Count; i++) {
                        if (RoleManager.ArrayOn [i].Equipe == index) {
                            onIndex = i;
                        }
                    }
                    if (onIndex >= 0) {
                        BeanRole replaced = RoleManager.ArrayOn[onIndex];
                        // The occupant's equipped card moves to the new role, so the card's counts
                        // in QhsManager need no change. The occupant's own row is cleared by the
                        // next update.
                        if(replaced.Equipe_qhs != 0) {
                            selected.Equipe_qhs = replaced.Equipe_qhs;
                            replaced.Equipe_qhs = 0;
                            Waiter.FLAG_REFRESH_CARD_QHS = true;
                            Waiter.FLAG_REFRESH_ON_QHS = true;
                            Waiter.FLAG_REFRESH_MAIN_COMBINE = true;

                            DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("equipe_qhs=" + selected.Equipe_qhs, selected.Guid));

                        }
                        // Clears both the slot and the card columns of the displaced role, so it
                        // returns to the free list bare.
                        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("equipe=0,equipe_qhs=0", replaced.Guid));

                        replaced.Equipe = 0;
                        RoleManager.ArrayOn.Remove(replaced);
                        RoleManager.ArrayFree.Add(replaced);
                    }
                    RoleManager.ArrayOn.Add (selected);
                    // Both lists are re-sorted after the move, because the displaced role is
                    // appended and the selection is added at the end.
                    RoleManager.ArrayFree.Sort (SdsComparer.sortSds);
                    RoleManager.ArrayOn.Sort (SdsComparer.sortSdsOn);

                    // Written after any occupant update, and Disconnect runs once after all writes
                    // of this click.
                    DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("equipe="+ selected.Equipe, selected.Guid));
                    DBManager.Get().Disconnect();

                    Waiter.FLAG_REFRESH_CARD_ZR = true;
                    Waiter.FLAG_REFRESH_CARD_SDS = true;
                    Waiter.FLAG_REFRESH_UPDATE_SDS = true;
                    Waiter.FLAG_REFRESH_ON_SDS = true;
                    Waiter.FLAG_REFRESH_MAIN_TEAM = true;
                    Waiter.FLAG_REFRESH_PLAYER = true;
                    Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;

                    Finish ();
                    break;
                }
            case CardSDSItem.ITEM_UPDATE:
                {
                    Debug.Log ("cardSds update + " + args.arg1);
                    MaskController.Get ().Menu4 = true;
                    sdsUpdate.SetActive (true);
                    // Sets the refresh flag so the upgrade panel loads the role just passed in.
                    SdsUpdateController.Get ().SetData (cardList [args.arg1]);
                    Waiter.FLAG_REFRESH_UPDATE_SDS = true;
                    break;
                }
        }
    }

    private IEnumerator RefreshView()
    {
        Loading.Get ().Show ();
        yield return StartCoroutine (AsyncThread ());
        Loading.Get ().Hide ();
    }

    private IEnumerator AsyncThread()
    {
        yield return null;
        ShowCards ();
    }

    public void OnPreClick()
    {
        if (mPageIndex > 0) {
            mPageIndex--;
            ShowCards ();
        }
    }

    public void OnNextClick()
    {
        // The last valid page index is (Count-1)/per-page. This needs ShowCards to have run at
        // least once so that cardList is set.
        if (mPageIndex < (cardList.Count - 1) / Consts.COUNT_ITEM_PAGE_PER) {
            mPageIndex++;
            ShowCards ();
        }
    }
}
