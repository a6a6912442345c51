using System;
using UnityEngine;
using UnityEngine.UI;

public class BeanCardTeamItem : MonoBehaviour
{
    //BeanCardTeamItem type
    public const int TEAM_ON = 1;
    /// <summary>
    /// These are the slot kinds that SetData switches on. OnClick also sends one of them as arg2,
    /// so an empty sy or qhs socket on a filled card reports TEAM_ON_CAN.
    /// </summary>
    public const int TEAM_ON_CAN = 2;
    public const int TEAM_LOCK = 3;

    //BeanCardTeamItem click
    public const int CLICK_TYPE_ROLE = 1;
    /// <summary>
    /// These say which part of the card was clicked, and are sent as arg3.
    /// </summary>
    public const int CLICK_TYPE_SY = 2;
    public const int CLICK_TYPE_QHS = 3;

    /// <summary>
    /// Every Awake assigns this, so with several slots GetInstance returns whichever one woke last.
    /// </summary>
    private static BeanCardTeamItem instance = null;

    public Image role_bg;
    public Image role_border;
    public Image role_body;
    public Image lvBg;
    public Text lv;
    public Image[] stars;
    public Text role_name;
    public Text damage;
    public Text xyz;
    public Text extra;

    public Image sy_bg;
    public Image sy_border;
    public Image sy_face;

    public Image qhs_bg;
    public Image qhs_border;
    public Image qhs_face;

    public Button btn_role;
    public Button btn_sy;
    public Button btn_qhs;

    public Image[] syStars;
    public Text syLv;

    /// <summary>
    /// The setters only store position, type, role and sy; nothing is redrawn until SetData runs.
    /// </summary>
    private int position;
    private int type;
    private BeanRole role;
    private BeanSy sy;
    public event EventHandler<MyArgs> OnItemClick;

    public GameObject goderSds;
    public GameObject goderSy;

    public static BeanCardTeamItem GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// type must be one of the TEAM_ constants. With any other value, SetData only hides goderSds
    /// and goderSy.
    /// </summary>
    public void SetRole(BeanRole r, int pos,int type)
    {
        this.role = r;
        this.position = pos;
        this.type = type;
    }

    public void SetSY(BeanSy sy)
    {
        this.sy = sy;
    }

    public void SetQhs(BeanQhs qhs)
    {

    }

