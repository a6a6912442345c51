/*
 * Fills one card row for a BeanSy in the same pattern as the role card. It sets sprites from the
 * item's Type and Id, the name, a damage bonus from Data.SyDamage, the level and the stars, then
 * chooses which buttons are visible. Unlike the role card, the list-type switch runs after the
 * equipped check, so it can override that check's choices. Clicks go through OnBtnClick into
 * onItemClick with the position, button code and list type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CardSYItem : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so it refers to the last row to wake.
    /// </summary>
    public static CardSYItem instance;

    public Image role_bg;
    public Image role_body;
    public Image lv_bg;
    public Text lv;
    public Text role_name;
    public Text damage;
    public Image[] stars;
    public Button btn_role;
    public Button btn_sale;
    public Button btn_update;
    public Image isOn;

    public GameObject goder;

    public event EventHandler<MyArgs> onItemClick;

    public const int ITEM_TYPE_LIST = 1;
    public const int ITEM_TYPE_ON = 2;
    public const int ITEM_TYPE_CHANGE = 3;
    public const int ITEM_TYPE_IMPROVE = 4;

    public const int ITEM_ROLE = 1;
    public const int ITEM_SALE = 2;
    public const int ITEM_UPDATE = 3;

    private void Awake()
    {
        instance = this;
    }

    public static CardSYItem GetInstance()
    {
        return instance;
    }

    public void SetData(int type, BeanSy sy, int position)
    {
        role_bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(sy.Type));
        role_body.sprite = Utils.LoadSprite(Consts.CARD_SY(sy.Id));

        goder.SetActive(sy.Star >= 5);

        role_name.text = sy.Name;
        damage.text = "战斗力:+" + Data.SyDamage(sy);

        lv_bg.sprite = Utils.LoadSprite(Consts.CARD_BG_LEVEL(sy.Type));

        lv.text = sy.Lv + "";
        Utils.ShowStars(stars, sy.Star);

        // Cleared before binding so that a reused row keeps one listener per button.
        btn_role.onClick.RemoveAllListeners();
        btn_update.onClick.RemoveAllListeners();

        btn_role.onClick.AddListener(() =>
        {
            OnBtnClick(position, ITEM_ROLE, type);
        });

        btn_update.onClick.AddListener(() =>
        {
            OnBtnClick(position, ITEM_UPDATE, type);
        });

        // An equipped item shows isOn and hides the sale button; an unequipped one shows it with a
        // freshly bound listener.
        if (sy.Equipe > 0)
        {
            isOn.gameObject.SetActive(true);
            btn_sale.gameObject.SetActive(false);
        }
        else
        {
            isOn.gameObject.SetActive(false);
            btn_sale.gameObject.SetActive(true);

            btn_sale.onClick.RemoveAllListeners();
            btn_sale.onClick.AddListener(() =>
            {
                OnBtnClick(position, ITEM_SALE, type);
            });
        }

        // This runs after the equip check. For example, an unequipped item in ITEM_TYPE_ON first
        // has its sale button shown, then hidden here, and the battle sprite goes on btn_update
        // instead.
        switch (type)
        {
            case ITEM_TYPE_LIST:
                btn_sale.image.sprite = Utils.LoadSprite("cardImage/button_sale");
                break;
            case ITEM_TYPE_ON:
                btn_sale.gameObject.SetActive(false);
                btn_update.image.sprite = Utils.LoadSprite("cardImage/button_battle");
                break;
            case ITEM_TYPE_CHANGE:
                btn_sale.image.sprite = Utils.LoadSprite("cardImage/button_battle");
                break;
            case ITEM_TYPE_IMPROVE:
                btn_update.image.sprite = Utils.LoadSprite("cardImage/button_choose");
                btn_sale.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Does nothing when no one subscribes. arg1 carries the position, arg2 the button code and
    /// arg3 the list type.
    /// </summary>
    private void OnBtnClick(int position, int btn, int type)
    {
        if (onItemClick != null)
        {
            MyArgs arg = new MyArgs();
            arg.arg1 = position;
            arg.arg2 = btn;
            arg.arg3 = type;
            onItemClick(this, arg);
        }
    }

    public bool isEventEmpty()
    {
        return onItemClick == null;
    }
}
