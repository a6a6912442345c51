/*
 * Shows one fight entry with its name and one of two state icons: State 0 picks the first icon and
 * any other value picks the second. A click raises onItemClick with the entry's Id in arg1, and
 * nothing happens if no handler is attached.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FightMainItem : MonoBehaviour
{
    public Text fightName;
    public Image state;
    public Button btn;

    public event EventHandler<MyArgs> onItemClick;

    public void SetData(BeanFightMain bfm)
    {
        fightName.text = bfm.Name;
        if (bfm.State == 0)
        {
            state.sprite = Utils.LoadSprite("fightImage/ico_xkq");
        }
        else
        {
            state.sprite = Utils.LoadSprite("fightImage/ico_ytg");
        }

        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            OnClick(bfm.Id);
        });
    }

    private void OnClick(int id)
    {
        if (onItemClick != null)
        {
            MyArgs arg = new MyArgs();
            arg.arg1 = id;
            onItemClick(this, arg);
        }
    }

    public bool isEventEmpty()
    {
        return onItemClick == null;
    }
}
