/*
 * Fills one fight-mission row from a BeanFightMission. It picks a background by mission id, a
 * face, the name and a state icon. The sweep button is shown only when State is non-zero. Both
 * buttons raise onItemClick with the row position in arg1, and arg2 is 0 for the main button or 1
 * for sweep. The owner checks isEventEmpty so it subscribes only once per row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FightMissionItem : MonoBehaviour
{
    public Image bg;
    public Image face;
    public Text missionName;
    public Image state;
    public Button btn;
    public Button sweep;

    public event EventHandler<MyArgs> onItemClick;

    public void SetData(BeanFightMission bfm, int position)
    {
        // Ids below 6 use tier 1 and ids 6–11 use tier 2. Ids 24, 32, 40, 44 and any id of 59 or
        // more use tier 4, and all other ids use tier 3. For example, id 32 gives tier 4 and id 31
        // gives tier 3.
        if (bfm.Id < 6)
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(1));
        }
        else if (bfm.Id >= 6 && bfm.Id < 12)
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(2));
        }
        else if (bfm.Id >= 12 && bfm.Id < 24)
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(3));
        }
        else if (bfm.Id >= 24 && bfm.Id < 25)
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(4));
        }
        else if (bfm.Id >= 25 && bfm.Id < 32)
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(3));
        }
        else if (bfm.Id >= 32 && bfm.Id < 33)
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(4));
        }
        else if (bfm.Id >= 33 && bfm.Id < 40)
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(3));
        }
        else if (bfm.Id >= 40 && bfm.Id < 41)
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(4));
        }
        else if (bfm.Id >= 41 && bfm.Id < 44)
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(3));
        }
        else if (bfm.Id >= 44 && bfm.Id < 45)
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(4));
        }
        else if (bfm.Id >= 45 && bfm.Id < 59)
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(3));
        }
        else
        {
            bg.sprite = Utils.LoadSprite(Consts.CARD2_FACE_BG(4));
        }

        if (bfm.Boss == 0)
        {
            // A mission with no boss gets a random face key built as the string "2", then a digit
            // from 1 to 4, then a digit from 1 to 6 (for example "236"). Range's upper bound is
            // exclusive, and the face can change each time SetData runs.
            face.sprite = Utils.LoadSprite(Consts.CARD_ROLE_FACE("" + 2 + UnityEngine.Random.Range(1, 5) + UnityEngine.Random.Range(1, 7)));
        }
        else
        {
            face.sprite = Utils.LoadSprite(Consts.CARD_ROLE_FACE(bfm.Boss));
        }

        missionName.text = bfm.Name;

        if (bfm.State == 0)
        {
            state.sprite = Utils.LoadSprite("fightImage/ico_xkq");
            sweep.gameObject.SetActive(false);
        }
        else
        {
            state.sprite = Utils.LoadSprite("fightImage/ico_ytg");
            sweep.gameObject.SetActive(true);
        }

        // Rows are refilled again, so old listeners are removed first. Otherwise one click would
        // fire once for every past SetData call.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            // The lambda captures the position passed to this call.
            OnClick(position, 0);
        });

        sweep.onClick.RemoveAllListeners();
        sweep.onClick.AddListener(() =>
        {
            OnClick(position, 1);
        });
    }

    private void OnClick(int position,int type)
    {
        // With no subscriber, clicks do nothing.
        if (onItemClick != null)
        {
            MyArgs arg = new MyArgs();
            arg.arg1 = position;
            arg.arg2 = type;
            onItemClick(this, arg);
        }
    }

    public bool isEventEmpty()
    {
        return onItemClick == null;
    }
}
