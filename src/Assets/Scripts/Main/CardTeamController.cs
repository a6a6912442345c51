using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardTeamController : MonoBehaviour
{
    private static CardTeamController _instance;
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
        int count_A = BeanPlayer.Lv / 5 + 1;
        count_A = count_A > 10 ? 10 : count_A;
        int index = 0;
        for (int i = 0; i < count_A; i++)
        {
            GameObject ti = null;
            if (parent.childCount <= index)
            {
                ti = Instantiate(_prefab, parent);
                string tempName = string.Empty + i;
                ti.name = tempName;
            }
            else
            {
                ti = parent.GetChild(index).gameObject;
            }
            BeanCardTeamItem mCardTeamItem = ti.GetComponent<BeanCardTeamItem>();
            if (mCardTeamItem.isEventEmpty())
            {
                mCardTeamItem.OnItemClick += OnItemClick;
            }
            bool isExist = false;
            int index_A = 0;
            for (int j = 0; j < roleOn.Count; j++)
            {
                if (roleOn[j].Equipe == i + 1)
                {
                    isExist = true;
                    index_A = j;
                    break;
                }
            }
            if (isExist)
            {
                mCardTeamItem.SetRole(roleOn[index_A], i, 1);
            }
            else
            {
                mCardTeamItem.SetRole(null, i, 2);
            }
            mCardTeamItem.SetSY(null);
            for (int k = 0; k < syOn.Count; k++)
            {
                if (syOn[k].Equipe - 1 == i)
                {
                    mCardTeamItem.SetSY(syOn[k]);
                    break;
                }
            }
            mCardTeamItem.SetData();
            index++;
        }
        parent.GetComponent<ScrollRectHeightController>().SetHeight(count_A);
    }
    void OnItemClick(object sender, MyArgs args)
    {
        switch (args.arg2)
        {
            case 1:
                {
                    int index = -1;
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
                        case 1:
                            {
                                Debug.Log("this item has a role, name is : " + roleOn[index].Name);

                                if (sdsDetail != null)
                                {
                                    MaskController.Get().Menu3 = true;
                                    sdsDetail.SetActive(true);
                                    ValueTemp.Position = args.arg1;
                                    SDSDetailController.GetInstance().SetData(3, roleOn[index]);
                                }
                                break;
                            }
                        case 2:
                            {
                                int indexD = -1;
                                for (int i = 0; i < syOn.Count; i++)
                                {
                                    if (syOn[i].Equipe == args.arg1 + 1)
                                    {
                                        indexD = i;
                                        break;
                                    }
                                }
                                if (indexD < 0)
                                {
                                    return;
                                }
                                Debug.Log("this item has a sy, name is : " + syOn[indexD].Name);
                                if (syDetail != null)
                                {
                                    MaskController.Get().Menu3 = true;
                                    syDetail.SetActive(true);
                                    ValueTemp.Position = args.arg1;
                                    SYDetailController.GetInstance().SetData(3, syOn[indexD]);
                                }
                                break;
                            }
                        case 3:
                            {
                                Debug.Log("this item has a qhs, name is : " + roleOn[index].Name);
                                qhsDetail.SetActive(true);
                                ValueTemp.Position = args.arg1;
                                QhsDetailController.GetInstance().SetData(3, QhsManager.QhsAll[roleOn[index].Equipe_qhs]);
                                break;
                            }
                    }

                    break;
                }
            case 2:
                {
                    switch (args.arg3)
                    {
                        case 1:
                            {
                                Debug.Log("this place is empty, can put a role card here");
                                ValueTemp.Position = args.arg1;
                                MaskController.Get().Menu2 = true;
                                sdsSelect.SetActive(true);
                                Waiter.FLAG_REFRESH_ON_SDS = true;
                                break;
                            }
                        case 2:
                            {
                                Debug.Log("this place is empty, can put a sy card here");
                                ValueTemp.Position = args.arg1;
                                MaskController.Get().Menu2 = true;
                                sySelect.SetActive(true);
                                Waiter.FLAG_REFRESH_ON_SY = true;
                                break;
                            }
                        case 3:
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
            case 3:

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
        yield return null;
        ShowTeam();
    }
}
