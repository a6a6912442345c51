/*
 * Shows a BeanSy as a choice in a level-up selection list, with its face, level, name, current exp
 * and stars, and shows selectedFlag when chosen. Selection is kept only as the flag's active
 * state, which SetData alone sets. A click raises onItemClick with the position in arg1 and the
 * selection state in arg2.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemSyLevelUp : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this with the newest row.
    /// </summary>
    public static ItemSyLevelUp instance;

    public Image role_bg;
    public Image role_face;
    public Image lv_bg;
    public Text lv;
    public Text role_name;
    public Text exp;
    public Image[] stars;
    public Button btn;

    public Image selectedFlag;

    public event EventHandler<MyArgs> onItemClick;

    private void Awake()
    {
        instance = this;
    }

    public static ItemSyLevelUp GetInstance()
    {
        return instance;
    }

    public void SetData(BeanSy sy, int position, bool selected)
    {
        role_bg.sprite = Utils.LoadSprite(Consts.CARD_FACE_BG(sy.Type));
        role_face.sprite = Utils.LoadSprite(Consts.CARD_SY_FACE(sy.Id));
        lv_bg.sprite = Utils.LoadSprite(Consts.CARD_BG_LEVEL(sy.Type));
        lv.text = sy.Lv + "";
        role_name.text = sy.Name;
        exp.text = string.Format("exp:{0}", sy.Exp_now);
        Utils.ShowStars(stars, sy.Star);

        if (selected)
        {
            selectedFlag.gameObject.SetActive(true);
        }
        else
        {
            selectedFlag.gameObject.SetActive(false);
        }

        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            OnBtnClick(position);
        });
    }

    private void OnBtnClick(int position)
    {
        if (onItemClick != null)
        {
            MyArgs arg = new MyArgs();
            arg.arg1 = position;
            // This is read from the flag at click time; the item never flips the flag itself.
            arg.arg2 = isSelected() ? 1 : 0;
            onItemClick(this, arg);
        }
    }

    public bool isEventEmpty()
    {
        return onItemClick == null;
    }

    public bool isSelected()
    {
        return selectedFlag.gameObject.activeSelf;
    }
}