    /// <summary>
    /// goderSds and goderSy are hidden first. They are shown again only for a filled card whose
    /// role or sy has at least five stars.
    /// </summary>
    public void SetData()
    {
        goderSds.SetActive(false);
        goderSy.SetActive(false);

        switch (type)
        {
            case TEAM_ON:

                // With no role, the slot keeps whatever the previous SetData drew, including its
                // listeners.
                if (role == null)
                {
                    Debug.Log("sds card on this position is null");
                    break;
                }
                //重置card
                role_bg.enabled = true;
                // These are needed because the TEAM_ON_CAN branch disables the same widgets on
                // this reused slot.
                role_body.enabled = true;
                lvBg.enabled = true;
                lv.enabled = true;
                damage.enabled = true;
                xyz.enabled = true;
                extra.enabled = true;
                sy_bg.enabled = true;
                sy_border.enabled = true;
                qhs_bg.enabled = true;
                qhs_border.enabled = true;

                role_bg.sprite = Utils.LoadSprite(Consts.CARD_BG(role.Type));
                role_border.sprite = Utils.LoadSprite(Consts.CARD_BG_0(role.Type));
                role_body.sprite = Utils.LoadSprite(Consts.CARD_ROLE(role.Id));
                lvBg.sprite = Utils.LoadSprite(Consts.CARD_BG_LEVEL(role.Type));
                lv.text = role.Lv + "";
                goderSds.SetActive(role.Star >= 5 ? true : false);
                Utils.ShowStars(stars, role.Star);
                // a[0] and a[1] are the damage range. a[2] and a[3] are in tenths of a percent, so
                // 125 shows as 12.5%.
                int[] a = Data.RoleData(role, null, null,true);
                role_name.text = role.Name;
                damage.text = "战斗力:" + a[0] + "-" + a[1];
                xyz.text = "小宇宙:" + (a[2] / 10f).ToString("0.0") + "%爆" + (a[3] / 10f).ToString("0.0") + "%伤";
                
                string matchSY;
                // When the sy matches, its own text is shown in red if sy.Match > 0, and otherwise
                // the role's cloth text is shown in red. Without a match, the cloth text is shown
                // plain.
                if (Data.isSyMatch(role, sy))
                {
                    if (sy.Match > 0)//装备法宝的匹配
                    {
                        matchSY = Consts.TEXT_RICH_COLOR(sy.Content, Consts.COLOR_RED);
                    }
                    else//服饰的法宝匹配
                    {
                        matchSY = Consts.TEXT_RICH_COLOR(role.Cloth_content, Consts.COLOR_RED);
                    }
                }
                else {
                    matchSY = role.Cloth_content;
                }

                string partW1;
                // Each part title turns red when Data.IsPartMatch1 or Data.IsPartMatch2 holds for
                // the role.
                if (Data.IsPartMatch1(role))
                {
                    partW1 = Consts.TEXT_RICH_COLOR(Utils.getTitle(role.Part_what_1), Consts.COLOR_RED);
                }
                else
                {
                    partW1 = Utils.getTitle(role.Part_what_1);
                }

                string partW2;
                if (Data.IsPartMatch2(role))
                {
                    partW2 = Consts.TEXT_RICH_COLOR(Utils.getTitle(role.Part_what_2), Consts.COLOR_RED);
                }
                else
                {
                    partW2 = Utils.getTitle(role.Part_what_2);
                }

                // Empty pieces are dropped: the sy line and its newline vanish when matchSY is
                // empty, and partW1 adds four spaces only when it is present.
                extra.text 
                    =  (string.IsNullOrEmpty(matchSY) ? string.Empty : matchSY + "\n")
                     + "  缘分 :  " + (string.IsNullOrEmpty(partW1) ? string.Empty : (partW1 + "    ")) 
                            + (string.IsNullOrEmpty(partW2) ? string.Empty : partW2);

                //判断并重置监听器
                btn_role.onClick.RemoveAllListeners();
                btn_sy.onClick.RemoveAllListeners();
                btn_qhs.onClick.RemoveAllListeners();

                // With no sy, the socket shows an add border and zero stars, and its click reports
                // TEAM_ON_CAN with CLICK_TYPE_SY.
                if (sy == null)
                {
                    sy_bg.gameObject.SetActive(false);
                    sy_face.gameObject.SetActive(false);
                    Utils.ShowStars(syStars, 0);
                    syLv.gameObject.SetActive(false);
                    sy_border.sprite = Utils.LoadSprite("cardImage/card_add_sy");

                    btn_sy.onClick.AddListener(() =>
                    {
                        this.OnClick(TEAM_ON_CAN, CLICK_TYPE_SY);
                    });

                }
                else
                {
                    sy_bg.gameObject.SetActive(true);
                    sy_face.gameObject.SetActive(true);
                    syLv.gameObject.SetActive(true);
                    goderSy.SetActive(sy.Star >= 5 ? true : false);
                    syLv.text = sy.Lv + "";
                    Utils.ShowStars(syStars, sy.Star);
                    sy_bg.sprite = Utils.LoadSprite(Consts.CARD_FACE_BG(sy.Type));
                    sy_border.sprite = Utils.LoadSprite(Consts.CARD_FACE_BG_0(sy.Type));
                    sy_face.sprite = Utils.LoadSprite(Consts.CARD_SY_FACE(sy.Id));
                    //圣遗物点击重置
                    btn_sy.onClick.AddListener(() =>
                    {
                        this.OnClick(TEAM_ON, CLICK_TYPE_SY);
                    });

                }

                //强化石
                if (role.Equipe_qhs == 0)
                {
                    // Zero counts as nothing equipped: the socket shows an add border, and its
                    // click reports TEAM_ON_CAN.
                    qhs_bg.enabled = false;
                    qhs_face.enabled = false;
                    qhs_border.sprite = Utils.LoadSprite("cardImage/card_add_qhs");

                    btn_qhs.onClick.AddListener(() =>
                    {
                        this.OnClick(TEAM_ON_CAN, CLICK_TYPE_QHS);
                    });
                }
                else
                {
                    qhs_bg.enabled = true;
                    qhs_face.enabled = true;
                    // Equipe_qhs serves both as the QhsManager.QhsAll key for the type and as the
                    // face sprite id.
                    qhs_bg.sprite = Utils.LoadSprite(Consts.CARD_FACE_BG(QhsManager.QhsAll[role.Equipe_qhs].Type));
                    qhs_face.sprite = Utils.LoadSprite(Consts.CARD_QHS_FACE(role.Equipe_qhs));
                    qhs_border.sprite = Utils.LoadSprite(Consts.CARD_FACE_BG_0(QhsManager.QhsAll[role.Equipe_qhs].Type));

                    btn_qhs.onClick.AddListener(() =>
                    {
                        this.OnClick(TEAM_ON, CLICK_TYPE_QHS);
                    });
                }

                //角色部分的点击监听最后重置
                btn_role.onClick.AddListener(() =>
                {
                    this.OnClick(TEAM_ON, CLICK_TYPE_ROLE);
                });

                break;

            case TEAM_ON_CAN:
                // In an empty but open slot, the role art and stats are hidden and only btn_role
                // gets a listener, so the sy and qhs buttons do nothing here.
                role_bg.enabled = false;
                role_border.sprite = Utils.LoadSprite("newCardBg/card_add");
                role_body.enabled = false;
                lvBg.enabled = false;
                lv.enabled = false;
                Utils.ShowStars(stars, 0);
                role_name.text = "~可以上阵新角色~";
                damage.enabled = false;
                xyz.enabled = false;
                extra.enabled = false;

                sy_bg.enabled = false;
                sy_border.enabled = false;
                // sy_face and qhs_face show the lock sprite while their backgrounds and borders
                // are disabled.
                sy_face.sprite = Utils.LoadSprite(Consts.CARD_FACE_LOCK());

                Utils.ShowStars(syStars, 0);
                syLv.gameObject.SetActive(false);

                qhs_bg.enabled = false;
                qhs_border.enabled = false;
                qhs_face.sprite = Utils.LoadSprite(Consts.CARD_FACE_LOCK());

                btn_role.onClick.RemoveAllListeners();
                btn_sy.onClick.RemoveAllListeners();
                btn_qhs.onClick.RemoveAllListeners();
                btn_role.onClick.AddListener(() =>{
                    this.OnClick(TEAM_ON_CAN, CLICK_TYPE_ROLE);
                });

                break;

            case TEAM_LOCK:
                // A locked slot only clears the sy stars; every other widget and listener keeps
                // its previous state.
                Utils.ShowStars(syStars, 0);
                break;
        }

    }

    private void OnClick(int type, int which)
    {
        // Skipping when nobody has subscribed avoids invoking a null delegate.
        if (this.OnItemClick != null)
        {
            MyArgs args = new MyArgs();
            // arg1 is the slot position from SetRole, arg2 is a TEAM_ constant, and arg3 is a
            // CLICK_TYPE_ constant.
            args.arg1 = this.position;
            args.arg2 = type;
            args.arg3 = which;
            this.OnItemClick(this, args);
        }
    }

    public bool isEventEmpty()
    {
        // Returns true while no handler is attached, so a caller can subscribe only once.
        return OnItemClick == null;
    }

}
