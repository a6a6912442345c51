/*
 * Lists the chapters from FightManager.ListMain as reusable items and opens the mission panel for
 * a clicked chapter. Awake stores the instance for GetInstance, and Show runs on Start and
 * whenever Waiter.FLAG_REFRESH_MISSION_MENU is raised. A click writes the chapter id to
 * MissionController.Id and raises FLAG_REFRESH_MISSION so that controller reloads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionMenuController : MonoBehaviour
{
    private static MissionMenuController instance;

    public GameObject mainPre;
    public Transform parent;
    public GameObject missionPanel;

    private List<BeanFightMain> fightList;
    private List<GameObject> mainPrefabs;

    public static MissionMenuController GetInstance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
        mainPrefabs = new List<GameObject>();
    }

    void Start()
    {
        Show();
    }

    void Update()
    {
        if (Waiter.FLAG_REFRESH_MISSION_MENU)
        {
            Waiter.FLAG_REFRESH_MISSION_MENU = false;

            Show();
        }
    }

    public void Show()
    {
        fightList = FightManager.ListMain;

        int count = 0;
        for (int i = 0; i < fightList.Count; i++)
        {
            // Same rule as the mission list: of consecutive state-0 chapters, only the last is
            // shown.
            if(fightList[i].State == 0 && i < fightList.Count - 1 && fightList[i+1].State == 0)
            {
                continue;
            }

            // count is raised first, so names start at "1" and mainPrefabs[count - 1] is this
            // entry's slot.
            count++;
            GameObject instance;
            if (mainPrefabs.Count < count)
            {
                instance = Instantiate(mainPre, parent);
                instance.name = count + string.Empty;
                mainPrefabs.Add(instance);
            }
            else
            {
                instance = mainPrefabs[count - 1];
            }

            FightMainItem item = instance.GetComponent<FightMainItem>();
            item.SetData(fightList[i]);
            if (item.isEventEmpty())
            {
                item.onItemClick += OnMenuClick;
            }
        }

        // Trims the tracked list to the shown count, and the height below is based on this list.
        while (mainPrefabs.Count > count)
        {
            mainPrefabs.RemoveAt(mainPrefabs.Count - 1);
        }

        parent.GetComponent<ScrollRectHeightController>().SetHeight(mainPrefabs.Count);
    }

    private void OnMenuClick(object sender, MyArgs args)
    {
        Debug.Log("mission menu is = " + args.arg1);
        MissionController.Id = args.arg1;
        missionPanel.SetActive(true);
        Waiter.FLAG_REFRESH_MISSION = true;
    }
}
