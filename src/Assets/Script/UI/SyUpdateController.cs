/*
 * Runs the upgrade screen for one card in two modes. In level mode the player picks other free
 * cards as material, sees the experience they add as a preview, and then consumes them for coins.
 * In quality mode coins raise the quality by one or two steps, or crystals raise it straight to
 * the maximum. SetData stores the card, and setting Waiter.FLAG_REFRESH_UPDATE_SY makes Update
 * rebuild the view through Show. The picked cards and the previewed level and experience are kept
 * between item clicks and are written to the card and the databases only by OnUpdateClick, and
 * each purchase raises Waiter flags so other screens refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;
using System;

public class SyUpdateController : MonoBehaviour
{
    private static SyUpdateController instance;
    public static SyUpdateController Get()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public GameObject panelUpdate, panelQuality;
    public Text sdsName, lv;
    public Image role_bg, role_border, role_face;
    public Image[] stars;
    public Slider exp;
    public Text damage;
    public Text xyz, quality_curr, quality_max;
    public Text cost;
    public Button btnSwitch, update, tapCoin, tapCrystal;
    public Transform parent;
    public Text empty;
    public GameObject materialFab;
    public Text useCoin, useCrystal;
    public GameObject goder;

    private State state = State.Level;
    /// <summary>
    /// The free cards other than this one, and item indexes point into this list.
    /// </summary>
    private List<BeanSy> cardList;
    /// <summary>
    /// Keyed by the card's index in cardList across all pages, so key % page size gives its child
    /// slot on the current page.
    /// </summary>
    private Dictionary<int, BeanSy> selectedSy;
    private BeanSy sy;
    /// <summary>
    /// tempLv and expSum hold the previewed level and the experience left over after the picked
    /// materials, and costCoinTemp is the coin cost of using them.
    /// </summary>
    private int expSum = 0, tempLv, costCoinTemp, qualityCostCoins, qualityCostCrystals;
	//page button at top
	public Button mPre, mNext;
	public Text mCurrPage;
	/// <summary>
	/// Zero-based page number, where each page holds COUNT_ITEM_PAGE_PER * 2 items.
	/// </summary>
	public int mPageIndex = 0;
    public void SetData(BeanSy sy)
    {
        this.sy = sy;
    }
	void Update(){
		// The flag is cleared before the coroutine starts, so one raise gives one refresh.
		if (Waiter.FLAG_REFRESH_UPDATE_SY) {
			Waiter.FLAG_REFRESH_UPDATE_SY = false;
			StartCoroutine (RefreshView ());
		}
	}
    public void Finish()
    {
        gameObject.SetActive(false);
        MaskController.Get().Menu4 = false;
        // Hides the selected mark on each picked item's child slot before the selection is
        // emptied.
        foreach (int key in selectedSy.Keys)
        {
            parent.GetChild(key % (Consts.COUNT_ITEM_PAGE_PER * 2)).GetComponent<ItemSyLevelUp>().selectedFlag.gameObject.SetActive(false);
        }
        selectedSy.Clear();
    }

    private void Show()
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

        sdsName.text = sy.Name;
		role_bg.sprite = Utils.LoadSprite (Consts.CARD_BG (sy.Type));
		role_border.sprite = Utils.LoadSprite (Consts.CARD_BG_0 (sy.Type));
        role_face.sprite = Utils.LoadSprite (Consts.CARD_SY_FACE (sy.Id));
        goder.SetActive (sy.Star >= 5);
		Utils.ShowStars (stars, sy.Star);
        exp.maxValue = Data.Exp2Up(sy.Lv, sy.Type);
        exp.value = sy.Exp;
        lv.text = "LV " + sy.Lv;
        // The preview restarts from the card's stored level and experience on every rebuild.
        tempLv = sy.Lv;
        expSum = sy.Exp;
        damage.text = string.Format("{0} {1}", Consts.TEXT_RICH_COLOR("战斗力:", Consts.COLOR_RED), Data.SyDamage(sy) + string.Empty);
        quality_curr.text = "卡牌品质 " + sy.Quality_curr;
        quality_max.text = "最高品质 " + sy.Quality_max;
        if(sy.Quality_curr==sy.Quality_max){
            qualityCostCoins = 0;
        } else {
            // For example, a current quality of 3, a minimum of 1 and a Type of 2 cost
            // (3-1+1)*2*400 = 2400 coins, and a maximum of 5 costs (5-3)*2 = 4 crystals.
            qualityCostCoins = (sy.Quality_curr - sy.Quality_min+1) * sy.Type * 400;
        }
        qualityCostCrystals = (sy.Quality_max - sy.Quality_curr) * sy.Type;
        useCoin.text = qualityCostCoins + string.Empty;
        useCrystal.text = qualityCostCrystals + string.Empty;
        // Costs the player can't afford are shown in red.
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
        // Listeners are removed before each add, so calling Show repeatedly doesn't stack
        // handlers.
        btnSwitch.onClick.RemoveAllListeners();
        btnSwitch.onClick.AddListener(() => {
            OnSwitchClick();
        });
        tapCoin.onClick.RemoveAllListeners();
        tapCoin.onClick.AddListener(() => {
            OnCoinClick();
        });
        tapCrystal.onClick.RemoveAllListeners();
        tapCrystal.onClick.AddListener(() => {
            OnCrystalClick();
        });
        update.onClick.RemoveAllListeners();
        update.onClick.AddListener(() => {
            OnUpdateClick();
        });
        ShowMaterial();
    }

    private void ShowMaterial()
    {
        // Material only shows in level mode, and switching back to that mode calls Show again.
        if(!panelUpdate.activeSelf){
            return;
        }
        if (cardList == null)
        {
            cardList = new List<BeanSy>();
        } else {
            cardList.Clear();
        }
        cardList.AddRange (SyManager.ArrayFree);
        if (selectedSy == null)
        {
            selectedSy = new Dictionary<int, BeanSy>();
        } else
        {
            // Every rebuild empties the selection, which matches the reset of tempLv and expSum in
            // Show.
            selectedSy.Clear();
        }
        for(int i=0; i<cardList.Count; i++){//remove self
            if (cardList [i].Guid == sy.Guid) {
                cardList.RemoveAt (i);
                break;
            }
        }
		//page
		while(cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER * 2 <= 0){
			mPageIndex--;
		}
		if (mPageIndex < 0)
			mPageIndex = 0;
		// Shows page/total (count). If the page size is 10, 25 cards show "1/3 (25)".
		mCurrPage.text = string.Format ("{0}/{1} ({2})",mPageIndex + 1, (cardList.Count - 1) / (Consts.COUNT_ITEM_PAGE_PER * 2) + 1, cardList.Count);
		// The number to show is the smaller of the page size and the cards left from this page on,
		// so 25 cards at size 10 show 5 on page 3.
		int show = cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER * 2 > Consts.COUNT_ITEM_PAGE_PER * 2 ? Consts.COUNT_ITEM_PAGE_PER * 2 : cardList.Count - mPageIndex * Consts.COUNT_ITEM_PAGE_PER * 2;
        int j = 0;
		for (int i = 0; i < show; i++)
        {
            GameObject itemSy;
            // Existing children are reused in order, and new ones are made only when there are too
            // few.
            if (parent.childCount <= j)
            {
                itemSy = GameObject.Instantiate(materialFab, parent);
                itemSy.name = i + string.Empty;
            }
            else
            {
                itemSy = parent.GetChild(j).gameObject;
            }
			int index = Consts.COUNT_ITEM_PAGE_PER * 2 * mPageIndex + i;
            ItemSyLevelUp script = itemSy.GetComponent<ItemSyLevelUp>();
            script.SetData(cardList[index], index, false);
            // A handler is added only to items that have none, so reused items aren't subscribed
            // twice.
            if (script.isEventEmpty())
            {
                script.onItemClick += OnItemClick;
            }
            j += 1;
        }
        int childCount = parent.childCount;
        // Destroys the extra children from the last one down to index show.
        for (int i = childCount; i > show; )
        {
            GameObject.Destroy(parent.GetChild(--i).gameObject);
        }
        empty.gameObject.SetActive(show == 0);
        parent.GetComponent<ScrollRectHeightController>().SetHeight(show);
    }

    /// <summary>
    /// Toggles between the two modes, swapping the panels and the button's sprite. Only the return
    /// to level mode rebuilds the view.
    /// </summary>
    private void OnSwitchClick()
    {
        if (state == State.Level)
        {
            state = State.Quality;
            panelQuality.SetActive(true);
            panelUpdate.SetActive(false);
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
        if(sy.Quality_curr>=sy.Quality_max){
            return;
        }
        if (qualityCostCoins > BeanPlayer.Coins)
        {
            return;
        }
        // The integer Range excludes its upper bound, so the roll is 1 or 2, and the next line
        // caps it at Quality_max.
        int upgrade = UnityEngine.Random.Range(1, 3);
        upgrade = sy.Quality_curr + upgrade > sy.Quality_max ? sy.Quality_max : sy.Quality_curr + upgrade;
        sy.Quality_curr = upgrade;
        BeanPlayer.Coins -= qualityCostCoins;

        // The card's quality goes to the player's database and the coins go to the origin database
        // before disconnecting.
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate (SqliteCmd.SQL_UPDATE_SY_INFO("quality_curr=" + upgrade, sy.Guid));
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate (SqliteCmd.SQL_UPDATE_PLAYER_INFO("coins=" + BeanPlayer.Coins, BeanPlayer.Name));
        DBManager.Get().Disconnect(false);//update quality_curr to database

        // If the detail panel exists, it is given the new card data along its current route.
        if(SYDetailController.GetInstance()!=null){
            SYDetailController.GetInstance().SetData (SYDetailController.GetInstance().route, sy);
        }
        Waiter.FLAG_REFRESH_PLAYER = true;
        // The damage is recomputed only for a card with Equipe above 0.
        if(sy.Equipe>0){
            Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;//refresh player info and damage
        }
        Waiter.FLAG_REFRESH_UPDATE_SY = true;
        Waiter.FLAG_REFRESH_CARD_SY = true;
        Waiter.FLAG_REFRESH_CARD_ZR = true;
        Waiter.FLAG_REFRESH_ON_SY = true;
    }

    private void OnCrystalClick()
    {
        Debug.Log("onCrystalCLick");
        if(sy.Quality_curr>=sy.Quality_max){
            return;
        }
        if (qualityCostCrystals > BeanPlayer.Crystals)
        {
            return;
        }
        // Crystals always take the quality straight to the maximum.
        sy.Quality_curr = sy.Quality_max;
        BeanPlayer.Crystals -= qualityCostCrystals;

        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate (SqliteCmd.SQL_UPDATE_SY_INFO("quality_curr=" + sy.Quality_curr, sy.Guid));
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate (SqliteCmd.SQL_UPDATE_PLAYER_INFO("crystals=" + BeanPlayer.Crystals, BeanPlayer.Name));
        DBManager.Get().Disconnect(false);//update quality_curr to database

        if(SYDetailController.GetInstance()!=null){
            SYDetailController.GetInstance().SetData (SYDetailController.GetInstance().route, sy);
        }
        Waiter.FLAG_REFRESH_PLAYER = true;
        if(sy.Equipe>0){
            Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;//refresh player info and damage
        }
        Waiter.FLAG_REFRESH_UPDATE_SY = true;
        Waiter.FLAG_REFRESH_CARD_SY = true;
        Waiter.FLAG_REFRESH_CARD_ZR = true;
        Waiter.FLAG_REFRESH_ON_SY = true;
    }

    /// <summary>
    /// Commits the preview: it deletes the picked cards, saves the previewed level and experience
    /// to this card, and charges costCoinTemp coins.
    /// </summary>
    private void OnUpdateClick()
    {
        Debug.Log("onUpdateClick");
        if (selectedSy == null || selectedSy.Count == 0)
        {
            return;
        }
        if (costCoinTemp > BeanPlayer.Coins)
        {
            return;
        }
        string guids = string.Empty;
        foreach (int key in selectedSy.Keys)
        {
            guids += selectedSy[key].Guid;
            guids += ",";
            // The used cards are also removed from SyManager.ArrayFree, so they are gone from
            // memory as well as from the database.
            SyManager.ArrayFree.Remove(selectedSy[key]);
        }
        sy.Lv = tempLv;
        sy.Exp = expSum;
        selectedSy.Clear();
        // Removes the trailing comma so the list holds only the joined guids.
        guids = guids.TrimEnd(',');
		DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteDelete (SqliteCmd.SQL_DELETE_SY (guids));
		DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate (SqliteCmd.SQL_UPDATE_SY_INFO ("lv=" + tempLv + ",exp="+expSum, sy.Guid));
		// The -= inside the string lowers BeanPlayer.Coins and writes the new total in the same
		// step.
		DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate (SqliteCmd.SQL_UPDATE_PLAYER_INFO ("coins=" + (BeanPlayer.Coins -= costCoinTemp), BeanPlayer.Name));
        DBManager.Get().Disconnect(false);
        if(SYDetailController.GetInstance()!=null){
            SYDetailController.GetInstance().SetData (SYDetailController.GetInstance().route, sy);
        }
        Waiter.FLAG_REFRESH_UPDATE_SY = true;
        Waiter.FLAG_REFRESH_CARD_SY = true;
        Waiter.FLAG_REFRESH_IMPROVE_SY = true;
        Waiter.FLAG_REFRESH_ON_SY = true;
        Waiter.FLAG_REFRESH_CARD_ZR = true;
        Waiter.FLAG_REFRESH_PLAYER = true;
        if(sy.Equipe>0){
            Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;
        }
    }

    /// <summary>
    /// arg1 is the card's index in cardList, and arg2 of 0 picks it while any other value unpicks
    /// it.
    /// </summary>
    private void OnItemClick(object sender, MyArgs args)
    {
        Debug.Log("update arg1 = " + args.arg1 + "; arg2 = " + args.arg2);
        ItemSyLevelUp script = parent.GetChild(args.arg1 % (Consts.COUNT_ITEM_PAGE_PER * 2)).GetComponent<ItemSyLevelUp>();
        BeanSy card = cardList[args.arg1];
        if (args.arg2 == 0)
        {
            // At most 10 cards can be picked at once, and none once the preview has reached the
            // level cap.
            if (selectedSy.Count >= 10)
            {
                Tip.Get().Show(null, "一次最多选择10张卡牌", null);
                return;
            }
            if (tempLv >= Utils.CardLvMax(sy.Type, sy.Star))
            {
                Tip.Get().Show(null, "卡牌已达到最高等级", null);
                return;
            }
            script.SetData(card, args.arg1, true);
            selectedSy.Add(args.arg1, card);
            expSum += card.Exp_now;
            // Carries the experience over levels until the cap. For example, at level 3 with 20
            // experience and a 100-point step, adding 130 makes 150, which levels up to 4 with 50
            // left.
            while (expSum >= Data.Exp2Up(tempLv, sy.Type) && tempLv < Utils.CardLvMax(sy.Type, sy.Star))
            {
                expSum -= Data.Exp2Up(tempLv, sy.Type);
                tempLv++;
                lv.text = "LV " + tempLv;
                exp.maxValue = Data.Exp2Up(tempLv, sy.Type);
            }
            levelUp(tempLv);
            exp.value = expSum;
        }
        else
        {
            script.SetData(card, args.arg1, false);
            selectedSy.Remove(args.arg1);
            expSum -= card.Exp_now;
            // Undoes the carry in reverse: 50 - 130 = -80 steps back to level 3 and adds that
            // level's 100, leaving 20.
            while (expSum < 0)
            {
                tempLv--;
                lv.text = "LV " + tempLv;
                expSum += Data.Exp2Up(tempLv, sy.Type);
                exp.maxValue = Data.Exp2Up(tempLv, sy.Type);
            }
            levelUp(tempLv);
            exp.value = expSum;
        }
        // Each picked card costs Type * 200 coins, so 3 picks on a Type 2 card cost 1200.
        costCoinTemp = selectedSy.Count * sy.Type * 200;
        cost.text = costCoinTemp + string.Empty;
        if (costCoinTemp > BeanPlayer.Coins)
        {
            cost.color = Color.red;
        } else
        {
            cost.color = Color.white;
        }
    }

    private void levelUp(int lvUp)
    {
        // Works on a clone, so the previewed damage leaves the real card unchanged.
        BeanSy nsy = (BeanSy)Tools.CloneObject(sy);
        nsy.Lv = lvUp;
        int sum = Data.SyDamage(nsy);
        damage.text = string.Format("{0} {1}", Consts.TEXT_RICH_COLOR("战斗力:", Consts.COLOR_RED), sum + string.Empty);
    }

    private IEnumerator RefreshView()
    {
        Loading.Get().Show();
        // AsyncThread waits one frame before Show, so the loading indicator is up during the
        // rebuild.
        yield return StartCoroutine(AsyncThread());
        Loading.Get().Hide();
    }

    private IEnumerator AsyncThread()
    {
        yield return null;
        Show();
    }

	public void OnPreClick() {
		if (mPageIndex > 0) {
			mPageIndex--;
			Show ();
		}
	}

	public void OnNextClick() {
		// Moves to the next page, and ShowMaterial moves the index back onto the last non-empty
		// page if it runs past the end.
		if (mPageIndex < (cardList.Count - 1) / Consts.COUNT_ITEM_PAGE_PER * 2) {
			mPageIndex++;
			Show ();
		}
	}

    private enum State
    {
        Level = 0, Quality, // switch
    }
}
