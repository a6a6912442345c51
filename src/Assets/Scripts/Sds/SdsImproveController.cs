/*
 * Drives a card-upgrade panel for one role, with a star-advance section and a special-skill
 * section. SetData stores the role, and the panel redraws only when
 * Waiter.FLAG_REFRESH_IMPROVE_SDS is raised; Update turns that flag into a coroutine that shows a
 * loading overlay, waits a frame and calls Show. Show fills every text, sprite and star row and
 * rebinds the buttons. The select buttons configure the shared DialogWithStar and open the
 * material list, while the confirm buttons write the upgrade to SQLite, delete the consumed
 * material card and raise refresh flags, including the one that redraws this panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class SdsImproveController : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so Get returns the most recently awakened panel and null before any Awake has
	/// run.
	/// </summary>
	private static SdsImproveController instance;

	public Text sdsName;
	public Text lv;
	public Slider exp;
	public Text damage;
	public Text xyz;
	public Image role_bg;
	public Image role_border;
	public Image role_face;
	public Image[] stars;

	public Text feel_6;
	public Text feel_7;
	public Text feel_8;
	public Text feel_9;
	public Text feel_10;

	public Text star_curr;
	public Text star_next;
	public Image[] stars_curr;
	public Image[] stars_next;

	public Text levelTop;
	public Text feel_next;
	public Text paramUp;

	public Text improveCost;
	public Image costBg;
	public Button costFace;
	public Button improve;
    /// <summary>
    /// Role being upgraded; Show and every click handler read it without a null check, so SetData
    /// must run before the refresh flag is raised.
    /// </summary>
    BeanRole role;
	BeanRole improveChoose;
	/// <summary>
	/// Material card chosen for the star advance, set from outside through this property; null
	/// makes Show draw the placeholder face and makes OnImproveClick return without doing anything.
	/// </summary>
	public BeanRole ImproveChoose {
		get {
			return improveChoose;
		}
		set {
			improveChoose = value;
		}
	}

	public Text skill_curr;
	public Text effect_curr;
	public Text effect_next;
	public Text skillCost;
	public Image skillCostBg;
	public Button skillCostFace;
	public Button SkillUpdate;

	public GameObject goder;

	public GameObject improveList;
	public GameObject skillUpdateList;
	
	BeanRole skillChoose;
	/// <summary>
	/// Material card chosen for the skill upgrade, with the same null rule as ImproveChoose,
	/// checked by Show and OnSkillUpdateClick.
	/// </summary>
	public BeanRole SkillChoose {
		get {
			return skillChoose;
		}
		set {
			skillChoose = value;
		}
	}

	
	public static SdsImproveController Get(){
		return instance;
	}
	
	void Awake (){
		instance = this;
	}

    public void SetData(BeanRole role) {
		this.role = role;
    }

    /// <summary>
    /// The flag is cleared before the coroutine starts, so one raise gives exactly one redraw even
    /// though Update runs every frame.
    /// </summary>
    void Update() {
    	if (Waiter.FLAG_REFRESH_IMPROVE_SDS) {
    		Waiter.FLAG_REFRESH_IMPROVE_SDS =false;

    		StartCoroutine (RefreshView ());
    	}
    }

    /// <summary>
    /// Drops both chosen materials so a later Show draws the placeholder faces again.
    /// </summary>
    public void Finish(){
    	ImproveChoose = null;
    	SkillChoose = null;
    }

    public void Show() {
    	sdsName.text = role.Name;
    	lv.text = "LV " + role.Lv;
    	// The first two entries form the combat-power range and the next two are stored in tenths,
    	// so 125 is shown as 12.5.
    	int[] soulParam = Data.RoleData (role, null, null, true);
    	exp.maxValue = Data.Exp2Up (role.Lv, role.Type);
    	exp.value = role.Exp;
    	damage.text = string.Format ("{0} {1} - {2}", 
    	                             Consts.TEXT_RICH_COLOR ("战斗力:", Consts.COLOR_RED),
    	                             soulParam [0] + string.Empty,
    	                             soulParam [1] + string.Empty);
    	xyz.text = string.Format ("{0}{1}% 爆 {2}%伤", 
    	                          Consts.TEXT_RICH_COLOR ("小宇宙:", Consts.COLOR_RED),
    	                          (soulParam [2]/10f).ToString ("0.0"),
    	                          (soulParam [3]/10f).ToString ("0.0"));

    	role_bg.sprite = Utils.LoadSprite (Consts.CARD_FACE_BG (role.Type));
    	role_border.sprite = Utils.LoadSprite (Consts.CARD_FACE_BG_0 (role.Type));
    	role_face.sprite = Utils.LoadSprite (Consts.CARD_ROLE(role.Id));
    	
    	// Shown only once the card reaches five stars.
    	goder.SetActive (role.Star >= 5);
    	
    	Utils.ShowStars (stars, role.Star);
    	Utils.ShowStars (stars_curr, role.Star);
    	// Wraps with modulo 6, so at five stars the next-star row gets 0 and shows no stars.
    	Utils.ShowStars (stars_next, (role.Star + 1) % 6);
    	
    	star_curr.text = role.Star + "星";
    	star_next.text = role.Star > 4 ? "已达到最高" : (role.Star + 1) + "星";
    	
    	// Each extra-sense row appears once Star passes its threshold: the tenth above 4, the
    	// eighth above 2, the seventh above 1, the sixth above 0.
    	if (role.Star > 4) {
    		feel_10.gameObject.SetActive (true);
    		feel_10.text = Utils.NoBreakingSpace ("【圣衣觉醒】人物和圣衣战力各提升50%");
    		feel_next.text = string.Empty;
    	} else {
    		feel_10.gameObject.SetActive (false);
    	}
    	// The ninth row also needs Type 3 or higher, so a lower type never shows it at any star
    	// count.
    	if (role.Star > 3 && role.Type >= 3) {
    		feel_9.gameObject.SetActive (true);
    		feel_9.text = Utils.NoBreakingSpace ("【第九感】必杀技爆发率提高3倍");
    		feel_next.text = Utils.NoBreakingSpace ("【圣衣觉醒】人物和圣衣战力各提升50%");
    	} else {
    		feel_9.gameObject.SetActive (false);
    	}
    	if (role.Star > 2) {
    		feel_8.gameObject.SetActive (true);
    		feel_8.text = Utils.NoBreakingSpace (Utils.ParseFeel (2, role.Feel_8_rate, role.Feel_8_who, role.Feel_8_what, role.Feel_8_how));
    		feel_next.text = Utils.NoBreakingSpace ("【第九感】必杀技爆发率提高3倍");
    	} else {
    		feel_8.gameObject.SetActive (false);
    	}
    	if (role.Star > 1) {
    		feel_7.gameObject.SetActive (true);
    		feel_7.text = Utils.NoBreakingSpace (Utils.ParseFeel (1, role.Feel_7_rate, role.Feel_7_who, role.Feel_7_what, role.Feel_7_how));
    		feel_next.text = Utils.NoBreakingSpace (Utils.ParseFeel (2, role.Feel_8_rate, role.Feel_8_who, role.Feel_8_what, role.Feel_8_how));
    	} else {
    		feel_7.gameObject.SetActive (false);
    	}
    	if (role.Star > 0) {
    		feel_6.gameObject.SetActive (true);
    		feel_6.text = Utils.NoBreakingSpace (Utils.ParseFeel (0, role.Feel_6_rate, role.Feel_6_who, role.Feel_6_what, role.Feel_6_how));
    		feel_next.text = Utils.NoBreakingSpace (Utils.ParseFeel (1, role.Feel_7_rate, role.Feel_7_who, role.Feel_7_what, role.Feel_7_how));
    	} else {
    		feel_6.gameObject.SetActive (false);
    	}
    	
    	// Level cap after advancing is 70 plus 10 per star; for Star 2 the text promises level 90.
    	levelTop.text = role.Star == 5 ? "卡牌已升至最高阶" : string.Format ("【等级突破】 等级上限增加至{0}级", 70 + role.Star * 10);
    	// Each bonus grows by Type times Star; for Type 3 and Star 2 it reads power +21%, burst
    	// rate +11% and burst damage +16%.
    	paramUp.text = role.Star == 5 ? string.Empty : string.Format ("【+基础属性】 战斗力+{0}%，爆发率+{1}%，爆发伤害+{2}%", (15 + role.Type * role.Star), (5 + role.Type * role.Star), (10 + role.Type * role.Star));
    	// Type 4 cards below three stars take any card of one star higher as material; every other
    	// case takes a card with the same name and the same star count, matching the targets set
    	// in OnImproveSelectClick.
    	if(role.Type == 4 && role.Star < 3){
    		improveCost.text = string.Format ("{0}星 {1} ×1张", role.Star + 1, Consts.TEXT_RICH_COLOR ("任意黄金卡牌", Consts.COLOR_YELLOW));
    	}else{
    		improveCost.text = role.Star == 5 ? string.Empty : string.Format ("{0}星 {1} ×1张", role.Star, Consts.TEXT_RICH_COLOR (role.Name, Consts.COLOR_YELLOW));
    	}
    	costBg.sprite = Utils.LoadSprite (Consts.CARD2_FACE_BG (role.Type));
    	if (ImproveChoose == null) {
    		costFace.image.sprite = Utils.LoadSprite ("cardImage/card_add_stuff");
    	} else {
    		costFace.image.sprite = Utils.LoadSprite (Consts.CARD_ROLE_FACE (ImproveChoose.Id));
    	}
    	
    	// Skill level 5 is the cap, so the text switches to the maxed message and skill_rate is
    	// never indexed at 6.
    	skill_curr.text = role.Skill_lv == 5 ? "【必杀技】已达到最高级" : string.Format ("{0}{1}级（训练数{2}/{3}）", 
    	                                                                  role.Skill, role.Skill_lv, role.Skill_used, Data.SkillLevelUp (role.Skill_lv, role.Type));
    	effect_curr.text = role.Skill_lv == 5 ? "【必杀技】已达到最高级" : string.Format("{0}级（当前）发动率{1}%，伤害率{2}%", 
    	                                                                                 role.Skill_lv, Consts.skill_rate [role.Skill_lv], Data.SkillUp (role.Skill_lv, role.Type));
    	effect_next.text = role.Skill_lv == 5 ? string.Empty : string.Format ("{0}级（升级后）发动率{1}%，伤害率{2}%", 
    	                                                                      role.Skill_lv + 1, Consts.skill_rate [role.Skill_lv + 1], Data.SkillUp (role.Skill_lv + 1, role.Type)); 
    	// Type 4 takes any card whose star count equals the skill level; other types take the same
    	// card one star below it, matching OnSkillSelectClick.
    	if (role.Type == 4) {
    		skillCost.text = string.Format ("{0}星{1} ×1张", role.Skill_lv, Consts.TEXT_RICH_COLOR ("任意黄金卡牌", Consts.COLOR_YELLOW));
    	} else {
    		skillCost.text = string.Format ("{0}星{1} ×1张", role.Skill_lv - 1, Consts.TEXT_RICH_COLOR ("相同卡牌", Consts.COLOR_YELLOW));
    	}
    	skillCostBg.sprite = Utils.LoadSprite (Consts.CARD2_FACE_BG (role.Type));
    	if (SkillChoose == null) {
    		skillCostFace.image.sprite = Utils.LoadSprite ("cardImage/card_add_stuff");
    	} else {
    		skillCostFace.image.sprite = Utils.LoadSprite (Consts.CARD_ROLE_FACE (SkillChoose.Id));
    	}
    	
    	// Show runs on every refresh, so old listeners are removed first to keep handlers from
    	// piling up and firing several times per click.
    	costFace.onClick.RemoveAllListeners ();
    	improve.onClick.RemoveAllListeners ();
    	skillCostFace.onClick.RemoveAllListeners ();
    	SkillUpdate.onClick.RemoveAllListeners ();
    	
    	// At five stars, or at skill level 5, no listeners are re-added, leaving those buttons
    	// inert.
    	if (role.Star != 5) {
    		costFace.onClick.AddListener (delegate() {
    			OnImproveSelectClick ();
    		});
    		improve.onClick.AddListener (delegate() {
    			OnImproveClick ();
    		});
    	}
    	if (role.Skill_lv != 5) {
    		skillCostFace.onClick.AddListener (delegate() {
    			OnSkillSelectClick ();
    		});
    		SkillUpdate.onClick.AddListener (delegate() {
    			OnSkillUpdateClick ();
    		});
    	}
    }

    private void OnImproveSelectClick(){
    	Debug.Log ("choose a card as material to improve");
    	if (role.Star >= 5) {
    		return;
    	}
    	
    	// The card must first reach the level returned by CardLvMax for its type and star;
    	// otherwise a tip names that level and no list opens.
    	int needLv = Utils.CardLvMax(role.Type, role.Star);
    	if (role.Lv < needLv) {
			Tip.Get().Show(string.Empty, string.Format ("卡牌需升级到{0}才可进阶", needLv),null,null);
    		return;
    	}

    	// The list refresh flag stays down while the dialog fields are written and is raised
    	// afterwards, so a refresh only sees the finished setup.
    	Waiter.FLAG_REFRESH_IMPROVE_LIST_SDS = false;
    	MaskController.Get ().Menu5 = true;
    	improveList.SetActive (true);
    	
    	DialogWithStar.getInstance().choose = DialogWithStar.CHOOSE_IMPROVE;
    	DialogWithStar.getInstance().selfGuid = role.Guid;
    	// These three targets mirror the cost text: Type 4 below three stars asks for any card of
    	// type 3 at Star+1 (for Star 1, a two-star card), otherwise for this Id at this star.
    	DialogWithStar.getInstance().targetId = (role.Type == 4 && role.Star < 3) ? 0 : role.Id;
    	DialogWithStar.getInstance().targetStar = (role.Type == 4 && role.Star < 3) ? (role.Star + 1) : role.Star;
    	DialogWithStar.getInstance().targetType = (role.Type == 4 && role.Star < 3) ? 3 : role.Type;
    	DialogWithStar.getInstance().improveRole = ImproveChoose;
    	DialogWithStar.getInstance().skillUpRole = SkillChoose;
    	
    	Waiter.FLAG_REFRESH_IMPROVE_LIST_SDS = true;
    }

	private void OnImproveClick(){
		Debug.Log ("improve");
		if(improveChoose == null){
			return;
		}
	
		// Star is raised before the coin and exp values are recomputed, so both follow the new
		// star count.
		role.Star ++;
		role.Coin_now = Data.Coin(role.Lv, role.Star, role.Type);
		role.Exp_now = Data.Exp(role.Lv, role.Star, role.Type);
		
		// The role row is updated before the material row is deleted, and the connection is closed
		// only after both writes.
		DBManager.Get().GetDB(BeanPlayer.NameDB).
			ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("star=" + role.Star + ",coin_now="+ role.Coin_now+ ",exp_now="+ role.Exp_now,
		              role.Guid));	
		DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteDelete(SqliteCmd.SQL_DELETE_ROLE(improveChoose.Guid));
		DBManager.Get ().Disconnect (false);
		
		// The consumed card also leaves the in-memory free list, which is re-sorted with
		// SdsComparer.sortSds.
		RoleManager.ArrayFree.Remove (improveChoose);
        RoleManager.ArrayFree.Sort (SdsComparer.sortSds);

        // Cleared so the redraw shows the placeholder and a second click cannot reuse a deleted
        // card.
        improveChoose = null;

        Waiter.FLAG_REFRESH_CARD_ZR = true;
        Waiter.FLAG_REFRESH_CARD_SDS = true;
        Waiter.FLAG_REFRESH_ON_SDS = true;
        Waiter.FLAG_REFRESH_MAIN_TEAM = true;
        Waiter.FLAG_REFRESH_PLAYER = true;
        // The damage-aware player refresh is only requested when the role is equipped, Equipe
        // above 0.
        if(role.Equipe > 0) {
            Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;
        }
        // Raising this flag makes Update redraw this panel on the next frame with the new star
        // count.
        Waiter.FLAG_REFRESH_IMPROVE_SDS = true;
        // An open detail view is handed the updated role, keeping its current route.
        if (SDSDetailController.GetInstance () != null) {
       		SDSDetailController.GetInstance().SetData(SDSDetailController.GetInstance ().route, role);
        }
    }

    private void OnSkillSelectClick(){
    	if (role.Skill_lv >= 5) {
    		return;
    	}
    	Debug.Log ("choose a card as material to update skill");

    	Waiter.FLAG_REFRESH_IMPROVE_LIST_SDS = false;

    	MaskController.Get ().Menu5 = true;
    	improveList.SetActive (true);

    	DialogWithStar.getInstance().choose = DialogWithStar.CHOOSE_SKILL;
    	DialogWithStar.getInstance().selfGuid = role.Guid;
    	DialogWithStar.getInstance().targetId = role.Type == 4 ? 0 : role.Id;
    	DialogWithStar.getInstance().targetStar = role.Type == 4 ? role.Skill_lv : (role.Skill_lv - 1);
    	DialogWithStar.getInstance().targetType = role.Type == 4 ? 3 : role.Type;
    	DialogWithStar.getInstance().improveRole = ImproveChoose;
    	DialogWithStar.getInstance().skillUpRole = SkillChoose;

    	Waiter.FLAG_REFRESH_IMPROVE_LIST_SDS = true;
    }

	private void OnSkillUpdateClick(){
		Debug.Log ("update skill");
		if(SkillChoose == null){
			return;
		}

		// Skill level goes up by one and only the skill_lv column is written before the material
		// row is deleted.
		role.Skill_lv++;
		DBManager.Get().GetDB(BeanPlayer.NameDB).
			ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("skill_lv=" + role.Skill_lv, role.Guid));	
		DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteDelete(SqliteCmd.SQL_DELETE_ROLE(SkillChoose.Guid));
		DBManager.Get ().Disconnect (false);
		// Removes the consumed card from the free list; unlike the star advance, the list is not
		// re-sorted here.
		RoleManager.ArrayFree.Remove (SkillChoose);
		SkillChoose = null;

		Waiter.FLAG_REFRESH_CARD_ZR = true;
		Waiter.FLAG_REFRESH_CARD_SDS = true;
		Waiter.FLAG_REFRESH_ON_SDS = true;
		Waiter.FLAG_REFRESH_MAIN_TEAM = true;
        // Also refreshes the material list along with this panel.
        Waiter.FLAG_REFRESH_IMPROVE_LIST_SDS = true;
        Waiter.FLAG_REFRESH_IMPROVE_SDS = true;
        if (SDSDetailController.GetInstance () != null) {
            SDSDetailController.GetInstance().SetData(SDSDetailController.GetInstance ().route, role);
        }
    }

    /// <summary>
    /// The loading overlay brackets the whole redraw, since yielding on the nested coroutine keeps
    /// Hide from running until Show has finished.
    /// </summary>
    private IEnumerator RefreshView() {
    	Loading.Get ().Show ();
    	yield return StartCoroutine (AsyncThread());
    	Loading.Get ().Hide ();
    }

    private IEnumerator AsyncThread() {
    	// Waits one frame so the overlay can appear before Show does its sprite loading.
    	yield return null;
    	Show ();
    }
}
