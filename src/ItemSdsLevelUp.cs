/*
 * Shows a role as a choice in a level-up selection list, with its face, level, name, current exp
 * and stars, and marks it with selectedFlag when chosen. The selection exists only as that flag's
 * active state, and only SetData changes it. A click raises onItemClick with the row position in
 * arg1 and, in arg2, 1 or 0 for whether the row was selected at that moment.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemSdsLevelUp : MonoBehaviour
{
    /// <summary>
    /// Each Awake replaces this, so it holds the last row to wake.
    /// </summary>
    public static ItemSdsLevelUp instance;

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

    public static ItemSdsLevelUp GetInstance()
    {
        return instance;
    }

    public void SetData(BeanRole role, int position, bool selected)
    {
        role_bg.sprite = Utils.LoadSprite(Consts.CARD_FACE_BG(role.Type));
        role_face.sprite = Utils.LoadSprite(Consts.CARD_ROLE_FACE(role.Id));
        lv_bg.sprite = Utils.LoadSprite(Consts.CARD_BG_LEVEL(role.Type));
        lv.text = role.Lv + "";
        role_name.text = role.Name;
        exp.text = string.Format("exp:{0}", role.Exp_now);
        Utils.ShowStars(stars, role.Star);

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
