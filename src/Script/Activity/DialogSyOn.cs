/*
 * Shows the free items of SyManager.ArrayFree in pages, with the same paging and row reuse as the
 * other list dialogs. Clicking an item either opens its detail view or puts it into team slot
 * ValueTemp.Position+1. Placing an item first tries a database write and gives up with a tip if
 * that throws. After that it moves any current occupant back to the free list, saves both items,
 * re-sorts the lists, raises refresh flags and closes. The ITEM_SALE button only logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DialogSyOn : MonoBehaviour
{


    private static DialogSyOn _instance;

    /// <summary>
    /// Points at SyManager.ArrayFree itself, not a copy, so removals made in OnItemClick change
    /// this list too.
    /// </summary>
    private  List<BeanSy> syList;

    public  Transform parent;
    public  GameObject _prefab;
    public  GameObject syDetail;
    public  GameObject empty;

    public Button mPre;
    public Button mNext;
    public Text mCurrPage;
    public int mPageIndex;

    public static DialogSyOn getInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        if(Waiter.FLAG_REFRESH_ON_SY) {
            Waiter.FLAG_REFRESH_ON_SY = false;
            StartCoroutine(RefreshView());
        }
    }

    public void ShowCards()
    {
        syList = SyManager.ArrayFree;

        // Pulls the page back until it holds an item, and the next line clamps an empty list from
        // -1 to page 0.
        while (syList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER <= 0)
        {
            mPageIndex--;
        }
        mPageIndex = mPageIndex < 0 ? 0 : mPageIndex;
        // Page label as page/total (count), where an empty list shows "1/1 (0)".
        mCurrPage.text = string.Format ("{0}/{1} ({2})", mPageIndex + 1, (syList.Count - 1) / Consts.COUNT_ITEM_PAGE_PER + 1, syList.Count);

        CardSYItem item = null;
        int count = syList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER > Consts.COUNT_ITEM_PAGE_PER ? Consts.COUNT_ITEM_PAGE_PER : syList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER;
        GameObject instance = null;
        int childIndex = 0;
        for (int i = 0; i < count; i++)
        {
            if (parent.childCount <= childIndex)
            {
                instance = Instantiate (_prefab, parent);
            }
            else
            {
                instance = parent.GetChild (childIndex).gameObject;
            }
            int index = Consts.COUNT_ITEM_PAGE_PER * mPageIndex + i;
            item = instance.GetComponent<CardSYItem> ();
            item.SetData(CardSYItem.ITEM_TYPE_ON, syList[index], index);
            item.name = i + string.Empty;
            if (item.isEventEmpty ()) {
                item.onItemClick += OnItemClick;
            }
            childIndex++;
        }
        // delete
        for (int i = parent.childCount; i > count; )
        {
            Destroy (parent.GetChild (--i).gameObject);
        }
        empty.SetActive (count == 0 ? true : false);
        parent.GetComponent<ScrollRectHeightController> ().SetHeight (count);
    }

    private void OnItemClick(object sender, MyArgs args)
    {
        int type = args.arg2;
        switch (type)
        {
            case CardSYItem.ITEM_ROLE:
                {
                    Debug.Log ("cardSy show detail of + " + args.arg1);
                    // The detail view gets the item by page index from syList, which is still the
                    // list on screen.
                    if (syDetail != null) { syDetail.SetActive (true); SYDetailController.GetInstance ().SetData(SYDetailController.ROUTE_CARD_ON, syList[args.arg1]); }
                    break;
                }
            case CardSYItem.ITEM_UPDATE:
                {
                    int path = args.arg3;
                    if (path != CardSYItem.ITEM_TYPE_ON) {
                        break;
                    }
                    // args.arg1 is an absolute index into the same list object the page was built
                    // from, so it addresses the clicked item.
                    BeanSy selected = SyManager.ArrayFree [args.arg1];
                    int index = ValueTemp.Position + 1;
                    // This first write acts as a check. If it throws, the catch shows a tip and
                    // breaks before any list is changed.
                    try {
                        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SY_INFO("equipe=" + index, selected.Guid));
                    }
                    catch
                    {
                        Tip.Get().Show("提示", "操作失败", null, null);
                        break;
                    }
                    // RemoveAt uses the clicked index, which still matches because nothing has
                    // rebuilt or changed the list since the click.
                    SyManager.ArrayFree.RemoveAt (args.arg1);
                    selected.Equipe = index;

                    int onIndex = -1;
                    // No break here, so the last team item in the slot counts as the occupant.
                    for(int i=0; i<SyManager.ArrayTeam.Count; i++) {
                        if(SyManager.ArrayTeam[i].Equipe == index) {
                            onIndex = i;
                        }
                    }
                    if(onIndex >= 0)
                    {
                        BeanSy replaced = SyManager.ArrayTeam[onIndex];
                        // The occupant's slot is cleared in the database before it is moved back
                        // to the free list.
                        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SY_INFO("equipe=0", replaced.Guid));
                        SyManager.ArrayTeam.Remove(replaced);

                        replaced.Equipe = 0;
                        SyManager.ArrayFree.Add(replaced);
                    }
                    // The selected item's slot is written a second time, and this write is not
                    // inside the try.
                    DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SY_INFO("equipe=" + index, selected.Guid));
                    DBManager.Get().Disconnect();
                    // The selection is appended and then both lists are re-sorted, so their order
                    // comes only from the comparers.
                    SyManager.ArrayTeam.Add (selected);
                    SyManager.ArrayFree.Sort (SdsComparer.sortSy);
                    SyManager.ArrayTeam.Sort (SdsComparer.sortSyOn);
                    Waiter.FLAG_REFRESH_CARD_ZR = true;
                    Waiter.FLAG_REFRESH_CARD_SY = true;
                    Waiter.FLAG_REFRESH_ON_SY = true;
                    Waiter.FLAG_REFRESH_PLAYER = true;
                    Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;

                    Finish ();
                    break;
                }
            // The sale button is handled here only with a log line and changes nothing.
            case CardSYItem.ITEM_SALE:
                {
                    Debug.Log ("cardSy update + " + args.arg1);
                    break;
                }
        }
    }

    public void Finish()
    {
        gameObject.SetActive (false);
        MaskController.Get ().Menu2 = false;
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
        // Requires syList to have been set by an earlier ShowCards.
        if (mPageIndex < (syList.Count - 1) / Consts.COUNT_ITEM_PAGE_PER) {
            mPageIndex++;
            ShowCards ();
        }
    }
}
