/*
 * Drives a card upgrade screen with two panels: a level panel, where other free cards are picked
 * as material to feed experience into one role, and a quality panel, where coins or crystals raise
 * the role's current quality toward its maximum. SetData supplies the role. Show paints it and
 * rebuilds the paged material grid through ShowMaterial. OnItemClick previews the level gain in
 * tempLv and expSum, and OnUpdateClick commits it. Each committing handler writes to the player
 * and origin databases and then raises Waiter flags. Update polls one of those flags to redraw
 * this screen a frame later behind the loading overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SdsUpdateController : MonoBehaviour
{

    private enum State
    {
        Level,
        Quality
    }

    /// <summary>
    /// Set in Awake, so the last awoken instance wins and Get returns null before any Awake has
    /// run.
    /// </summary>
    private static SdsUpdateController instance;
    public GameObject panelUpdate;
    public GameObject panelQuality;
    public Text sdsName;
    public Text lv;
    public Image role_bg;
    public Image role_border;
    public Image role_face;
    public Image[] stars;
    public Slider exp;
    public Text damage;
    public Text xyz;
    public Text quality_curr;
    public Text quality_max;
    public Text cost;
    public Button btnSwitch;
    public Button update;
    public Button tapCoin;
    public Button tapCrystal;
    public Transform parent;
    public Text empty;
    public GameObject materialFab;
    public Text useCoin;
    public Text useCrystal;
    public GameObject goder;
    private State state = State.Level;
    /// <summary>
    /// Free roles except the one being upgraded; positions in this list are the absolute indices
    /// that page items and selectedSds use.
    /// </summary>
    private List<BeanRole> cardList;
    /// <summary>
    /// Keyed by absolute index in cardList, not by child index, so a key stays valid only until the
    /// list is rebuilt.
    /// </summary>
    private Dictionary<int, BeanRole> selectedSds;
    private BeanRole role;
    /// <summary>
    /// Preview experience inside tempLv; it starts at role.Exp and is written back to the role only
    /// by OnUpdateClick.
    /// </summary>
    private int expSum = 0;
    private int tempLv;
    /// <summary>
    /// Coins the current selection would cost, recomputed on every item click.
    /// </summary>
    private int costCoinTemp;
    private int qualityCostCoins;
    private int qualityCostCrystals;
    public Button mPre;
    public Button mNext;
    public Text mCurrPage;
    /// <summary>
    /// Zero-based page index, clamped by ShowMaterial when the list shrinks.
    /// </summary>
    public int mPageIndex;
    public static SdsUpdateController Get()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public void SetData(BeanRole role)
    {
        this.role = role;
    }

    void Update()
    {
        // The flag is cleared before the coroutine starts, so one raise yields one redraw.
        if (Waiter.FLAG_REFRESH_UPDATE_SDS)
        {
            Waiter.FLAG_REFRESH_UPDATE_SDS = false;
            StartCoroutine(RefreshView());
        }
    }

    public void Finish()
    {
        this.gameObject.SetActive(false);
        MaskController.Get().Menu4 = false;
        // Keys are absolute indices, and the remainder by the page size gives the matching child
        // on the current page.
        foreach (int i in selectedSds.Keys)
        {
            parent.GetChild(i % (Consts.COUNT_ITEM_PAGE_PER * 2)).GetComponent<ItemSdsLevelUp>().selectedFlag.gameObject.SetActive(false);
        }
        selectedSds.Clear();
        expSum = 0;
    }

    void Show()
    {
        switch (state)
        {
            case State.Level:
                panelUpdate.SetActive(true);
                panelQuality.SetActive(false);
                break;
            case State.Quality:
                panelUpdate.SetActive(false);
                panelQuality.SetActive(true);
                break;
        }
        sdsName.text = role.Name;
        role_bg.sprite = Utils.LoadSprite(Consts.CARD_BG(role.Type));
        role_border.sprite = Utils.LoadSprite(Consts.CARD_BG_0(role.Type));
        role_face.sprite = Utils.LoadSprite(Consts.CARD_ROLE_BODY(role.Id));
        if (role.Star >= 5)
        {
            goder.SetActive(true);
        }
        else
        {
            goder.SetActive(false);
        }
        Utils.ShowStars(stars, role.Star);
        // Resets the preview to the stored values; ShowMaterial also empties selectedSds, so any
        // uncommitted selection is dropped on each Show.
        expSum = role.Exp;
        tempLv = role.Lv;
        exp.maxValue = Data.Exp2Up(role.Lv, role.Type);
        exp.value = role.Exp;
        lv.text = "LV " + role.Lv;
        cost.text = "0";
        int[] d = Data.RoleData(role, null, null, true);
        damage.text = string.Format("{0} {1} - {2}", Consts.TEXT_RICH_COLOR("战斗力:", Consts.COLOR_RED), d[0] + "", d[1] + "");
        xyz.text = string.Format("{0}{1}% 爆 {2}%伤", Consts.TEXT_RICH_COLOR("小宇宙:", Consts.COLOR_RED), (d[2] / 10f).ToString("0.0"), (d[3] / 10f).ToString("0.0"));
        quality_curr.text = "卡牌品质 " + role.Quality_curr;
        quality_max.text = "最高品质 " + role.Quality_max;
        if (role.Quality_curr == role.Quality_max)
        {
            qualityCostCoins = 0;
        }
        else
        {
            // For example, current 3, minimum 2 and type 2 give (3 - 2 + 1) * 2 * 400 = 1600
            // coins.
            qualityCostCoins = (role.Quality_curr - role.Quality_min + 1) * role.Type * 400;
        }
        // For example, maximum 5, current 3 and type 2 give 4 crystals; this is 0 once the role is
        // at its maximum.
        qualityCostCrystals = (role.Quality_max - role.Quality_curr) * role.Type;
        useCoin.text = qualityCostCoins + "";
        useCrystal.text = qualityCostCrystals + "";
        if (qualityCostCoins > BeanPlayer.Coins)
        {
            useCoin.color = Color.red;
        }
        else
        {
            useCoin.color = Color.white;
        }
        if (qualityCostCrystals > BeanPlayer.Crystals)
        {
            useCrystal.color = Color.red;
        }
        else
        {
            useCrystal.color = Color.white;
        }
        // Listeners are removed before adding, because Show runs many times and each run would
        // otherwise add another handler.
        btnSwitch.onClick.RemoveAllListeners();
        btnSwitch.onClick.AddListener(() =>
        {
            OnSwitchClick();
        });
        tapCoin.onClick.RemoveAllListeners();
        tapCoin.onClick.AddListener(() =>
        {
            OnCoinClick();
        });
        tapCrystal.onClick.RemoveAllListeners();
        tapCrystal.onClick.AddListener(() =>
        {
            OnCrystalClick();
        });
        update.onClick.RemoveAllListeners();
        update.onClick.AddListener(() =>
        {
            OnUpdateClick();
        });
        ShowMaterial();
    }

    private void ShowMaterial()
    {
        // The grid is only built for the level panel, which is why OnSwitchClick calls Show again
        // when it switches back to that panel.
        if (!panelUpdate.activeSelf)
        {
            return;
        }
        if (cardList == null)
        {
            cardList = new List<BeanRole>();
        }
        else
        {
            cardList.Clear();
        }
        cardList.AddRange(RoleManager.ArrayFree);
        if (selectedSds == null)
        {
            selectedSds = new Dictionary<int, BeanRole>();
        }
        else
        {
            selectedSds.Clear();
        }
        // The loop breaks right after Remove, because changing a List while a foreach enumerates
        // it throws on the next step.
        foreach (BeanRole card in cardList)
        {
            if (card.Guid == this.role.Guid)
            {
                cardList.Remove(card);
                break;
            }
        }
        // Steps back while the page would start past the end. With an empty list, index 0 fails
        // the test, so it drops to -1 and stops; the next line clamps it to 0.
        while (cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER * 2 <= 0)
        {
            mPageIndex--;
        }
        mPageIndex = mPageIndex < 0 ? 0 : mPageIndex;
        // Shows page, page count and total. Integer division makes (count - 1) / pageSize + 1 give
        // 1 page for an empty list, since -1 divided by a page size of 2 or more is 0.
        mCurrPage.text = string.Format("{0}/{1} ({2})", mPageIndex + 1, (cardList.Count - 1) / (Consts.COUNT_ITEM_PAGE_PER * 2) + 1, cardList.Count);
        // Number of items on this page: a full page, or whatever is left after the earlier pages.
        int show = cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER * 2 > Consts.COUNT_ITEM_PAGE_PER * 2 ? Consts.COUNT_ITEM_PAGE_PER * 2 : cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER * 2;
        int i = 0;
        for (int j = 0; j < show; j++)
        {
            GameObject go;
            // Existing children are reused and only missing ones are created, so only new objects
            // get a name.
            if (parent.childCount <= i)
            {
                go = Instantiate(materialFab, parent);
                go.name = j + "";
            }
            else
            {
                go = parent.GetChild(i).gameObject;
            }
            int pos = Consts.COUNT_ITEM_PAGE_PER * 2 * mPageIndex + j;
            ItemSdsLevelUp item = go.GetComponent<ItemSdsLevelUp>();
            item.SetData(cardList[pos], pos, false);
            // Reused items keep their subscription, so the handler is attached only when none is
            // present yet.
            if (item.isEventEmpty())
                item.onItemClick += OnItemClick;
            i++;
        }
        // The index is counted down explicitly instead of rereading childCount, because Destroy
        // removes objects only at the end of the frame.
        for (int j = parent.childCount; j > show; )
        {
            Destroy(parent.GetChild(--j).gameObject);
        }
        empty.gameObject.SetActive(show == 0);
        parent.GetComponent<ScrollRectHeightController>().SetHeight(show);
    }

    private void OnSwitchClick()
    {
        if (state == State.Level)
        {
            state = State.Quality;
            panelQuality.SetActive(true);
            panelUpdate.SetActive(false);
            // Moving to quality does not call Show, because Show has already filled in the quality
            // panel values.
            btnSwitch.image.sprite = Utils.LoadSprite("cardImage/button_update");
        }
        else
        {
            state = State.Level;
            panelQuality.SetActive(false);
            panelUpdate.SetActive(true);
            btnSwitch.image.sprite = Utils.LoadSprite("cardImage/button_upsort");
            Show();
        }
    }

    private void OnCoinClick()
    {
        Debug.Log("onCoinClick");
        if (role.Quality_curr >= role.Quality_max)
        {
            return;
        }
        if (qualityCostCoins > BeanPlayer.Coins)
        {
            return;
        }
        // The integer overload excludes the upper bound, so this yields 1 or 2. The next line caps
        // it: current 4 and maximum 5 with a roll of 2 give 5.
        int rand = Random.Range(1, 3);
        rand = role.Quality_curr + rand > role.Quality_max ? role.Quality_max : role.Quality_curr + rand;
        role.Quality_curr = rand;
        BeanPlayer.Coins -= qualityCostCoins;
        if (SDSDetailController.GetInstance() != null)
        {
            SDSDetailController.GetInstance().SetData(SDSDetailController.GetInstance().route, role);
        }
        // The new quality goes to the player database and the coin total goes to the origin
        // database, before the shared connection is dropped.
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("quality_curr=" + rand, role.Guid));
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("coins=" + BeanPlayer.Coins, BeanPlayer.Name));
        DBManager.Get().Disconnect(false);
        Waiter.FLAG_REFRESH_PLAYER = true;
        Waiter.FLAG_REFRESH_UPDATE_SDS = true;
        if (role.Equipe > 0)
        {
            Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;
        }
        Waiter.FLAG_REFRESH_CARD_SDS = true;
        Waiter.FLAG_REFRESH_CARD_ZR = true;
        Waiter.FLAG_REFRESH_ON_SDS = true;
    }

    private void OnCrystalClick()
    {
        Debug.Log("onCrystalCLick");
        if (role.Quality_curr >= role.Quality_max)
        {
            return;
        }
        if (qualityCostCrystals > BeanPlayer.Crystals)
        {
            return;
        }
        // Unlike the coin route, crystals always jump straight to the maximum quality.
        int rand = role.Quality_max;
        role.Quality_curr = rand;
        BeanPlayer.Crystals -= qualityCostCrystals;
        if (SDSDetailController.GetInstance() != null)
        {
            SDSDetailController.GetInstance().SetData(SDSDetailController.GetInstance().route, role);
        }
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("quality_curr=" + rand, role.Guid));
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("crystals=" + BeanPlayer.Crystals, BeanPlayer.Name));
        DBManager.Get().Disconnect(false);
        Waiter.FLAG_REFRESH_PLAYER = true;
        if (role.Equipe > 0)
        {
            Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;
        }
        Waiter.FLAG_REFRESH_UPDATE_SDS = true;
        Waiter.FLAG_REFRESH_CARD_SDS = true;
        Waiter.FLAG_REFRESH_CARD_ZR = true;
        Waiter.FLAG_REFRESH_IMPROVE_SDS = true;
    }

    private void OnUpdateClick()
    {
        Debug.Log("onUpdateClick");
        if (selectedSds == null || selectedSds.Count == 0)
        {
            return;
        }
        if (costCoinTemp > BeanPlayer.Coins)
        {
            return;
        }
        string guid = string.Empty;
        // Gathers the consumed guids into one comma-separated list for a single delete, and
        // removes each consumed card from the shared free list.
        foreach (int i in selectedSds.Keys)
        {
            guid += selectedSds[i].Guid;
            guid += ",";
            RoleManager.ArrayFree.Remove(selectedSds[i]);
        }
        // Commits the preview that OnItemClick built up.
        role.Lv = tempLv;
        role.Exp = expSum;
        BeanPlayer.Coins -= costCoinTemp;
        selectedSds.Clear();
        // Drops the trailing comma added after the last guid.
        guid = guid.TrimEnd(',');
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteDelete(SqliteCmd.SQL_DELETE_ROLE(guid));
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("lv=" + tempLv + ",exp=" + expSum, role.Guid));
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("coins=" + BeanPlayer.Coins, BeanPlayer.Name));
        DBManager.Get().Disconnect(false);
        if (SDSDetailController.GetInstance() != null)
        {
            SDSDetailController.GetInstance().SetData(SDSDetailController.GetInstance().route, role);
        }
        Waiter.FLAG_REFRESH_UPDATE_SDS = true;
        Waiter.FLAG_REFRESH_CARD_SDS = true;
        Waiter.FLAG_REFRESH_IMPROVE_SDS = true;
        Waiter.FLAG_REFRESH_ON_SDS = true;
        Waiter.FLAG_REFRESH_CARD_ZR = true;
        Waiter.FLAG_REFRESH_PLAYER = true;
        if (role.Equipe > 0)
        {
            Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;
        }
    }

    void OnItemClick(object sender, MyArgs args)
    {
        // arg1 is an absolute index into cardList, so it is reduced by the page size to find the
        // child on screen.
        ItemSdsLevelUp item = parent.GetChild(args.arg1 % (Consts.COUNT_ITEM_PAGE_PER * 2)).GetComponent<ItemSdsLevelUp>();
        BeanRole card = cardList[args.arg1];
        // arg2 of 0 adds the card to the selection; any other value removes it.
        if (args.arg2 == 0)
        {
            // A selection holds at most 10 cards, and none can be added once the preview level has
            // reached the cap for this type and star.
            if (selectedSds.Count >= 10)
            {
                Tip.Get().Show(null, "一次最多选择10张卡牌", null, null);
                return;
            }
            if (tempLv >= Utils.CardLvMax(role.Type, role.Star))
            {
                Tip.Get().Show(null, "卡牌已达到最高等级", null, null);
                return;
            }
            item.SetData(card, args.arg1, true);
            selectedSds.Add(args.arg1, card);
            expSum += cardList[args.arg1].Exp_now;
            // Carries whole levels over. For example, with 80 experience, a 100 threshold and a
            // card worth 50, the sum is 130, so one level is gained and 30 remains.
            while (expSum >= Data.Exp2Up(tempLv, role.Type) && tempLv < Utils.CardLvMax(role.Type, role.Star))
            {
                expSum -= Data.Exp2Up(tempLv, role.Type);
                tempLv++;
                lv.text = "LV " + tempLv;
                exp.maxValue = Data.Exp2Up(tempLv, role.Type);
            }
            levelUp(tempLv);
            exp.value = expSum;
        }
        else
        {
            item.SetData(card, args.arg1, false);
            selectedSds.Remove(args.arg1);
            expSum -= card.Exp_now;
            // Reverses the carry. Removing that 50 from 30 gives -20, so the level drops by one
            // and the sum becomes -20 + 100 = 80 again.
            while (expSum < 0)
            {
                tempLv--;
                lv.text = "LV " + tempLv;
                expSum += Data.Exp2Up(tempLv, role.Type);
                exp.maxValue = Data.Exp2Up(tempLv, role.Type);
            }
            levelUp(tempLv);
            exp.value = expSum;
        }
        // For example, 3 selected cards on a type 2 role cost 3 * 2 * 200 = 1200 coins.
        costCoinTemp = selectedSds.Count * role.Type * 200;
        cost.text = costCoinTemp + "";
        if (costCoinTemp > BeanPlayer.Coins)
        {
            cost.color = Color.red;
        }
        else
        {
            cost.color = Color.white;
        }
    }

    private void levelUp(int lvUp)
    {
        // Works on a clone, so previewing stats at a higher level never changes the real role.
        BeanRole temp = (BeanRole)Tools.CloneObject(role);
        temp.Lv = lvUp;
        int[] d = Data.RoleData(temp, null, null, true);
        damage.text = string.Format("{0} {1} - {2}", Consts.TEXT_RICH_COLOR("战斗力:", Consts.COLOR_RED), d[0] + "", d[1] + "");
        xyz.text = string.Format("{0}{1}% 爆 {2}%伤", Consts.TEXT_RICH_COLOR("小宇宙:", Consts.COLOR_RED), (d[2] / 10f).ToString("0.0"), (d[3] / 10f).ToString("0.0"));
    }

    IEnumerator RefreshView()
    {
        // The overlay stays up while AsyncThread waits a frame and redraws.
        Loading.Get().Show();
        yield return StartCoroutine(AsyncThread());
        Loading.Get().Hide();
    }

    IEnumerator AsyncThread()
    {
        // Yields one frame before Show runs.
        yield return null;
        Show();
    }

    public void OnPreClick()
    {
        if (mPageIndex > 0)
        {
            mPageIndex--;
            Show();
        }
    }

    public void OnNextClick()
    {
        // Dividing by the per-page constant and then by 2 gives the same last page index as
        // dividing by the page size.
        if (mPageIndex < (cardList.Count - 1) / Consts.COUNT_ITEM_PAGE_PER / 2)
        {
            mPageIndex++;
            Show();
        }
    }
}
