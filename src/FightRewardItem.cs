/*
 * Draws one reward card, chosen by reward.Type. Role, Sy and Qhs rewards show the bg and body
 * images, using sprites from the matching object's Type and Id and its name. RoleSoul and SyPart
 * rewards hide bg and body and show only a border picked by level, plus the name with a count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FightRewardItem : MonoBehaviour
{
    public Image bg;
    public Image body;
    public Image border;
    public Text nameText;

    public void SetData(BeanCardReward reward)
    {
        switch (reward.Type)
        {
            case BeanCardReward.CardType.RoleCard:
                // The card cases switch bg and body back on because a soul or part reward shown
                // earlier in this item may have hidden them.
                bg.gameObject.SetActive(true);
                body.gameObject.SetActive(true);
                bg.sprite = Utils.LoadSprite(Consts.CARD_BG_2(reward.Role.Type));
                body.sprite = Utils.LoadSprite(Consts.CARD_ROLE(reward.Role.Id));
                border.sprite = Utils.LoadSprite(Consts.CARD_BG_0(reward.Role.Type));
                nameText.text = reward.Role.Name;
                break;
            case BeanCardReward.CardType.RoleSoul:
                bg.gameObject.SetActive(false);
                body.gameObject.SetActive(false);
                // The level is appended to the path, so Level 3 gives "cardother/card_other_13". A
                // Name of "A" with Count 5 reads "Ax5".
                border.sprite = Utils.LoadSprite("cardother/card_other_1" + reward.Level);
                nameText.text = reward.Name + "x" + reward.Count;
                break;
            case BeanCardReward.CardType.SyCard:
                bg.gameObject.SetActive(true);
                body.gameObject.SetActive(true);
                bg.sprite = Utils.LoadSprite(Consts.CARD_BG_2(reward.Sy.Type));
                body.sprite = Utils.LoadSprite(Consts.CARD_SY(reward.Sy.Id));
                border.sprite = Utils.LoadSprite(Consts.CARD_BG_0(reward.Sy.Type));
                nameText.text = reward.Sy.Name;
                break;
            case BeanCardReward.CardType.SyPart:
                bg.gameObject.SetActive(false);
                body.gameObject.SetActive(false);
                border.sprite = Utils.LoadSprite("cardother/card_other_2" + reward.Level);
                nameText.text = reward.Name + "x" + reward.Count;
                break;
            case BeanCardReward.CardType.Qhs:
                bg.gameObject.SetActive(true);
                body.gameObject.SetActive(true);
                bg.sprite = Utils.LoadSprite(Consts.CARD_BG_2(reward.Qhs.Type));
                body.sprite = Utils.LoadSprite(Consts.CARD_QHS(reward.Qhs.Id));
                border.sprite = Utils.LoadSprite(Consts.CARD_BG_0(reward.Qhs.Type));
                nameText.text = reward.Qhs.Name;
                break;
            // Any other type leaves the previous images and text as they were.
            default:
                break;
        }
    }
}
