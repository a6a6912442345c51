/*
 * Lists the cards in QhsManager.QhsAll that have a non-zero Count and lets the player equip one
 * onto the team member in the current slot. The list is rebuilt when Update sees
 * Waiter.FLAG_REFRESH_ON_QHS. The rebuild runs in a coroutine that shows Loading, waits one frame
 * and then calls ShowCards. Clicking an item's sale button moves one free copy of that card onto
 * the slot's role and returns the role's previous card to its free pool. It then saves the change,
 * raises refresh flags for the other views and closes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogQhsOn : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so getInstance returns null until this component has awakened, and the most
    /// recently awakened instance wins.
    /// </summary>
    private static DialogQhsOn _instance;

    private Dictionary<int, BeanQhs> cardList;

    public Transform parent;
    public GameObject _prefab;
    public GameObject combine;
    public GameObject empty;

    public static DialogQhsOn getInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        if (Waiter.FLAG_REFRESH_ON_QHS) {
            Waiter.FLAG_REFRESH_ON_QHS = false;

            StartCoroutine(RefreshView());
        }
    }

    public void ShowCards()
    {
        cardList = QhsManager.QhsAll;

        GameObject instance = null;
        int count = 0;
        // Walks keys from Count down to 1, so the dictionary must hold exactly the keys 1..Count,
        // or the lookup throws KeyNotFoundException. With Count 3 it reads keys 3, 2 and 1 in that
        // order, so the highest key is listed first.
        for (int i = cardList.Count; i > 0; i--) {
            if (cardList[i].Count == 0) {
                continue;
            }
            // Row objects already under parent are reused by position, and new ones are
            // instantiated only when the list outgrows them.
            if (parent.childCount <= count) {
                instance = Instantiate (_prefab, parent);
            } else {
                instance = parent.GetChild (count).gameObject;
            }
            var item = instance.GetComponent<CardQhsItem> ();
            // Reused rows already have the handler, and this check stops OnItemClick from being
            // subscribed again on every refresh.
            if (item.isEventEmpty ()) {
                item.onItemClick += OnItemClick;
            }
            item.SetData (CardQhsItem.ITEM_TYPE_ON, cardList [i], cardList [i].Id);
            count++;
        }
        // Destroys surplus rows from the last child down to index count. The pre-decrement means
        // that with 5 children and count 3, children 4 and 3 are removed.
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
            case CardQhsItem.ITEM_ROLE: {
                    break;
                }
            case CardQhsItem.ITEM_SALE: {
                    int path = args.arg3;
                    if(path != CardQhsItem.ITEM_TYPE_ON) { break; }
                    Debug.Log("put this card on");
                    int index = -1;
                    for (int i = 0; i < RoleManager.ArrayOn.Count; i++) {
                        // Team roles store their slot 1-based in Equipe, while ValueTemp.Position
                        // is 0-based, hence the +1.
                        if(RoleManager.ArrayOn[i].Equipe==(ValueTemp.Position+1)) {
                            index = i;
                            break;
                        }
                    }
                    if(index < 0) { 
                        return; 
                    }
                    // A card with no free copies left cannot be equipped, so the click does
                    // nothing.
                    if(QhsManager.QhsAll[args.arg1].Free <= 0) { 
                        return; 
                    }
                    // Zero means the role has no card, and any other value is the key of the card
                    // it holds. That card gets a copy back, so Free 0 with Equipe 1 becomes Free 1
                    // with Equipe 0.
                    if(RoleManager.ArrayOn[index].Equipe_qhs!=0) { 
                        QhsManager.QhsAll[RoleManager.ArrayOn[index].Equipe_qhs].Free++;
                        QhsManager.QhsAll[RoleManager.ArrayOn[index].Equipe_qhs].Equipe--;
                    }
                    RoleManager.ArrayOn[index].Equipe_qhs = args.arg1;
                    QhsManager.QhsAll[args.arg1].Equipe++;
                    QhsManager.QhsAll[args.arg1].Free--;

                    // Only the role's equipe_qhs column is written. The Free and Equipe counts are
                    // changed in memory only.
                    DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("equipe_qhs=" + args.arg1, RoleManager.ArrayOn[index].Guid));
                    DBManager.Get().Disconnect();

                    // These flags are polled in the Update methods of other views.
                    // FLAG_REFRESH_ON_QHS is picked up by this dialog the next time it is active,
                    // because Finish deactivates it first.
                    Waiter.FLAG_REFRESH_CARD_ZR = true;
                    Waiter.FLAG_REFRESH_CARD_SDS = true;
                    Waiter.FLAG_REFRESH_ON_SDS = true;
                    Waiter.FLAG_REFRESH_CARD_QHS = true;
                    Waiter.FLAG_REFRESH_ON_QHS = true;
                    Waiter.FLAG_REFRESH_MAIN_COMBINE = true;
                    Waiter.FLAG_REFRESH_PLAYER = true;
                    Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;

                    Finish ();
                    break;
                }
            case CardQhsItem.ITEM_UPDATE: {
                    combine.SetActive(true);
                    break;
                }
        }
    }

    private void Finish()
    {
        gameObject.SetActive (false);
        MaskController.Get ().Menu2 = false;
    }

    /// <summary>
    /// The frame yielded in AsyncThread gives the Loading indicator a chance to draw before
    /// ShowCards does the rebuild.
    /// </summary>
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
