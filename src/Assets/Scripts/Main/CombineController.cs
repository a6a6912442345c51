/*
 * Shows a 10 by 5 grid of qhs types and lets the player combine three of one type into one of the
 * type five numbers higher. Rows and cells are created once and reused on later refreshes; each
 * cell shows its type's Free count and reports clicks to OnCombineClick. After a combine, the
 * counts are written to the player database and Waiter flags ask this grid and the other qhs views
 * to redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CombineController : MonoBehaviour
{
    private static CombineController _instance;
    public GameObject _prefabRow;
    public GameObject _prefabCol;
    public Transform _parentRow;

    /// <summary>
    /// Cells are stored row by row, so row i, column j sits at i * 5 + j.
    /// </summary>
    public List<GameObject> rowList;
    public List<GameObject> colList;

    public static CombineController GetInstance()
    {
        return _instance;
    }
    void Awake()
    {
        _instance = this;
        rowList = new List<GameObject>();
        colList = new List<GameObject>();
    }
    void Update()
    {
        if (Waiter.FLAG_REFRESH_MAIN_COMBINE)
        {
            Waiter.FLAG_REFRESH_MAIN_COMBINE = false;
            StartCoroutine(RefreshView());
        }
    }

    private void initQhs()
    {
        for (int i = 0; i < 10; i++)
        {
            GameObject row;
            // Rows and cells made earlier are reused; new ones are instantiated and appended to
            // the lists.
            if (rowList.Count <= i || rowList[i] == null)
            {
                row = Instantiate(_prefabRow, _parentRow);
                rowList.Add(row);
            }
            else
            {
                row = rowList[i];
            }
            row.name = string.Empty + i;
            BeanComRow mBeanComRow = row.GetComponent<BeanComRow>();
            mBeanComRow.SetData(i);
            Debug.Log("refresh row = " + i);

            for (int j = 0; j < 5; j++)
            {
                GameObject col;
                int index = i * 5 + j;
                if (colList.Count <= index || colList[index] == null)
                {
                    col = Instantiate(_prefabCol, mBeanComRow.ColParent);
                    colList.Add(col);
                }
                else
                {
                    col = colList[index];
                }
                col.name = i + "-" + j;
                BeanComCol mBeanComCol = col.GetComponent<BeanComCol>();
                if (mBeanComCol.isEventEmpty())
                {
                    mBeanComCol.OnCombineClick += OnCombineClick;
                }

                // Types run 1 to 50 across the grid, e.g. row index 2, column index 3 is 2 * 5 + 3
                // + 1 = 14.
                int qhsType = i * 5 + j + 1;
                mBeanComCol.SetData(qhsType, QhsManager.QhsAll[qhsType].Free);
                Debug.Log("refresh col = " + qhsType);
            }
        }
        _parentRow.GetComponent<ScrollRectHeightController>().SetHeight(10);
    }

    void OnCombineClick(object sender, MyArgs args)
    {
        // Three of type arg1 become one of type arg1 + 5, the same column in the next row, e.g.
        // three of type 3 make one of type 8.
        QhsManager.QhsAll[args.arg1].Free -= 3;
        QhsManager.QhsAll[args.arg1 + 5].Free++;
        // Each type's Count is saved, floored at 0.
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_QHS_INFO(QhsManager.QhsAll[args.arg1].Count < 0 ? 0 : QhsManager.QhsAll[args.arg1].Count, args.arg1));
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_QHS_INFO(QhsManager.QhsAll[args.arg1 + 5].Count < 0 ? 0 : QhsManager.QhsAll[args.arg1 + 5].Count, args.arg1 + 5));
        DBManager.Get().Disconnect();
        Waiter.FLAG_REFRESH_MAIN_COMBINE = true;
        Waiter.FLAG_REFRESH_CARD_QHS = true;
        Waiter.FLAG_REFRESH_ON_QHS = true;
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
        initQhs();
    }
}
