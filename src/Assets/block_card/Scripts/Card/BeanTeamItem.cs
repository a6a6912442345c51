/*
 * Displays one team slot in one of three states (filled with a role, empty but usable, or locked)
 * and reports clicks through OnItemClick. SetRole stores the role and state, then redraws; Start
 * redraws again with whatever is stored at that point. Each redraw replaces the button listener,
 * so the click payload always carries the latest state and the role id, or 0 when there is no
 * role.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class BeanTeamItem : MonoBehaviour
{

    public event EventHandler<MyArgs> OnItemClick;
    /// <summary>
    /// Until SetRole is called, state is 0 and matches none of these three values, so SetData only
    /// hides the animator.
    /// </summary>
    public const int STATE_ON = 1;
    public const int STATE_CAN_ON = 2;
    public const int STATE_LOCK = 3;


    public Image bg;
    public Image border;
    public Image head;
    public Image lvBg;
    public Text lv;
    public Image[] stars;
    public Button btn;

    public int state;
    public GameObject godAnimator;

    /// <summary>
    /// Overwritten in each Awake, so with several slots on screen, GetInstance returns whichever
    /// one awoke last.
    /// </summary>
    private static BeanTeamItem instance;
    private BeanRole role;

    public static BeanTeamItem GetInstance()
    {
        return instance;
    }

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        SetData();
    }

    /// <summary>
    /// STATE_ON requires a non-null role, because SetData reads its Type, Id, Lv and Star in that
    /// branch.
    /// </summary>
    public void SetRole(BeanRole r,int state){
        this.role = r;
        this.state = state;
        SetData();
    }

    private void SetData()
    {
        // Hidden on every redraw, so a slot reused for a role below five stars does not keep the
        // effect.
        godAnimator.SetActive(false);
        switch (state)
        {
            case STATE_ON:
                bg.enabled = true;
                head.enabled = true;
                lvBg.enabled = true;
                lv.enabled = true;
                bg.sprite = Utils.LoadSprite(Consts.CARD_FACE_BG(role.Type));
                border.sprite = Utils.LoadSprite(Consts.CARD_FACE_BG_0(role.Type));
                head.sprite = Utils.LoadSprite(Consts.CARD_ROLE_FACE(role.Id));
                lvBg.sprite = Utils.LoadSprite(Consts.CARD_BG_LEVEL(role.Type));
                lv.text = role.Lv + "";
                // Stars of 5 or more turn the effect on; for example, Star 5 shows it and Star 4
                // leaves it hidden.
                if (role.Star >= 5)
                {
                    godAnimator.SetActive(true);
                }
                Utils.ShowStars(stars, role.Star);
                // Clearing the listeners first stops repeated SetData calls from stacking
                // handlers; without it, two redraws would fire OnClick twice per press.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() =>
                {
                    OnClick(STATE_ON);
                });
                break;
            case STATE_CAN_ON:
                bg.enabled = false;
                // The empty and locked states show only a border sprite, with zero stars, and they
                // differ only in which border sprite is loaded.
                border.sprite = Utils.LoadSprite(Consts.CARD_FACE_EMPTY());
                head.enabled = false;
                lvBg.enabled = false;
                lv.enabled = false;
                Utils.ShowStars(stars, 0);
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() =>
                {
                    OnClick(STATE_CAN_ON);
                });
                break;
            case STATE_LOCK:
                bg.enabled = false;
                border.sprite = Utils.LoadSprite(Consts.CARD_LOCK());
                head.enabled = false;
                lvBg.enabled = false;
                lv.enabled = false;
                Utils.ShowStars(stars, 0);
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() =>
                {
                    OnClick(STATE_LOCK);
                });
                break;
        }
    }

    private void OnClick(int state)
    {
        if (OnItemClick != null)
        {
            MyArgs ma = new MyArgs();
            // Sends 0 as the id when no role has been set, so handlers can tell an empty or locked
            // slot apart from a real role.
            ma.arg1 = role == null ? 0 : role.Id;
            ma.arg2 = state;
            OnItemClick.Invoke(this, ma);

        }
    }

    public bool isEventEmpty()
    {
        return OnItemClick == null;
    }
}
