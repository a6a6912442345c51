/*
 * Builds the mission list for the chapter whose id is in the static Id, reading missions from the
 * player's SQLite database and placing them as reusable items under parent. MissionMenuController
 * sets Id and raises Waiter.FLAG_REFRESH_MISSION, and Update polls that flag to call Show.
 * Clicking an item checks the deployed cards and the skip count, then hands the mission to
 * FightController and swaps canvases.
 */
using System.Collections.Generic;
using DG.Tweening;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;


public class MissionController : MonoBehaviour
{
    public GameObject mainPre;
    public Transform parent;

    private List<BeanFightMission> missionList;

    public Canvas main;
    public Canvas fight;
    public Text title;
    public Text skips;

    private static int id;
    public static int Id { get => id; set => id = value; }

    
    void Update()
    {
        if (Waiter.FLAG_REFRESH_MISSION)
        {
            // Clearing the flag before Show means one request gives one rebuild.
            Waiter.FLAG_REFRESH_MISSION = false;
            Debug.Log("mission id1 = " + Id);
            Show();
        }
    }

    public void Show()
    {
        skips.text = string.Format("跳过:{0}", BeanPlayer.Skips);
        if (missionList == null)
        {
            missionList = new List<BeanFightMission>();
        }
        else
        {
            missionList.Clear();
        }


        BeanFightMain mainFight = null;
        // If no entry in ListMain matches Id, mainFight stays null and the title keeps its old
        // text.
        for (int i = FightManager.ListMain.Count - 1; i >= 0; i--)
        {
            if (FightManager.ListMain[i].Id == Id)
            {
                mainFight = FightManager.ListMain[i];
                title.text = mainFight.Name;
                break;
            }
        }

        SqliteDataReader reader = DBManager.Get().GetDB(BeanPlayer.NameDB)
            .ExecuteQuery(SqliteCmd.SQL_CHECK_FIGHT_MISSION(Id));

        while (reader.Read())
        {
            missionList.Add(Utils.ParseSQLToFightMission(reader));
        }
        reader.Close();
        Debug.Log("missionList.count = " + missionList.Count);

        // When the first mission has state 1, the chapter's state is set to 1 in both the database
        // and memory, so later calls skip this branch. FLAG_REFRESH_MISSION_MENU then makes the
        // menu redraw.
        if (missionList[0].State == 1 && mainFight != null && mainFight.State != 1)
        {
            DBManager.Get().GetDB(BeanPlayer.NameDB)
                .ExecuteUpdate(SqliteCmd.SQL_UPDATE_MISSION_MENU("state='1'", mainFight.Guid));
            mainFight.State = 1;

            Waiter.FLAG_REFRESH_MISSION_MENU = true;
        }
        DBManager.Get().Disconnect();

        int count = 0;
        for (int i = 0; i < missionList.Count; i++)
        {
            // Of each run of consecutive state-0 missions, only the last is shown; for states
            // [1,1,0,0,0], items appear for indices 0, 1 and 4.
            if(missionList[i].State == 0 && i < missionList.Count - 1 && missionList[i+1].State == 0)
            {
                continue;
            }

            GameObject instance;
            // Existing children are reused by position and only missing ones are created; a new
            // child is named after its mission index.
            if (parent.childCount <= count)
            {
                instance = Instantiate(mainPre, parent);
                instance.name = i + string.Empty;
            }
            else
            {
                instance = parent.GetChild(count).gameObject;
            }

            FightMissionItem item = instance.GetComponent<FightMissionItem>();
            item.SetData(missionList[i], i);
            // Subscribing only when no handler is attached keeps a reused item from calling
            // OnMissionClick twice.
            if (item.isEventEmpty())
            {
                item.onItemClick += OnMissionClick;
            }

            count++;
        }

        int childCount = parent.childCount;
        while (childCount > count)
        {
            Destroy(parent.GetChild(--childCount).gameObject);
        }

        parent.GetComponent<ScrollRectHeightController>().SetHeight(parent.childCount);
    }


    /// <summary>
    /// arg1 is used as an index into missionList, and arg2 == 1 requests a sweep, which spends one
    /// skip and saves the new count to the origin database before the fight starts.
    /// </summary>
    private void OnMissionClick(object sender, MyArgs args)
    {
        if (RoleManager.ArrayOn.Count == 0)
        {
            Tip.Get().Show(null, "请先上阵战斗卡牌");
            return;
        }

        //跳过
        if (args.arg2 == 1)
        {
            if (BeanPlayer.Skips <= 0)
            {
                Tip.Get().Show(string.Empty, "扫荡次数不足");
                return;
            }

            BeanPlayer.Skips--;
            DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME)
                .ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("skips=" + BeanPlayer.Skips, BeanPlayer.Name));
            DBManager.Get().Disconnect();
            skips.text = string.Format("跳过:{0}", BeanPlayer.Skips);
        }

        Debug.Log("start fight !!!! = " + missionList[args.arg1].Name);
        main.gameObject.SetActive(false);
        Waiter.FLAG_REFRESH_FIGHT = true;

        FightController.Type = FightController.FightType.Mission;
        FightController.Mission = missionList[args.arg1];
        FightController.isSweep = args.arg2 == 1;
        fight.gameObject.SetActive(true);
        AudioController.Get().PlayFight();
    }

    private void OnTweenComplete()
    {
    }
}
