/*
 * Shows a card for sale and raises OnItemClick when it is bought. arg1 is 0 for a role and 1 for a
 * Sy, and arg2 is the card's Id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemGodBuy : MonoBehaviour
{
    public Image bg;
    public Image body;
    public Image icon;
    public Text cardName;
    public Text cost;
    public Button buy;

    public event EventHandler<MyArgs> OnItemClick;

    public void SetData(BeanCardReward reward)
    {
        // Both checks run. If a reward carries both a Role and a Sy, the Sy block runs second and
        // replaces the role's sprite, text and listener. If neither is set, nothing changes.
        if (reward.Role != null)
        {
            body.sprite = Utils.LoadSprite(Consts.CARD_ROLE(reward.Role.Id));
            cardName.text = reward.Role.Name;
            cost.text = reward.Role.Cost;
            buy.onClick.RemoveAllListeners();
            buy.onClick.AddListener(() =>
            {
                OnClick(0, reward.Role.Id);
            });
        }
        if (reward.Sy != null)
        {
            body.sprite = Utils.LoadSprite(Consts.CARD_SY(reward.Sy.Id));
            cardName.text = reward.Sy.Name;
            cost.text = reward.Sy.Cost;
            buy.onClick.RemoveAllListeners();
            buy.onClick.AddListener(() =>
            {
                OnClick(1, reward.Sy.Id);
            });
        }
    }

    private void OnClick(int type, int id)
    {
        if (OnItemClick != null)
        {
            MyArgs arg = new MyArgs();
            arg.arg1 = type;
            arg.arg2 = id;
            OnItemClick(this, arg);
        }
    }

    public bool isEventEmpty()
    {
        return OnItemClick == null;
    }

}
