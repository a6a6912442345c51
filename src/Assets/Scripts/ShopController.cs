/*
 * Runs a card shop screen where buttons trade stored counts, coins or crystals for randomly picked
 * Sds (role), Sy or Qhs rewards, and a second panel sells type-4 entries for purple counts. Every
 * shop button funnels into OnNormalClick with a numeric code. The paid branches deduct the cost
 * from the static BeanPlayer fields, write the new totals to the database, and fill the shared
 * rewards list through GenSds, GenSy, GenQhs and GenReward. ShowCards then plays that list out on
 * the reward panel, and OnRewardPanelClick tears it down. Other screens learn of changes only
 * through Waiter flags, and Update redraws the counters whenever FLAG_REFRESH_SHOP is raised.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ShopController : MonoBehaviour
{
    /// <summary>
    /// Each button is wired in Start to a fixed OnNormalClick code: the Sds packs use 1 to 3, the
    /// Sy packs 4 to 6, buyGod 7, once 8, tenGold 9, tenGod 10 and skip 11.
    /// </summary>
    public Button once;
    public Button tenGold;
    public Button tenGod;
    public Button sdsBronze;
    public Button sdsSilver;
    public Button sdsGold;
    public Button syBronze;
    public Button sySilver;
    public Button syGold;
    public Button buyGod;
    public Button skip;
    /// <summary>
    /// Labels for the eight BeanPlayer counters; they are only rewritten by Refresh, so they stay
    /// stale until FLAG_REFRESH_SHOP is next seen in Update.
    /// </summary>
    public Text countSdsBronze;
    public Text countSdsSilver;
    public Text countSdsGold;
    public Text countSdsPurple;
    public Text countSyBronze;
    public Text countSySilver;
    public Text countSyGold;
    public Text countSyPurple;
    public GameObject rewardPanel;
    public Transform rewardParent;
    public GameObject singlePanel;
    public GameObject multyPanel;
    public GameObject rewardPrefab;
    public Image singleBg;
    public Image singleBody;
    public Text singleName;
    public ScrollRect godScroll;
    public GameObject godPanel;
    public Transform godParent, syParent;
    public GameObject godPrefab, syPrefab;
    public Toggle sdsToggle, syToggle;
    public Image soulIcon;
    public Text soulCount;
    /// <summary>
    /// Each list on the god panel is built once on first use, and these flags stop ShowGod and the
    /// Sy toggle from instantiating duplicate items.
    /// </summary>
    bool godHasInit, syHasInit;
    /// <summary>
    /// Guard against starting a second purchase. It is set at the start of OnNormalClick and
    /// cleared either by OnRewardPanelClick or by Update, which runs on the frame after
    /// OnNormalClick raises FLAG_REFRESH_SHOP.
    /// </summary>
    bool isGening;
    /// <summary>
    /// Rewards of the current draw in display order; every draw clears it first, and ShowCards
    /// reads it by index.
    /// </summary>
    List<BeanCardReward> rewards;
    /// <summary>
    /// The anonymous delegates capture a constant code, so reordering these lines changes nothing,
    /// but changing a number reroutes that button to another branch of OnNormalClick.
    /// </summary>
    void Start()
    {
        rewards = new List<BeanCardReward>();
        sdsBronze.onClick.AddListener(delegate
        {
            OnNormalClick(1);
        });
        sdsSilver.onClick.AddListener(delegate
        {
            OnNormalClick(2);
        });
        sdsGold.onClick.AddListener(delegate
        {
            OnNormalClick(3);
        });
        syBronze.onClick.AddListener(delegate
        {
            OnNormalClick(4);
        });
        sySilver.onClick.AddListener(delegate
        {
            OnNormalClick(5);
        });
        syGold.onClick.AddListener(delegate
        {
            OnNormalClick(6);
        });
        buyGod.onClick.AddListener(delegate
        {
            OnNormalClick(7);
        });
        once.onClick.AddListener(delegate
        {
            OnNormalClick(8);
        });
        tenGold.onClick.AddListener(delegate
        {
            OnNormalClick(9);
        });
        tenGod.onClick.AddListener(delegate
        {
            OnNormalClick(10);
        });
        skip.onClick.AddListener(delegate
        {
            OnNormalClick(11);
        }
        );
    }
    /// <summary>
    /// Polls a static flag rather than being called directly, so any code that sets
    /// Waiter.FLAG_REFRESH_SHOP gets the counters redrawn on the next frame. Clearing the flag
    /// first keeps the refresh to a single run per raise.
    /// </summary>
    void Update()
    {
        if (Waiter.FLAG_REFRESH_SHOP)
        {
            Waiter.FLAG_REFRESH_SHOP = false;
            // Clearing isGening here re-enables the shop buttons on the frame after any
            // OnNormalClick call, because that method always raises the flag.
            isGening = false;
            Refresh();
        }
    }
    void Refresh()
    {
        countSdsBronze.text = "" + BeanPlayer.SdsBronze;
        countSdsSilver.text = "" + BeanPlayer.SdsSilver;
        countSdsGold.text = "" + BeanPlayer.SdsGold;
        countSdsPurple.text = "" + BeanPlayer.SdsPurple;
        countSyBronze.text = "" + BeanPlayer.SyBronze;
        countSySilver.text = "" + BeanPlayer.SySilver;
        countSyGold.text = "" + BeanPlayer.SyGold;
        countSyPurple.text = "" + BeanPlayer.SyPurple;
    }

    /// <summary>
    /// Dispatches a shop button by code. Codes 1 to 6 cost 20, 30 or 40 of one counter and yield
    /// one card. Codes 8 to 10 draw one, ten or ten cards. Code 7 opens the god panel, and code 11
    /// buys skips. A branch whose balance check fails does nothing, but the refresh flags and the
    /// disconnect at the end still run.
    /// </summary>
    void OnNormalClick(int type)
    {
        if (isGening)
            return;

        isGening = true;
        switch (type)
        {
            case 1:
                // The counter is reduced before GenSds is called, and the remaining value is
                // passed along so GenSds can persist it. For example, SdsBronze 55 becomes 35 and
                // is written as "sds_bronze=35".
                if (BeanPlayer.SdsBronze >= 20)
                {
                    BeanPlayer.SdsBronze -= 20;
                    rewards.Clear();
                    BeanCardReward rew1 = new BeanCardReward();
                    // RandomId(0, 0) picks from the lowest Sds range; the pack type 1 picks the
                    // "sds_bronze=" column inside GenSds.
                    rew1.Role = GenSds(1, RandomId(0, 0), BeanPlayer.SdsBronze);
                    rew1.Type = BeanCardReward.CardType.RoleCard;
                    rewards.Add(rew1);
                    StartCoroutine(ShowCards());
                    AudioController.Get().PlayGetCard();
                }
                break;
            case 2:
                if (BeanPlayer.SdsSilver >= 30)
                {
                    BeanPlayer.SdsSilver -= 30;
                    rewards.Clear();
                    BeanCardReward rew2 = new BeanCardReward();
                    rew2.Role = GenSds(2, RandomId(0, 1), BeanPlayer.SdsSilver);
                    rew2.Type = BeanCardReward.CardType.RoleCard;
                    rewards.Add(rew2);
                    StartCoroutine(ShowCards());
                    AudioController.Get().PlayGetCard();
                }
                break;
            case 3:
                if (BeanPlayer.SdsGold >= 40)
                {
                    BeanPlayer.SdsGold -= 40;
                    rewards.Clear();
                    BeanCardReward rew3 = new BeanCardReward();
                    rew3.Role = GenSds(3, RandomId(0, 2), BeanPlayer.SdsGold);
                    rew3.Type = BeanCardReward.CardType.RoleCard;
                    rewards.Add(rew3);
                    StartCoroutine(ShowCards());
                    AudioController.Get().PlayGetCard();
                }
                break;
            case 4:
                if (BeanPlayer.SyBronze >= 20)
                {
                    BeanPlayer.SyBronze -= 20;
                    rewards.Clear();
                    BeanCardReward rew4 = new BeanCardReward();
                    // Same pattern as the Sds packs, but with which = 1 for the Sy id ranges and
                    // GenSy persisting the fragment counter.
                    rew4.Sy = GenSy(1, RandomId(1, 0), BeanPlayer.SyBronze);
                    rew4.Type = BeanCardReward.CardType.SyCard;
                    rewards.Add(rew4);
                    StartCoroutine(ShowCards());
                    AudioController.Get().PlayGetCard();
                }
                break;
            case 5:
                if (BeanPlayer.SySilver >= 30)
                {
                    BeanPlayer.SySilver -= 30;
                    rewards.Clear();
                    BeanCardReward rew5 = new BeanCardReward();
                    rew5.Sy = GenSy(2, RandomId(1, 1), BeanPlayer.SySilver);
                    rew5.Type = BeanCardReward.CardType.SyCard;
                    rewards.Add(rew5);
                    StartCoroutine(ShowCards());
                    AudioController.Get().PlayGetCard();
                }
                break;
            case 6:
                if (BeanPlayer.SyGold >= 40)
                {
                    BeanPlayer.SyGold -= 40;
                    rewards.Clear();
                    BeanCardReward rew6 = new BeanCardReward();
                    rew6.Sy = GenSy(3, RandomId(1, 2), BeanPlayer.SyGold);
                    rew6.Type = BeanCardReward.CardType.SyCard;
                    rewards.Add(rew6);
                    StartCoroutine(ShowCards());
                    AudioController.Get().PlayGetCard();
                }
                break;
            case 7:
                ShowGod();
                break;
            case 8:
                // The coin balance is only checked here; drawPoor performs the deduction and
                // persists it.
                if (BeanPlayer.Coins >= 200000)
                {
                    drawPoor();
                    AudioController.Get().PlayGetCard();
                }
                break;
            case 9:
                if (BeanPlayer.Crystals >= 249)
                {
                    drawRich();
                    AudioController.Get().PlayGetCard();
                }
                break;
            case 10:
                if (BeanPlayer.Crystals >= 999)
                {
                    drawMillions();
                    AudioController.Get().PlayGetCard();
                }
                break;
            case 11:
                // Buys 100 skips for 100 crystals and writes both new values in one player update,
                // so the two stay consistent in the database.
                if (BeanPlayer.Crystals >= 100)
                {
                    BeanPlayer.Skips += 100;
                    BeanPlayer.Crystals -= 100;
                    DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("skips=" + BeanPlayer.Skips + ",crystals=" + BeanPlayer.Crystals, BeanPlayer.Name));
                    Tip.Get().Show(null, "购买跳过次数成功，当前拥有跳过次数:" + BeanPlayer.Skips);
                }
                break;
        }
        // These run for every code, including failed balance checks and the panel-only code 7, so
        // the player and shop views always refresh after a click.
        Waiter.FLAG_REFRESH_PLAYER = true;
        Waiter.FLAG_REFRESH_SHOP = true;
        DBManager.Get().Disconnect(false);
    }






    /// <summary>
    /// Returns a random template id for a rarity tier. Here which is 0 for Sds and 1 for Sy, and
    /// type is the tier from 0 to 4. Random.Range with int arguments excludes the upper bound, so
    /// (182, 197) gives 182 to 196. Unknown tiers return 0, which GenSds and GenSy treat as no
    /// card.
    /// </summary>
    int RandomId(int which, int type)
    {
        switch (type)
        {
            case 0:
                if (which == 0)
                {
                    return Random.Range(182, 197);
                }
                else
                {
                    return Random.Range(175, 190);
                }
            case 1:
                if (which == 0)
                {
                    return Random.Range(155, 182);
                }
                else
                {
                    return Random.Range(148, 175);
                }
            case 2:
                if (which == 0)
                {
                    return Random.Range(115, 155);
                }
                else
                {
                    return Random.Range(121, 148);
                }
            case 3:
                if (which == 0)
                {
                    // Tier 3 first uses Data.IsIn(20, 100) to choose between a lower sub-range and
                    // an upper one.
                    if (Data.IsIn(20, 100))
                    {
                        return Random.Range(96, 103);
                    }
                    else
                    {
                        return Random.Range(103, 115);
                    }
                }
                else
                {
                    if (Data.IsIn(20, 100))
                    {
                        return Random.Range(96, 108);
                    }
                    else
                    {
                        return Random.Range(108, 121);
                    }
                }
            // For tier 4 the Sds and Sy ranges are far apart from the lower tiers and return
            // early, without falling through to the final return 0.
            case 4:
                if (which == 0)
                {
                    return Random.Range(301, 305);
                }
                return Random.Range(201, 203);
            default:
                break;
        }
        return 0;
    }

    /// <summary>
    /// Creates one owned Sds from the template roleId, inserts it into the player's database, and
    /// adds it to RoleManager.ArrayFree. If soulCount is given, it also persists that counter under
    /// the column chosen by type (1 to 4). The default -1, used by the draw methods, skips that
    /// write, so type is then unused.
    /// </summary>
    BeanRole GenSds(int type, int roleId, int soulCount = -1)
    {
        Debug.Log("genSds roleId = " + roleId);
        // An id of 0 comes from RandomId's default case, and returning null here leaves the reward
        // without a role.
        if (roleId == 0)
            return null;
        BeanRole data = null;
        string[] type2soulType = { string.Empty, "sds_bronze=", "sds_silver=", "sds_gold=", "sds_purple=" };
        if (soulCount != -1) DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO(type2soulType[type] + soulCount, BeanPlayer.Name));
        data = (BeanRole)Tools.CloneObject(RoleManager.OriginRole[roleId]);
        // Quality is rolled between the template's min and max.
        data.Quality_curr = UnityEngine.Random.Range(data.Quality_min, data.Quality_max);
        // The value returned by the insert becomes the Guid that identifies this specific card.
        data.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sds", data.ToString()));
        if (data.Get == 0)
        {
            DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("get=1", data.Id));
        }
        RoleManager.ArrayFree.Add(data);
        // A failure inside UpdateTj is discarded so that the card is still listed, sorted and
        // returned.
        try
        {
            UpdateTj(data, null);
        }
        catch
        {

        }

        // The list is re-sorted after every add so that views reading ArrayFree see it in
        // SdsComparer.sortSds order; the flags tell those views to rebuild.
        RoleManager.ArrayFree.Sort(SdsComparer.sortSds);
        Waiter.FLAG_REFRESH_CARD_SDS = true;
        Waiter.FLAG_REFRESH_ON_SDS = true;
        return data;
    }

    /// <summary>
    /// Sy counterpart of GenSds. It writes the fragment counter selected by type when fragCount is
    /// not -1, inserts into origin_sy, adds to SyManager.ArrayFree and keeps that list sorted.
    /// </summary>
    BeanSy GenSy(int type, int syId, int fragCount = -1)
    {
        Debug.Log("genSy syId = " + syId);
        if (syId == 0)
            return null;
        BeanSy data = null;
        string[] type2fragType = { string.Empty, "sy_bronze=", "sy_silver=", "sy_gold=", "sy_purple=" };
        if (fragCount != -1) DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO(type2fragType[type] + fragCount, BeanPlayer.Name));
        data = (BeanSy)Tools.CloneObject(SyManager.OriginSy[syId]);
        data.Quality_curr = UnityEngine.Random.Range(data.Quality_min, data.Quality_max);
        data.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sy", data.ToString()));
        if (data.Get == 0)
        {
            DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SY_INFO("get=1", data.Id));
        }
        SyManager.ArrayFree.Add(data);
        try
        {
            UpdateTj(null, data);
        }
        catch
        {

        }
        SyManager.ArrayFree.Sort(SdsComparer.sortSy);
        Waiter.FLAG_REFRESH_CARD_SY = true;
        Waiter.FLAG_REFRESH_ON_SY = true;
        return data;
    }

    /// <summary>
    /// Adds one free copy of the Qhs qhsId and persists its Count. Ids outside 1 to 50 change
    /// nothing and return 1, so callers can still index QhsAll with the result.
    /// </summary>
    int GenQhs(int qhsId)
    {
        Debug.Log("genQhs qhsId = " + qhsId);
        if (qhsId < 1 || qhsId > 50)
            return 1;
        QhsManager.QhsAll[qhsId].Free++;
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_QHS_INFO(QhsManager.QhsAll[qhsId].Count, qhsId));
        Waiter.FLAG_REFRESH_CARD_QHS = true;
        Waiter.FLAG_REFRESH_ON_QHS = true;
        Waiter.FLAG_REFRESH_MAIN_COMBINE = true;
        return qhsId;
    }

    /// <summary>
    /// Marks the template of a newly obtained role or Sy as obtained, both in memory and in the
    /// origin database, only the first time. Either argument may be null to skip that half.
    /// </summary>
    void UpdateTj(BeanRole role, BeanSy sy)
    {
        if (role != null && RoleManager.OriginRole[role.Id].Get == 0)
        {
            RoleManager.OriginRole[role.Id].Get = 1;
            DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_ORIGIN("get=1", role.Id + ""));
            Waiter.FLAG_REFRESH_TJ_SDS = true;
        }
        if (sy != null && SyManager.OriginSy[sy.Id].Get == 0)
        {
            SyManager.OriginSy[sy.Id].Get = 1;
            DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SY_ORIGIN("get=1", sy.Id));
            Waiter.FLAG_REFRESH_TJ_SY = true;
        }
    }

    /// <summary>
    /// Single coin draw: it deducts 200000 coins, persists the balance, then generates one reward,
    /// which ShowCards shows on the single-card panel.
    /// </summary>
    void drawPoor()
    {
        rewards.Clear();
        BeanPlayer.Coins -= 200000;
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("coins=" + BeanPlayer.Coins, BeanPlayer.Name));
        rewards.Add(GenReward());
        StartCoroutine(ShowCards());
    }

    /// <summary>
    /// Ten-card crystal draw for 249 crystals; each of the ten cards is rolled independently
    /// through GenReward.
    /// </summary>
    void drawRich()
    {
        rewards.Clear();
        BeanPlayer.Crystals -= 249;
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("crystals=" + BeanPlayer.Crystals, BeanPlayer.Name));
        for (int i = 0; i < 10; i++)
        {
            rewards.Add(GenReward());
        }
        StartCoroutine(ShowCards());
    }


    /// <summary>
    /// Premium ten-card draw for 999 crystals. The first card always comes from tier 2 (an Sds or
    /// an Sy chosen by a coin flip), and the other nine use GenReward like drawRich.
    /// </summary>
    void drawMillions()
    {
        rewards.Clear();
        BeanPlayer.Crystals -= 999;
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("crystals=" + BeanPlayer.Crystals, BeanPlayer.Name));
        BeanCardReward gold = new BeanCardReward();
        if (Random.Range(0, 2) == 0)
        {
            gold.Type = BeanCardReward.CardType.RoleCard;
            gold.Role = GenSds(0, RandomId(0, 2));
        }
        else
        {
            gold.Type = BeanCardReward.CardType.SyCard;
            gold.Sy = GenSy(1, RandomId(1, 2));
        }
        rewards.Add(gold);
        for (int i = 0; i < 9; i++)
        {
            rewards.Add(GenReward());
        }
        StartCoroutine(ShowCards());
    }

    /// <summary>
    /// Rolls one card through a cascade of Data.IsIn checks, where each check is reached only if
    /// the one before failed. The first success gives a tier-2 card, the second a tier-4 card and
    /// the third a tier-1 card. If none succeeds, the card is a Qhs. Random.Range(0, 2) returns 0
    /// or 1, so each branch chooses Sds or Sy with a coin flip.
    /// </summary>
    BeanCardReward GenReward()
    {
        BeanCardReward card = new BeanCardReward();
        if (Data.IsIn(5, 100))
        {
            // gold
            if (Random.Range(0, 2) == 0)
            {
                card.Type = BeanCardReward.CardType.RoleCard;
                card.Role = GenSds(3, RandomId(0, 2));
            }
            else
            {
                card.Type = BeanCardReward.CardType.SyCard;
                card.Sy = GenSy(3, RandomId(1, 2));
            }
        }
        else if (Data.IsIn(40, 100))
        {
            if (Random.Range(0, 2) == 0)
            {
                card.Type = BeanCardReward.CardType.RoleCard;
                card.Role = GenSds(0, RandomId(0, 4));
            }
            else
            {
                card.Type = BeanCardReward.CardType.SyCard;
                card.Sy = GenSy(0, RandomId(1, 4));
            }
        }
        else if (Data.IsIn(20, 100))
        {
            if (Random.Range(0, 2) == 0)
            {
                card.Type = BeanCardReward.CardType.RoleCard;
                card.Role = GenSds(0, RandomId(0, 1));
            }
            else
            {
                card.Type = BeanCardReward.CardType.SyCard;
                card.Sy = GenSy(0, RandomId(1, 1));
            }
        }
        else
        {
            card.Type = BeanCardReward.CardType.Qhs;
            // Random.Range(1, 20) yields 1 to 19, always inside GenQhs's accepted 1 to 50, so the
            // returned id is the drawn one.
            card.Qhs = QhsManager.QhsAll[GenQhs(Random.Range(1, 20))];
        }
        return card;
    }

    /// <summary>
    /// Plays the rewards list from index onward. Index 0 opens the panel: a lone reward fills the
    /// single-card view, while several rewards switch to the multi view. Each later card is
    /// instantiated, tweened in from double scale over 0.3 s, and followed by a 0.4 s wait.
    /// Yielding the nested ShowCards makes Unity run it before this one resumes, so cards appear
    /// one by one.
    /// </summary>
    IEnumerator ShowCards(int index = 0)
    {
        if (index >= rewards.Count)
        {
            yield break;
        }

        var rew = rewards[index];
        // Only the multi-card path reaches index > 0, because the single-card branch never
        // recurses.
        if (index > 0)
        {
            GameObject prefab = GameObject.Instantiate(rewardPrefab, rewardParent);
            FightRewardItem fri = prefab.GetComponent<FightRewardItem>();
            fri.SetData(rew);
            prefab.transform.DOScale(2, 0.3f).From();
            yield return new WaitForSeconds(0.4f);
            yield return ShowCards(++index);
        }
        else
        {
            rewardPanel.SetActive(true);
            if (rewards.Count == 1)
            {
                singlePanel.SetActive(true);
                multyPanel.SetActive(false);
                // RoleSoul and SyPart rewards leave the single view showing whatever the previous
                // draw set.
                switch (rew.Type)
                {
                    case BeanCardReward.CardType.RoleCard:
                        singleBg.sprite = Utils.LoadSprite(Consts.CARD2_BG(rew.Role.Type));
                        singleBody.sprite = Utils.LoadSprite(Consts.CARD_ROLE(rew.Role.Id));
                        singleName.text = rew.Role.Name;
                        break;
                    case BeanCardReward.CardType.RoleSoul:
                        break;
                    case BeanCardReward.CardType.SyCard:
                        singleBg.sprite = Utils.LoadSprite(Consts.CARD2_BG(rew.Sy.Type));
                        singleBody.sprite = Utils.LoadSprite(Consts.CARD_SY(rew.Sy.Id));
                        singleName.text = rew.Sy.Name;
                        break;
                    case BeanCardReward.CardType.SyPart:
                        break;
                    case BeanCardReward.CardType.Qhs:
                        singleBg.sprite = Utils.LoadSprite(Consts.CARD_BG_2(rew.Qhs.Type));
                        singleBody.sprite = Utils.LoadSprite(Consts.CARD_QHS(rew.Qhs.Id));
                        singleName.text = rew.Qhs.Name;
                        break;
                }
            }
            else
            {
                singlePanel.SetActive(false);
                multyPanel.SetActive(true);
                GameObject prefab = GameObject.Instantiate(rewardPrefab, rewardParent);
                FightRewardItem fri = prefab.GetComponent<FightRewardItem>();
                fri.SetData(rew);
                prefab.transform.DOScale(2, 0.3f).From();
                yield return new WaitForSeconds(0.4f);
                yield return ShowCards(++index);
            }
        }
    }

    /// <summary>
    /// Closes the reward panel. Children are destroyed from the last index down so the loop's
    /// indices stay valid. StopAllCoroutines halts a ShowCards chain still in progress, so no more
    /// cards are spawned after the close.
    /// </summary>
    public void OnRewardPanelClick()
    {
        for (int i = rewardParent.childCount - 1; i >= 0; i--)
        {
            Destroy(rewardParent.GetChild(i).gameObject);
        }
        StopAllCoroutines();
        rewardPanel.SetActive(false);
        isGening = false;
    }

    public void OnGodBackClick()
    {
        godPanel.SetActive(false);
    }

    /// <summary>
    /// Opens the god shop. On first use it lists every Sds template of type 4 that has a Cost. The
    /// isEventEmpty check stops OnGodBuyClick from being subscribed twice to the same item.
    /// </summary>
    void ShowGod()
    {
        if (!godHasInit)
        {
            godHasInit = true;
            soulIcon.sprite = Utils.LoadSprite("homeImage/ico_money_s4");
            soulCount.text = "" + BeanPlayer.SdsPurple;
            foreach (var origin in RoleManager.OriginRole.Values)
            {
                if (origin.Type == 4 && !string.IsNullOrEmpty(origin.Cost))
                {
                    BeanCardReward rew = new BeanCardReward();
                    rew.Role = origin;
                    GameObject itemPrefab = GameObject.Instantiate(godPrefab, godParent);
                    var itemGod = itemPrefab.GetComponent<ItemGodBuy>();
                    itemGod.SetData(rew);
                    if (itemGod.isEventEmpty())
                    {
                        itemGod.OnItemClick += OnGodBuyClick;
                    }
                }
            }
            godParent.GetComponent<ScrollRectHeightController>().SetHeight(godParent.childCount);
        }

        godPanel.SetActive(true);
        godParent.gameObject.SetActive(true);
        syParent.gameObject.SetActive(false);
        // The toggle listeners are removed before they are added again, because ShowGod runs on
        // every open and would otherwise stack duplicate handlers.
        sdsToggle.onValueChanged.RemoveAllListeners();
        syToggle.onValueChanged.RemoveAllListeners();
        sdsToggle.onValueChanged.AddListener(selected =>
        {
            if (selected)
            {
                godParent.gameObject.SetActive(true);
                syParent.gameObject.SetActive(false);
                soulIcon.sprite = Utils.LoadSprite("homeImage/ico_money_s4");
                soulCount.text = "" + BeanPlayer.SdsPurple;
                godScroll.content = godParent.GetComponent<RectTransform>();
            }
        });
        // The Sy list is built lazily the first time its toggle is selected, and godScroll is
        // pointed at whichever list is visible.
        syToggle.onValueChanged.AddListener(selected =>
        {
            if (selected)
            {
                soulIcon.sprite = Utils.LoadSprite("homeImage/ico_money_p4");
                soulCount.text = "" + BeanPlayer.SyPurple;
                godParent.gameObject.SetActive(false);
                syParent.gameObject.SetActive(true);
                godScroll.content = syParent.GetComponent<RectTransform>();
                if (!syHasInit)
                {
                    syHasInit = true;
                    foreach (var origin in SyManager.OriginSy.Values)
                    {
                        if (origin.Type == 4)
                        {
                            BeanCardReward rew = new BeanCardReward();
                            rew.Sy = origin;
                            GameObject itemPrefab = GameObject.Instantiate(syPrefab, syParent);
                            var itemGod = itemPrefab.GetComponent<ItemGodBuy>();
                            itemGod.SetData(rew);
                            if (itemGod.isEventEmpty())
                            {
                                itemGod.OnItemClick += OnGodSyBuyClick;
                            }
                        }
                    }
                    syParent.GetComponent<ScrollRectHeightController>().SetHeight(syParent.childCount);
                }
            }
        });
    }

    /// <summary>
    /// Buys the Sds template args.arg2 with purple Sds. The arg1 value of 0 marks an Sds item and
    /// the Sy handler expects 1, so any other value shows a retry tip instead. If the balance is
    /// short, it returns without any message.
    /// </summary>
    void OnGodBuyClick(object sender, MyArgs args)
    {
        Debug.Log("buy a god, id is " + args.arg1);
        if (args.arg1 != 0)
        {
            Tip.Get().Show(null, "卡牌丢失了~请重试");
            return;
        }

        BeanRole role = (BeanRole)Tools.CloneObject(RoleManager.OriginRole[args.arg2]);
        // ShowGod lists only templates with a non-empty Cost, and that value is parsed here as an
        // int.
        int cost = int.Parse(role.Cost);
        if (BeanPlayer.SdsPurple < cost)
        {
            return;
        }

        AudioController.Get().PlayGetCard();
        // The balance is deducted and persisted before the card is inserted, and the panel label
        // is updated immediately because Refresh does not touch it.
        BeanPlayer.SdsPurple -= cost;
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("sds_purple=" + BeanPlayer.SdsPurple, BeanPlayer.Name));
        role.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sds", role.ToString()));
        UpdateTj(role, null);
        soulIcon.sprite = Utils.LoadSprite("homeImage/ico_money_s4");
        soulCount.text = "" + BeanPlayer.SdsPurple;

        rewards.Clear();
        BeanCardReward gold = new BeanCardReward();
        gold.Type = BeanCardReward.CardType.RoleCard;
        gold.Role = role;
        rewards.Add(gold);
        StartCoroutine(ShowCards());

        RoleManager.ArrayFree.Add(role);
        RoleManager.ArrayFree.Sort(SdsComparer.sortSds);
        Waiter.FLAG_REFRESH_CARD_SDS = true;
        Waiter.FLAG_REFRESH_ON_SDS = true;
        // Raising FLAG_REFRESH_SHOP makes Update redraw the counters and clear isGening on the
        // next frame.
        Waiter.FLAG_REFRESH_SHOP = true;
    }

    /// <summary>
    /// Sy counterpart of OnGodBuyClick. It accepts only items tagged with arg1 = 1, spends purple
    /// Sy, persists the balance, inserts the Sy and shows it as a single reward.
    /// </summary>
    void OnGodSyBuyClick(object sender, MyArgs args)
    {
        if (args.arg1 != 1)
        {
            Tip.Get().Show(null, "卡牌丢失了~请重试");
            return;
        }

        BeanSy sy = (BeanSy)Tools.CloneObject(SyManager.OriginSy[args.arg2]);
        int cost = int.Parse(sy.Cost);
        if (BeanPlayer.SyPurple < cost)
        {
            return;
        }

        AudioController.Get().PlayGetCard();
        BeanPlayer.SyPurple -= cost;
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("sy_purple=" + BeanPlayer.SyPurple, BeanPlayer.Name));
        sy.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sy", sy.ToString()));
        UpdateTj(null, sy);

        soulIcon.sprite = Utils.LoadSprite("homeImage/ico_money_p4");
        soulCount.text = "" + BeanPlayer.SyPurple;
        rewards.Clear();
        BeanCardReward gold = new BeanCardReward();
        gold.Type = BeanCardReward.CardType.SyCard;
        gold.Sy = sy;
        rewards.Add(gold);
        StartCoroutine(ShowCards());

        SyManager.ArrayFree.Add(sy);
        SyManager.ArrayFree.Sort(SdsComparer.sortSy);
        Waiter.FLAG_REFRESH_CARD_SY = true;
        Waiter.FLAG_REFRESH_ON_SY = true;
        Waiter.FLAG_REFRESH_SHOP = true;
    }
}
