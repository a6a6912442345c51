/*
 * Lets the player pick a material role from RoleManager.ArrayFree for the improve or skill-up
 * screen. The candidates must have a non-zero Role_base and must be neither selfGuid nor a role
 * already chosen. Each must have Star equal to targetStar and match targetId, or match targetType
 * when targetId is 0. Picking a row stores the role as ImproveChoose or SkillChoose according to
 * choose, hides the dialog and raises FLAG_REFRESH_IMPROVE_SDS. onDelClick clears that choice the
 * same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class DialogWithStar : MonoBehaviour
{
    public const int CHOOSE_IMPROVE = 1;
    public const int CHOOSE_SKILL = 2;
    private static DialogWithStar _instance;

    private List<BeanRole> cardList; 

    public Transform parent;
    public GameObject _prefab;
    public GameObject empty;
        
    /// <summary>
    /// Must be CHOOSE_IMPROVE or CHOOSE_SKILL. Any other value makes ShowCards return at the first
    /// role that passes the earlier filters, leaving old rows, the empty marker and the height as
    /// they were.
    /// </summary>
    public int choose;
    public BeanRole improveRole;
    public BeanRole skillUpRole;
    // limit
    public int targetStar;
    /// <summary>
    /// Zero means match by Type through targetType, and any other value means match this exact Id.
    /// </summary>
    public int targetId;
    public int targetType;
    public int selfGuid;

    public static DialogWithStar getInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        if(Waiter.FLAG_REFRESH_IMPROVE_LIST_SDS) {
            Waiter.FLAG_REFRESH_IMPROVE_LIST_SDS = false;

            StartCoroutine(RefreshView());
        }
    }

    private void ShowCards()
    {
        cardList = RoleManager.ArrayFree;

        GameObject instance = null;
        int count = 0;
        for (int i = 0; i < cardList.Count; i++)
        {
            BeanRole one = cardList [i];
            if(one.Role_base == 0) { continue; }
            if(one.Guid == selfGuid) { continue; }
            if(improveRole != null && one.Guid == improveRole.Guid) { continue; }
            if(skillUpRole != null && one.Guid == skillUpRole.Guid) { continue; }
            // For example, with targetStar 3, targetId 0 and targetType 2, only 3-star roles of
            // Type 2 remain.
            if(one.Star != targetStar) { continue; }
            if(choose == CHOOSE_IMPROVE) {
                if(targetId == 0) { if(one.Type != targetType) { continue; } }
                else { if(one.Id != targetId) { continue; } }
            } else if(choose == CHOOSE_SKILL) {
                if(targetId == 0) { if(one.Type != targetType) { continue; } }
                else { if(one.Id != targetId) { continue; } }
            } else { 
                return;
            }
            if (parent.childCount <= count)
            {
                instance = Instantiate (_prefab, parent);
                // Only newly created rows are named, so a reused row keeps the index it was given
                // when it was first created.
                instance.name = string.Empty + i;
            }
            else
            {
                instance = parent.GetChild (count).gameObject;
            }
            var item = instance.GetComponent<CardSDSItem> ();
            // Passes i, the index in the full ArrayFree, not the row number, so a click can look
            // the role up in cardList directly.
            item.SetData (CardSDSItem.ITEM_TYPE_IMPROVE, one, i);
            if (item.isEventEmpty ()) {
                item.onItemClick += OnItemClick;
            }
            count++;
        }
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
            case CardSDSItem.ITEM_UPDATE:
                {
                    Debug.Log ("cardSds update + " + args.arg1);
                    gameObject.SetActive (false);
                    MaskController.Get().Menu5 = false;
                    switch(choose) {
                        case CHOOSE_IMPROVE: {
                            // cardList is the live ArrayFree, so this lookup relies on the list
                            // not having changed since the rows were built.
                            SdsImproveController.Get().ImproveChoose = cardList[args.arg1];
                            break;
                        }
                        case CHOOSE_SKILL: {
                            SdsImproveController.Get().SkillChoose = cardList[args.arg1];
                            break;
                        }
                    }
                    // Sets the flag SdsImproveController's screen polls, so the new choice is
                    // picked up there.
                    Waiter.FLAG_REFRESH_IMPROVE_SDS = true;
                    break;
                }
        }
    }

    /// <summary>
    /// Clears the selection for the current mode and raises the same refresh flag as a pick.
    /// </summary>
    public void onDelClick()
    {
        gameObject.SetActive (false);
        MaskController.Get().Menu5 = false;
        switch(choose) {
            case CHOOSE_IMPROVE: {
                SdsImproveController.Get().ImproveChoose = null;
                break;
            }
            case CHOOSE_SKILL: {
                SdsImproveController.Get().SkillChoose = null;
                break;
            }
        }
        Waiter.FLAG_REFRESH_IMPROVE_SDS = true;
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
}
