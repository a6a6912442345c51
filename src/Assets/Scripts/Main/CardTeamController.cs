/*
 * Draws the team screen: one slot per unlocked position, each showing the role and sy card
 * equipped there or an empty placeholder, and routes slot clicks to detail or selection panels.
 * The number of slots grows with player level, one per five levels, up to 10. Slots are matched to
 * cards through their Equipe value, the one-based slot number. Refreshes are requested through
 * Waiter.FLAG_REFRESH_CARD_ZR, which Update turns into a coroutine that shows a loading indicator,
 * waits a frame and calls ShowTeam.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardTeamController : MonoBehaviour
{
    private static CardTeamController _instance;
    /// <summary>
    /// After ShowTeam these are the same list objects as RoleManager.ArrayOn and
    /// SyManager.ArrayTeam, so later changes to those lists are seen here.
    /// </summary>
    private List<BeanRole> roleOn;
    private List<BeanSy> syOn;
    private Dictionary<int, BeanQhs> qhsOn;
    public Transform parent;
    public GameObject _prefab;

    public GameObject sdsSelect;
    public GameObject sySelect;
    public GameObject qhsSelect;

    public GameObject sdsDetail;
    public GameObject syDetail;
    public GameObject qhsDetail;

    public static CardTeamController getInstance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        if (Waiter.FLAG_REFRESH_CARD_ZR)
        {
            Waiter.FLAG_REFRESH_CARD_ZR = false;
            StartCoroutine(RefreshView());
        }
    }
    public void ShowTeam()
    {
        roleOn = RoleManager.ArrayOn;
        syOn = SyManager.ArrayTeam;
        // Example: levels 0 to 4 give 1 slot, level 23 gives 23 / 5 + 1 = 5, and level 45 or
        // higher gives 10 after the cap.
        int count = BeanPlayer.Lv / 5 + 1;
        count = count > 10 ? 10 : count;
        int index = 0;
        for (int i = 0; i < count; i++)
        {
            GameObject instance = null;
            // Existing slot objects are reused by index; only new ones are instantiated and named.
            if (parent.childCount <= index)
            {
                instance = Instantiate(_prefab, parent);
                instance.name = string.Empty + i;
            }
            else
            {
                instance = parent.GetChild(index).gameObject;
            }
            BeanCardTeamItem mCardTeamItem = instance.GetComponent<BeanCardTeamItem>();
            // Reused slots keep their handler, so it is attached only once.
            if (mCardTeamItem.isEventEmpty())
            {
                mCardTeamItem.OnItemClick += OnItemClick;
            }
            bool isExist = false;
            int roleIndex = 0;
            // Slot i holds the first role whose Equipe equals i + 1; without one the slot is shown
            // as open for a role.
            for (int j = 0; j < roleOn.Count; j++)
            {
                if (roleOn[j].Equipe == i + 1)
                {
                    isExist = true;
                    roleIndex = j;
                    break;
                }
            }
            if (isExist)
            {
                mCardTeamItem.SetRole(roleOn[roleIndex], i, BeanCardTeamItem.TEAM_ON);
            }
            else
            {
                mCardTeamItem.SetRole(null, i, BeanCardTeamItem.TEAM_ON_CAN);
            }
            // Cleared first so a reused slot does not keep the sy of an earlier draw when none is
            // equipped here.
            mCardTeamItem.SetSY(null);
            for (int k = 0; k < syOn.Count; k++)
            {
                if (syOn[k].Equipe - 1 == i)
                {
                    mCardTeamItem.SetSY(syOn[k]);
                    break;
                }
            }
            // Called after SetRole and SetSY so the slot draws with both set.
            mCardTeamItem.SetData();
            index++;
        }
        parent.GetComponent<ScrollRectHeightController>().SetHeight(count);
    }
    /// <summary>
    /// args.arg1 is the zero-based slot index, args.arg2 the slot's state and args.arg3 which part
    /// of the slot was clicked.
    /// </summary>
    void OnItemClick(object sender, MyArgs args)
    {
        switch (args.arg2)
        {
            case BeanCardTeamItem.TEAM_ON:
                {
                    int index = -1;
                    // Finds the role in the clicked slot; without one nothing opens, for the sy
                    // and qhs parts as well.
                    for (int i = 0; i < roleOn.Count; i++)
                    {
                        if (roleOn[i].Equipe == args.arg1 + 1)
                        {
                            index = i;
                            break;
                        }
                    }
                    if (index < 0)
                    {
                        return;
                    }

                    switch (args.arg3)
                    {
                        case BeanCardTeamItem.CLICK_TYPE_ROLE:
                            {
                                Debug.Log("this item has a role, name is : " + roleOn[index].Name);

                                if (sdsDetail != null)
                                {
                                    MaskController.Get().Menu3 = true;
                                    sdsDetail.SetActive(true);
                                    // The slot index is stored in ValueTemp.Position before the
                                    // detail panel is filled under the ROUTE_CARD_ZR route.
                                    ValueTemp.Position = args.arg1;
                                    SDSDetailController.GetInstance().SetData(SDSDetailController.ROUTE_CARD_ZR, roleOn[index]);
                                }
                                break;
                            }
                        case BeanCardTeamItem.CLICK_TYPE_SY:
                            {
                                int syIndex = -1;
                                for (int i = 0; i < syOn.Count; i++)
                                {
                                    if (syOn[i].Equipe == args.arg1 + 1)
                                    {
                                        syIndex = i;
                                        break;
                                    }
                                }
                                if (syIndex < 0)
                                {
                                    return;
                                }
                                Debug.Log("this item has a sy, name is : " + syOn[syIndex].Name);
                                if (syDetail != null)
                                {
                                    MaskController.Get().Menu3 = true;
                                    syDetail.SetActive(true);
                                    ValueTemp.Position = args.arg1;
                                    SYDetailController.GetInstance().SetData(SYDetailController.ROUTE_CARD_ZR, syOn[syIndex]);
                                }
                                break;
                            }
                        case BeanCardTeamItem.CLICK_TYPE_QHS:
                            {
                                Debug.Log("this item has a qhs, name is : " + roleOn[index].Name);
                                qhsDetail.SetActive(true);
                                ValueTemp.Position = args.arg1;
                                // The qhs shown is looked up in QhsManager.QhsAll by the role's
                                // Equipe_qhs key.
                                QhsDetailController.GetInstance().SetData(QhsDetailController.ROUTE_CARD_ZR, QhsManager.QhsAll[roleOn[index].Equipe_qhs]);
                                break;
                            }
                    }

                    break;
                }
            // Empty slot: remembers the slot in ValueTemp.Position, opens the matching selection
            // panel and raises a refresh flag for its list.
            case BeanCardTeamItem.TEAM_ON_CAN:
                {
                    switch (args.arg3)
                    {
                        case BeanCardTeamItem.CLICK_TYPE_ROLE:
                            {
                                Debug.Log("this place is empty, can put a role card here");
                                ValueTemp.Position = args.arg1;
                                MaskController.Get().Menu2 = true;
                                sdsSelect.SetActive(true);
                                Waiter.FLAG_REFRESH_ON_SDS = true;
                                break;
                            }
                        case BeanCardTeamItem.CLICK_TYPE_SY:
                            {
                                Debug.Log("this place is empty, can put a sy card here");
                                ValueTemp.Position = args.arg1;
                                MaskController.Get().Menu2 = true;
                                sySelect.SetActive(true);
                                Waiter.FLAG_REFRESH_ON_SY = true;
                                break;
                            }
                        case BeanCardTeamItem.CLICK_TYPE_QHS:
                            {
                                Debug.Log("this place is empty, can put a qhs card here");
                                ValueTemp.Position = args.arg1;
                                MaskController.Get().Menu2 = true;
                                qhsSelect.SetActive(true);
                                Waiter.FLAG_REFRESH_ON_SY = true;
                                break;
                            }
                    }

                    break;

                }
            // Locked slots ignore clicks.
            case BeanCardTeamItem.TEAM_LOCK:

                {
                    break;

                }
        }
    }
    private IEnumerator RefreshView()
    {
        Loading.Get().Show();
        yield return StartCoroutine(AsyncThread());
        Loading.Get().Hide();
    }

    private IEnumerator AsyncThread()
    {
        // Waits one frame so the loading indicator shown by RefreshView can be drawn before
        // ShowTeam runs.
        yield return null;
        ShowTeam();
    }
}
