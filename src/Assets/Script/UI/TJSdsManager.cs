/*
 * Rebuilds the role catalog list from RoleManager.OriginRole when Waiter.FLAG_REFRESH_TJ_SDS is
 * set, reusing a pool of item objects. The refresh shows the loading indicator, waits one frame,
 * then regenerates the list. Clicking an item covers the menu with the Menu3 mask and opens the
 * role detail panel for that role.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;
using System;

public class TJSdsManager : MonoBehaviour {

    public GameObject sdsPrefab;
    public Transform parentSDS;
    public Transform tjSDS;

    private List<GameObject> sdsPrefabs;

    private void Awake()
    {
        sdsPrefabs = new List<GameObject>();
    }

    void Update()
    {
        if (Waiter.FLAG_REFRESH_TJ_SDS)
        {
            Waiter.FLAG_REFRESH_TJ_SDS = false;
            Debug.Log("--------------1");
            StartCoroutine (RefreshView ());
            Debug.Log("--------------9");
        }
    }

    private void GenSDSTJ()
    {
        int count = 0;
        // Destroys pooled items from the end while the pool holds more objects than OriginRole has
        // entries.
        while(sdsPrefabs.Count > RoleManager.OriginRole.Count){
            Destroy (sdsPrefabs [sdsPrefabs.Count - 1]);
            sdsPrefabs.RemoveAt (sdsPrefabs.Count - 1);
        }
        foreach (BeanRole role in RoleManager.OriginRole.Values)
        {
            // Skipped roles don't advance count, so the shown roles fill the pool slots in order.
            if (role.Role_base == 0)//itemBase无数据
            {
                continue;
            }
            count++;
            GameObject item = null;
            if (sdsPrefabs.Count < count)
            {
                item = GameObject.Instantiate (sdsPrefab, parentSDS);
                item.name = count + string.Empty;
                sdsPrefabs.Add (item);
            } else{
                item = sdsPrefabs [count - 1];
            }
            BeanTjItem script = item.GetComponent<BeanTjItem> ();
            script.SetData (role, null);
            // A handler is added only when the item has no listeners, so reused items aren't
            // subscribed twice.
            if (script.Listeners() == null || script.Listeners().Length == 0)
            {
                script.OnItemClick += OnItemClick;
            }
        }
        // The scroll area's height follows the pool size.
        parentSDS.GetComponent<ScrollRectHeightController>().SetHeight(sdsPrefabs.Count);
    }
    public void OnItemClick(object sender, MyArgs args)
    {
        Debug.Log("id = " + args.arg1 + "; type = " + args.arg2);
        // arg1 is used as the key into OriginRole.
        BeanRole role = RoleManager.OriginRole[args.arg1];
        if (role == null)
        {
            return;
        }
        MaskController.Get().Menu3 = true;
        tjSDS.gameObject.SetActive(true);
        SDSDetailController.GetInstance().SetData(SDSDetailController.ROUTE_DETAIL, role);
    }

    private IEnumerator RefreshView()
    {
        Debug.Log("--------------2");
        Loading.Get().Show();
        Debug.Log("--------------3");
        yield return StartCoroutine(AsyncThread());
        Debug.Log("--------------7");
        Loading.Get().Hide();
        Debug.Log("--------------8");
    }

    private IEnumerator AsyncThread()
    {
        Debug.Log("--------------4");
        yield return null;
        Debug.Log("--------------5");
        if (parentSDS != null)
        {
            GenSDSTJ();
        }
        Debug.Log("--------------6");
    }
}
