/*
 * Header for one group of Qhs columns. SetData titles it from Consts.level_qhs at the row index
 * and colours it cyan. ColParent exposes the colParent transform, and instance holds the row that
 * woke last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BeanComRow : MonoBehaviour
{
    public static BeanComRow instance;

    public Transform colParent;
    public Text title;

    Dictionary<int, BeanQhs> qhsAll;

    public Transform ColParent
    {
        get
        {
            return colParent;
        }

        set
        {
            colParent = value;
        }
    }

    public static BeanComRow GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public void SetData(int row)
    {
        title.text = Consts.level_qhs[row] + "强化石";
        title.color = Color.cyan;
    }

}
