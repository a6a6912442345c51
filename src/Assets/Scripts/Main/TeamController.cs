/*
 * Fills the ten team slots under parent from RoleManager's role lists whenever
 * Waiter.FLAG_REFRESH_MAIN_TEAM is raised. Update polls that flag. RefreshView wraps the rebuild
 * in the loading overlay. initCards seeds a first role when both lists are empty, and then
 * ShowTeam gives each slot a role, an open state or a locked state. Clicking an open or filled
 * slot switches togCard on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// 队伍设置页面
/// </summary>
public class TeamController : MonoBehaviour
{
    /// <summary>
    /// 实例
    /// </summary>
    private TeamController _instance;

    /// <summary>
    /// 暂时工作队伍
    /// </summary>
    private List<BeanRole> cardListFree;
    private List<BeanRole> cardListOn;

    public Transform parent;
    public GameObject _prefab;

    public Toggle togCard;

    public TeamController getInstance()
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
        // The flag is cleared before the coroutine starts, so each raise triggers a single rebuild
        // rather than one per frame.
        if (Waiter.FLAG_REFRESH_MAIN_TEAM)
        {
            Waiter.FLAG_REFRESH_MAIN_TEAM = false;
            StartCoroutine(RefreshView());
        }
    }

    void initCards()
    {
        cardListFree = RoleManager.ArrayFree;

        cardListOn = RoleManager.ArrayOn;

        // Integer Random.Range excludes its upper bound, so the id passed is between 143 and 154.
        if (cardListFree.Count + cardListOn.Count == 0)
        {
            //随机生成刚开始的云鹤 or 玄雷
            Utils.GetOneSds(UnityEngine.Random.Range(143, 155), 0);
        }

        ShowTeam();
    }

    void ShowTeam()
    {
        // Slots unlocked by level, one extra slot per five levels: Lv 12 gives 12 / 5 + 1 = 3 open
        // slots, indices 0 to 2.
        var count = BeanPlayer.Lv / 5 + 1;
        for (int i = 0; i < 10; i++)
        {
            GameObject item;
            if (parent.childCount < 10)
            {
                item = GameObject.Instantiate(_prefab, parent);
                item.name = i + "";
            }
            else
            {
                item = parent.GetChild(i).gameObject;
            }
            BeanTeamItem button = item.GetComponent<BeanTeamItem>();
            if (button.isEventEmpty())
            {
                button.OnItemClick += OnItemClick;
            }

            bool hasOnCard = false;
            int idx = 0;
            for (int j = 0; j < cardListOn.Count; j++)
            {
                // Equipe is a 1-based slot number, so slot index i shows the first role whose
                // Equipe equals i + 1.
                if (cardListOn[j].Equipe == i + 1)
                {
                    hasOnCard = true;
                    idx = j;
                    break;
                }
            }
            if (hasOnCard)
            {
                button.SetRole(cardListOn[idx], BeanTeamItem.STATE_ON);
            }
            else
            {
                if (i < count)
                    button.SetRole(null, BeanTeamItem.STATE_CAN_ON);
                else
                    button.SetRole(null, BeanTeamItem.STATE_LOCK);
            }
        }
    }

    void OnItemClick(object sender, MyArgs args)
    {
        if (args.arg2 == BeanTeamItem.STATE_ON || args.arg2 == BeanTeamItem.STATE_CAN_ON)
            togCard.isOn = true;
        else
            Debug.Log("this item is locked yet!!");
    }

    IEnumerator RefreshView()
    {
        Loading.Get().Show();
        yield return StartCoroutine(AsyncThread());
        Loading.Get().Hide();
    }

    IEnumerator AsyncThread()
    {
        // Waiting one frame lets the loading overlay render before the rebuild runs.
        yield return null;
        initCards();
    }
}
