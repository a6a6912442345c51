/*
 * Draws one qhs card row from a BeanQhs and wires its sale and update buttons. Press events go to
 * onItemClick listeners, which receive the caller-supplied id, the button pressed and the item
 * type. The item type chooses the sprite for the sale button: a sale icon for ITEM_TYPE_LIST and
 * an equip icon for ITEM_TYPE_ON. The caller decides what each press does.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class CardQhsItem : MonoBehaviour
{

    //点击的回调
    public event EventHandler<MyArgs> onItemClick;

    //用于显示该item是是商店页面的还是卡牌页面的类型
    public const int ITEM_TYPE_LIST = 1;
    public const int ITEM_TYPE_ON = 2;

    //item的类型
    public const int ITEM_ROLE = 1;
    public const int ITEM_SALE = 2;
    public const int ITEM_UPDATE = 3;
    public Image role_bg;//人物的底 框
    public Image role_body;//人物的头像
    public Image lv_bg;//等级底
    public Text role_name;//名称
    public Text rate;//加成
    public Text lv;//等级
    public Button btn_role;//点击修仙士的按钮
    public Button btn_sale;//售卖按钮
    public Button btn_update;//升级按钮
    public Image isOn;//是否在队伍中

    /// <summary>
    /// Overwritten in each Awake, so GetInstance returns the last item that awoke.
    /// </summary>
    public static CardQhsItem instance;

    void Awake()
    {
        instance = this;
    }

    public static CardQhsItem GetInstance()
    {
        return instance;
    }

    /**这样处理的好处就是
    1.商店界面和卡牌界面共用了这个script，无需再开辟商店界面的卡牌类型。
    2.根据item类型的不同，点击item的图片、售卖按钮，升级按钮，所执行的事情可能就会不同
    回调的时候是按照id，按钮。type回调的这样，具体的回调处理在调用这个类的，别人去处理
    
    */
    public void SetData(int type, BeanQhs qhs, int id)
    {
        role_bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(qhs.Type));
        role_body.sprite = Utils.LoadSprite(Consts.CARD_QHS_FACE(qhs.Id));
        role_name.text = qhs.Name;
        // The level text shows the qhs Free count rather than a level.
        lv.text = qhs.Free + "";
        // Joins the Consts.type_qhs label at index Target with the bonus rate; for example, Rate 5
        // ends the text in "+5%". A Target outside the array throws.
        rate.text = Consts.type_qhs[qhs.Target] + "+" + qhs.Rate + "%";
        // Old listeners are removed before new ones are added, so re-binding a recycled item does
        // not fire an earlier id.
        btn_sale.onClick.RemoveAllListeners();
        btn_update.onClick.RemoveAllListeners();
        // A type that matches neither constant leaves the sale sprite and isOn as they were, but
        // both buttons are still wired with that type.
        switch(type){
		case CardQhsItem.ITEM_TYPE_LIST:
            btn_sale.image.sprite = Utils.LoadSprite("cardImage/button_sale");
            isOn.gameObject.SetActive(false);
			break;
		case CardQhsItem.ITEM_TYPE_ON:
		    btn_sale.image.sprite = Utils.LoadSprite("cardImage/button_equip");
            isOn.gameObject.SetActive(false);
			break;

	    }
		
        btn_sale.onClick.AddListener(() =>
        {
            // Passes the id argument from the caller, not qhs.Id, so handlers receive whatever key
            // the caller chose.
            OnBtnClick(id, ITEM_SALE, type);
        });
        btn_update.onClick.AddListener(() =>
        {
            OnBtnClick(id, ITEM_UPDATE, type);

        });
    }

    /// <summary>
    /// Packs the id into arg1, ITEM_SALE or ITEM_UPDATE into arg2, and the item type into arg3;
    /// nothing happens if no handler is attached.
    /// </summary>
    private void OnBtnClick(int id, int btn, int type)
    {
        if (onItemClick != null)
        {
            MyArgs ma = new MyArgs();
            ma.arg1 = id;
            ma.arg2 = btn;
            ma.arg3 = type;
            onItemClick.Invoke(this, ma);

        }
    }

    public bool isEventEmpty()
    {
        return onItemClick == null;
    }
}
