/*
 * Lists free cards that match a target id or type plus a star, and hands the clicked one to
 * SyImproveController. A refresh is requested by setting a Waiter flag. Update polls and clears
 * that flag, then runs a coroutine that shows Loading, waits one frame, rebuilds the list and
 * hides Loading. Picking a card or pressing delete closes the dialog, clears Menu5 and sets
 * FLAG_REFRESH_IMPROVE_SY.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogWithStarSy : MonoBehaviour
{
    private static DialogWithStarSy _instance;

    private List<BeanSy> cardList;

    public Transform parent;
    public GameObject _prefab;

    public GameObject empty;

    public BeanSy selectedSy;
    public int targetId = 0; //召唤所需id， 未传递 或 0 则就不应使用id条件筛选
    public int targetStar = 0;
    public int selfGuid;
    //召唤 升星 ： 卡片的type需要 一致， 所以这里用默认值0 代表 ！！！

    public int targetType = 0;

    public static DialogWithStarSy getInstance()
    {
        return _instance;
    }

    // Use this for initialization
    void Awake()
    {
        _instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // The flag is cleared before the coroutine starts, so several requests made before this
        // frame start only one refresh.
        if (Waiter.FLAG_REFRESH_IMPROVE_LIST_SY)
        {
            Waiter.FLAG_REFRESH_IMPROVE_LIST_SY = false;
            StartCoroutine(RefreshView());
        }
    }


    private void ShowCards()
    {
        cardList = SyManager.ArrayFree;
        int index = 0;
        for (int i = 0; i < cardList.Count; i++)
        {
            // Skips cards with Sy_base 0, the card whose Guid is selfGuid, and the card already
            // selected.
            if (cardList[i].Sy_base == 0) continue;
            if (cardList[i].Guid == selfGuid) continue;
            if (selectedSy != null)
            {
                if (cardList[i].Guid == selectedSy.Guid) continue;
            }
            // With targetId 0 the type must match; otherwise the id must. The star must match in
            // both cases. For example, targetId 0, targetType 2 and targetStar 3 keep only type 2,
            // star 3 cards.
            if (targetId == 0)
            {
                if (cardList[i].Type != targetType) continue;
            }
            else
            {
                if (cardList[i].Id != targetId) continue;
            }
            if (cardList[i].Star != targetStar) continue;

            GameObject instance;
            // Reuses existing children by position. Here index counts the kept cards, while i, the
            // position in cardList, goes to the item and comes back as arg1.
            if (parent.childCount <= index)
            {
                instance = Instantiate(_prefab, parent);
                instance.name = index + string.Empty;
            }
            else
            {
                instance = parent.GetChild(index).gameObject;
            }

            CardSYItem item = instance.GetComponent<CardSYItem>();
            item.SetData(CardSYItem.ITEM_TYPE_IMPROVE, cardList[i], i);

            // Subscribes only when the item has no handler yet, so a reused child doesn't get
            // OnItemClick twice.
            if (item.isEventEmpty())
            {
                item.onItemClick += OnItemClick;
            }
            index++;
        }

        int childCount = parent.childCount;

        // Destroys surplus children from the end. For example, with 5 children and 3 kept cards,
        // children 4 and 3 are destroyed.
        while (childCount > index)
        {
            Destroy(parent.GetChild(--childCount).gameObject);
        }

        empty.SetActive(index == 0);

        parent.GetComponent<ScrollRectHeightController>().SetHeight(index);
    }


    private void OnItemClick(object sender, MyArgs args)
    {
        if (args.arg2 == CardSYItem.ITEM_UPDATE)
        {
            Debug.Log("cardSy update + " + args.arg1);
            gameObject.SetActive(false);
            MaskController.Get().Menu5 = false;

            // arg1 indexes cardList, so this reads the list as it was at the last ShowCards.
            SyImproveController.Get().SelectedSy = cardList[args.arg1];
            Waiter.FLAG_REFRESH_IMPROVE_SY = true;
        }
    }


    public void onDelClick()
    {
        gameObject.SetActive(false);
        MaskController.Get().Menu5 = false;
        // Closes without a pick and clears any earlier selection.
        SyImproveController.Get().SelectedSy = null;

        Waiter.FLAG_REFRESH_IMPROVE_SY = true;
    }



    IEnumerator RefreshView()
    {
        Loading.Get().Show();
        yield return StartCoroutine(AsyncThread());
        Loading.Get().Hide();
    }

    IEnumerator AsyncThread()
    {
        // Defers the rebuild one frame past Loading.Show.
        yield return null;
        ShowCards();
    }

}
