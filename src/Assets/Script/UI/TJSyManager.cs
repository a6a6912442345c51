/*
 * Rebuilds the card catalog list from SyManager.OriginSy when Waiter.FLAG_REFRESH_TJ_SY is set,
 * reusing a pool of item objects. The refresh shows the loading indicator, waits one frame,
 * regenerates the list and sizes the scroll area. Clicking an item covers the menu with the Menu3
 * mask and opens the card detail panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;
using System;

public class TJSyManager : MonoBehaviour {

    public GameObject syPrefab;
    public Transform parentSY;
    public Transform tjSY;

    private List<GameObject> syPrefabs;

    private void Awake()
    {
        syPrefabs = new List<GameObject>();
    }

    void Update()
    {
        if (Waiter.FLAG_REFRESH_TJ_SY)
        {
            Waiter.FLAG_REFRESH_TJ_SY = false;
            StartCoroutine (RefreshView ());
        }
    }

    private void GenSYTJ()
    {
        int count = 0;
        // Destroys pooled items from the end while the pool holds more objects than OriginSy has
        // entries.
        while(syPrefabs.Count > SyManager.OriginSy.Count){
            Destroy (syPrefabs [syPrefabs.Count - 1]);
            syPrefabs.RemoveAt (syPrefabs.Count - 1);
        }
        foreach (BeanSy sy in SyManager.OriginSy.Values)
        {
            if (sy.Sy_base == 0)//itemBase have no data
            {
                continue;
            }
            // Only the cards that are shown advance count, so they fill the pool slots in order.
            count++;
            GameObject item = null;
            if (syPrefabs.Count < count)
            {
                item = GameObject.Instantiate (syPrefab, parentSY);
                item.name = count + string.Empty;
                syPrefabs.Add (item);
            }else{
                item = syPrefabs [count - 1];
            }
            BeanTjItem script = item.GetComponent<BeanTjItem>();
            script.SetData(null, sy);
            // A handler is added only when the item has no listeners, so reused items aren't
            // subscribed twice.
            if (script.Listeners() == null || script.Listeners().Length == 0)
            {
                script.OnItemClick += OnItemClick;
            }
        }
    }
    public void OnItemClick(object sender, MyArgs args)
    {
        Debug.Log("id = " + args.arg1 + "; type = " + args.arg2);
        // Here arg2 is the key into OriginSy, while the role catalog uses arg1.
        BeanSy sy = SyManager.OriginSy[args.arg2];
        if (sy == null)
        {
            return;
        }
        MaskController.Get().Menu3 = true;
        tjSY.gameObject.SetActive(true);
        SYDetailController.GetInstance().SetData(SYDetailController.ROUTE_DETAIL, sy);
    }

    private IEnumerator RefreshView()
    {
        Loading.Get().Show();
        yield return StartCoroutine(AsyncThread());
        Loading.Get().Hide();
    }

    private IEnumerator AsyncThread()
    {
        yield return null;
        GenSYTJ();
        // The height is set after the list is rebuilt, from the pool size.
        parentSY.GetComponent<ScrollRectHeightController>().SetHeight(syPrefabs.Count);
    }
}
