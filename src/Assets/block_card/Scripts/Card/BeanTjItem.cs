/*
 * Shows either a role or an sy entry as a UI item, with a background, face sprite and mask, and
 * reports clicks through OnItemClick. SetData sets the sprites and binds the button, and the bound
 * click raises the event with MyArgs. The clicked id goes in arg1 for a role or in arg2 for sy,
 * and the other arg is 0. Each Awake stores the item in a static field.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class BeanTjItem : MonoBehaviour
{

    public event EventHandler<MyArgs> OnItemClick;

    public const int TJ_SDS = 1;
    public const int TJ_SY = 2;

    public Image bg;
    public Image face;
    public Image mask;
    public Button btn;

    /// <summary>
    /// Each Awake overwrites this, so with several items it holds the most recently awakened one.
    /// </summary>
    public static BeanTjItem instance;

    public static BeanTjItem GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Role wins when both are given; when both are null nothing changes.
    /// </summary>
    public void SetData(BeanRole role, BeanSy sy)
    {
        if (role != null)
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG("" + role.Type));
            face.sprite = Utils.LoadSprite(Consts.CARD_ROLE_FACE(role.Id));
            // The mask is only ever hidden here, never shown again.
            if (mask.IsActive() && role.Get == 1)
            {
                mask.gameObject.SetActive(false);
            }
            // Clearing first stops repeated SetData calls from stacking handlers on the same
            // button.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                OnClick(role.Id, 0);
            });
        }
        else if (sy != null)
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG("" + sy.Type));
            face.sprite = Utils.LoadSprite(Consts.CARD_SY_FACE(sy.Id));
            if (mask.IsActive() && sy.Get == 1)
            {
                mask.gameObject.SetActive(false);
            }
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                OnClick(0, sy.Id);
            });
        }
    }

    private void OnClick(int roleId, int syId)
    {
        if (OnItemClick != null)
        {
            MyArgs ma = new MyArgs();
            ma.arg1 = roleId;
            ma.arg2 = syId;
            OnItemClick.Invoke(this, ma);
        }
    }

    /// <summary>
    /// Returns null rather than an empty array when nothing is subscribed.
    /// </summary>
    public Delegate[] Listeners()
    {
        if (OnItemClick == null)
        {
            return null;
        }
        return OnItemClick.GetInvocationList();
    }


}
