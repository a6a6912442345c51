/*
 * Fills one card row for a BeanRole and decides which of its buttons show. It loads the
 * background, border, face and level sprites from the role's Type and Id, then writes the name,
 * level, combat figures and stars. Which buttons appear depends on whether the role is equipped
 * and which list type the row belongs to. Each button click goes through OnBtnClick, which raises
 * onItemClick with the row position, the button code and the list type, so one handler on the
 * owning list can tell rows and buttons apart.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CardSDSItem : MonoBehaviour
{
    /// <summary>
    /// Each Awake sets this, so when several rows exist it points at whichever row woke last.
    /// </summary>
    public static CardSDSItem instance;

    public Image role_bg;
    public Image role_border;
    public Image role_body;
    public Image lv_bg;
    public Text lv;
    public Text role_name;
    public Text damage;
    public Text xyz;
    public Image[] stars;
    public Button btn_role;
    public Button btn_sale;
    public Button btn_update;
    public Image isOn;

    public GameObject goder;

    public event EventHandler<MyArgs> onItemClick;

    public const int ITEM_TYPE_LIST = 1;
    public const int ITEM_TYPE_ON = 2;
    public const int ITEM_TYPE_IMPROVE = 3;

    public const int ITEM_ROLE = 1;
    public const int ITEM_SALE = 2;
    public const int ITEM_UPDATE = 3;

    private void Awake()
    {
        instance = this;
    }

    public static CardSDSItem GetInstance()
    {
        return instance;
    }

    public void SetData(int type, BeanRole role, int position)
    {
        role_bg.sprite = Utils.LoadSprite(Consts.CARD_FACE_BG(role.Type));
        role_border.sprite = Utils.LoadSprite(Consts.CARD_FACE_BG_0(role.Type));
        role_body.sprite = Utils.LoadSprite(Consts.CARD_ROLE_FACE(role.Id));

        lv_bg.sprite = Utils.LoadSprite(Consts.CARD_BG_LEVEL(role.Type));

        goder.SetActive(role.Star >= 5);

        // Only indices 0 to 3 of the returned array are read below. Indices 0 and 1 form the
        // combat range, and 2 and 3 are stored in tenths of a percent.
        int[] array = Data.RoleData(role, null, null, true);

        role_name.text = role.Name;
        damage.text = "战斗力:" + array[0] + "-" + array[1];
        // Each value is divided by 10 and printed with one decimal, so array[2] = 125 and array[3]
        // = 1500 give 12.5 and 150.0.
        xyz.text = "小宇宙:" + (array[2] / 10.0f).ToString("0.0") + "%爆" + (array[3] / 10.0f).ToString("0.0") + "%伤";
        lv.text = role.Lv + "";
        Utils.ShowStars(stars, role.Star);

        // A row can be filled again, so clearing first keeps a single listener per button;
        // otherwise one click would raise the event once for every earlier SetData call.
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

        // An equipped role shows the isOn mark and has no sale button, and the sale listener is
        // rebound only in the other branch.
        if (role.Equipe > 0)
        {
            isOn.gameObject.SetActive(true);
            btn_sale.gameObject.SetActive(false);
        }
        else
        {
            switch (type)
            {
                case ITEM_TYPE_LIST:
                    btn_sale.gameObject.SetActive(true);
                    btn_sale.image.sprite = Utils.LoadSprite("cardImage/button_sale");
                    btn_sale.gameObject.SetActive(true);
                    break;
                case ITEM_TYPE_ON:
                    btn_sale.gameObject.SetActive(true);
                    btn_sale.image.sprite = Utils.LoadSprite("cardImage/button_battle");
                    btn_sale.gameObject.SetActive(true);
                    break;
                case ITEM_TYPE_IMPROVE:
                    btn_sale.gameObject.SetActive(false);
                    btn_update.gameObject.SetActive(true);
                    btn_update.image.sprite = Utils.LoadSprite("cardImage/button_choose");
                    break;
                default:
                    break;
            }
            isOn.gameObject.SetActive(false);
            btn_sale.onClick.RemoveAllListeners();
            btn_sale.onClick.AddListener(() =>
            {
                OnBtnClick(position, ITEM_SALE, type);
            });
        }
    }

    /// <summary>
    /// Does nothing when no handler is attached. arg1 carries the row position, arg2 the button
    /// code and arg3 the list type.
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
