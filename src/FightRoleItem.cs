/*
 * Shows a fought role's face, border, stars and level. The fail mark appears only when win is
 * false, and win defaults to true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FightRoleItem : MonoBehaviour
{
    public Image body;
    public Image border;
    public Image[] stars;
    public Text lv;
    public Image fail;

    public void SetData(BeanRole role, bool win = true)
    {
        border.sprite = Utils.LoadSprite(Consts.CARD_FACE_BG_0(role.Type));
        body.sprite = Utils.LoadSprite(Consts.CARD_ROLE_FACE(role.Id));

        Utils.ShowStars(stars, role.Star);

        lv.text = role.Lv + "";
        fail.gameObject.SetActive(!win);
    }
}
