/*
 * Lists arenas as rows under parent, reusing, creating or destroying children to match, and starts
 * an arena fight on a row click. Update reruns Show when Waiter.FLAG_REFRESH_MISSION_ARENA is set,
 * and clears the flag first. A click needs a non-empty lineup, then sets the FightController
 * statics and swaps the canvases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/**
 * 一周目演武场
 */
public class ArenaController : MonoBehaviour {

    private static ArenaController instance = null;

    public GameObject arenaPre;
    public Transform parent;

    private List<BeanArena> arenaList;
    public GameObject mainCanvas;
    public GameObject fightCanvas;

    public Text skips;

    public static ArenaController GetInstance(){
        return instance;
    }

    void Awake(){
            instance = this;
    }

    void Start(){
        Show();
    }
	
	// Update is called once per frame
	void Update () {
		if(Waiter.FLAG_REFRESH_MISSION_ARENA){
            Waiter.FLAG_REFRESH_MISSION_ARENA = false;
            Show();
        }
	}
    
    public void Show(){
        arenaList = ArenaManager.ListArena;
        skips.text = string.Format("跳过:{0}",BeanPlayer.Skips);

        int childSize = 0; 
        for(int i=0;i<arenaList.Count;i++){

            // Within a run of consecutive Status 0 entries only the last one gets a row. For
            // example, statuses 1,1,0,0,0 show indices 0, 1 and 4.
            if(arenaList[i].Status == 0){
                if(i<arenaList.Count-1 && arenaList[i+1].Status == 0){
                    continue;
                }
            }

            GameObject go;
            if(parent.childCount <= childSize){
                go = GameObject.Instantiate(arenaPre,parent);
                go.name = childSize + "";
            }else{
                go = parent.GetChild(childSize).gameObject;
            }

            // Once entries are skipped, the row number childSize and the list index i differ, so
            // the item is given i.
            ArenaItem item = parent.GetChild(childSize).GetComponent<ArenaItem>();
            item.SetData(arenaList[i],i);

            // Subscribing only when no handler exists keeps a reused row from firing
            // OnMissionClick more than once per click.
            if(item.isEventEmpty()){
                item.onItemClick += this.OnMissionClick;
            }

            childSize ++;
        }
        // Removes leftover rows from the end, counting down so that the indices below i stay
        // valid.
        for(int i=parent.childCount;i>childSize;i--){
            GameObject.Destroy(parent.GetChild(i-1).gameObject);
        }
        parent.GetComponent<ScrollRectHeightController>().SetHeight(childSize);
    }

    private void OnMissionClick(object sender,MyArgs args){
        Debug.Log("start fight !!!! = " + args.arg1);
        
        if(RoleManager.ArrayOn.Count == 0){
            Tip.Get().Show(null,"请先上阵战斗卡牌",null,null);
            return;
        }

        // An arg2 of 1 marks a sweep. A sweep costs one skip, which is saved to the player row
        // before the fight starts. With no skips left, only the tip is shown.
        if(args.arg2 == 1){
            if(BeanPlayer.Skips <= 0){
                Tip.Get().Show(string.Empty,"扫荡次数不足",null,null);
                return;
            }
            BeanPlayer.Skips --;
            DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("skips=" + BeanPlayer.Skips, BeanPlayer.Name));
            DBManager.Get().Disconnect(false);
            skips.text = string.Format("跳过:{0}",BeanPlayer.Skips);
        }
        
        Debug.Log("start Arena !!!! = " + arenaList[args.arg1].Name);
        mainCanvas.SetActive(false);
        Waiter.FLAG_REFRESH_FIGHT = true;
        FightController.Type = FightController.FightType.Arena;
        FightController.Arena = arenaList[args.arg1];
        FightController.isSweep = args.arg2 == 1;
        fightCanvas.gameObject.SetActive(true);
        AudioController.Get().PlayFight(true);
    }
}
