/*
 * Shows one card's full details in a panel and, depending on the route it was opened with, wires
 * the panel's buttons to upgrade, improve, equip, swap or sell that card. SetData stores the route
 * and starts a coroutine that shows a loading indicator, waits one frame, then fills the view and
 * remembers the card in tempRole. The click handlers then act on tempRole. They change the shared
 * RoleManager lists and player values, write the change to SQLite, and raise Waiter refresh flags
 * so other screens redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;

public class SDSDetailController : MonoBehaviour
{
	public const int ROUTE_DETAIL = 1;
	public const int ROUTE_CARD_ON = 2;
	public const int ROUTE_CARD_ZR = 3;
	public const int ROUTE_CARD_SDS = 4;
	/// <summary>
	/// Assigned in Awake, so GetInstance returns null until this panel's object has been awakened
	/// once.
	/// </summary>
	public static SDSDetailController _instance;

	public int route;

	public Button close;

	public Text sdsName;
	public Image role_bg;
	public Image role_border;
	public Image role_face;
	public Image[] stars;
	public Slider lv;
	public Text lv_num;
	public Text damage;
	public Text xyz;
	public Text description;
	public Text quality;
	public Text extra;
	public Text exp;
	public Text coin;
	public Button update;
	public Button improve;

	public Button change;

	public GameObject goder;

	public GameObject updateFab;
	public GameObject improveFab;
	public GameObject changeFab;

	public GameObject saleFab;

	/// <summary>
	/// The card last passed to ShowCardDetail; every button handler reads or modifies it.
	/// </summary>
	private BeanRole tempRole;

	public static SDSDetailController GetInstance()
	{
		return SDSDetailController._instance;
	}

	/// <summary>
	/// The route must be one of the ROUTE_ constants; any other value leaves the buttons'
	/// visibility and listeners as they were after clearing.
	/// </summary>
	public void SetData(int route, BeanRole role)
	{
		this.route = route;
		StartCoroutine(this.RefreshView(role));
	}

	private void Awake()
	{
		SDSDetailController._instance = this;
	}

	/// <summary>
	/// Builds every label from the role, then resets and rewires the three buttons for the current
	/// route.
	/// </summary>
	private void ShowCardDetail(BeanRole role)
	{
		this.tempRole = role;
		this.sdsName.text = role.Name;
		this.role_bg.sprite = Utils.LoadSprite(Consts.CARD_BG(role.Type));
		this.role_border.sprite = Utils.LoadSprite(Consts.CARD_BG_0(role.Type));
		this.role_face.sprite = Utils.LoadSprite(Consts.CARD_ROLE_BODY(role.Id));
		this.goder.SetActive(role.Star >= 5);
		Utils.ShowStars(this.stars, role.Star);
		// The bar's capacity grows with the square of the level, e.g. Lv 3 gives 3*3*20 = 180,
		// against which the current Exp is shown.
		this.lv.maxValue = role.Lv * role.Lv * 20;
		this.lv.value = role.Exp;
		this.lv_num.text = "LV " + role.Lv;
		int[] array = Data.RoleData(role, null, null, false);
		this.damage.text = string.Format("{0}最小值{1} 最大值 {2}", Consts.TEXT_RICH_COLOR("战斗力:", Consts.COLOR_RED), array[0] + string.Empty, array[1] + string.Empty);
		// The two values are stored in tenths and printed with one decimal, e.g. 125 becomes
		// "12.5".
		this.xyz.text = string.Format("{0}{1}% 爆 {2}%伤", Consts.TEXT_RICH_COLOR("小宇宙:", Consts.COLOR_RED), (array[2] / 10f).ToString("0.0"), (array[3] / 10f).ToString("0.0"));
		this.description.text = role.Detail;
		this.quality.text = "卡牌品质 " + role.Quality_curr;
		string clothText = string.Format("{0}{1}", Utils.getTitle(role.Cloth_content), Utils.getContent(role.Cloth_content));
		string skillText = string.Empty;
		if (!string.IsNullOrEmpty(role.Skill))
		{
			skillText = string.Format("{0}{1}({2}级)", Utils.getTitle(role.Skill), Utils.getContent(role.Skill), role.Skill_lv);
		}
		string part1Text = string.Empty;
		string part2Text = string.Empty;
		string feel6Text = string.Empty;
		string feel7Text = string.Empty;
		string feel8Text = string.Empty;
		string feel9Text = string.Empty;
		string awakeText = string.Empty;
		if (!string.IsNullOrEmpty(role.Part_who_1))
		{
			part1Text = string.Format("{0}{1}", Utils.getTitle(role.Part_what_1), Utils.getContent(role.Part_what_1));
		}
		if (!string.IsNullOrEmpty(role.Part_who_2))
		{
			part2Text = string.Format("{0}{1}", Utils.getTitle(role.Part_what_2), Utils.getContent(role.Part_what_2));
		}
		// Highlighting only applies to an equipped card: the cloth line turns red when any team
		// entry shares its Equipe slot, and each part line turns red when its match check passes.
		if (this.tempRole.Equipe > 0)
		{
			foreach (BeanSy sy in SyManager.ArrayTeam)
			{
				if (sy.Equipe == this.tempRole.Equipe)
				{
					clothText = Consts.TEXT_RICH_COLOR(clothText, Consts.COLOR_RED);
					break;
				}
			}
			if (Data.IsPartMatch1(this.tempRole))
			{
				part1Text = Consts.TEXT_RICH_COLOR(part1Text, Consts.COLOR_RED);
			}
			if (Data.IsPartMatch2(this.tempRole))
			{
				part2Text = Consts.TEXT_RICH_COLOR(part2Text, Consts.COLOR_RED);
			}
		}
		// Extra lines unlock with the star count: feel 6 needs at least 1 star, feel 7 at least 2,
		// feel 8 at least 3, feel 9 at least 4 and awakening 5, the last two also requiring Type
		// above 2.
		if (this.tempRole.Star > 0 && this.tempRole.Feel_6_rate > 0)
		{
			feel6Text = Consts.TEXT_RICH_COLOR(Utils.ParseFeel(0, this.tempRole.Feel_6_rate, this.tempRole.Feel_6_who, this.tempRole.Feel_6_what, this.tempRole.Feel_6_how), Consts.COLOR_BRONZE);
		}
		if (this.tempRole.Star > 1 && this.tempRole.Feel_7_rate > 0)
		{
			feel7Text = Consts.TEXT_RICH_COLOR(Utils.ParseFeel(1, this.tempRole.Feel_7_rate, this.tempRole.Feel_7_who, this.tempRole.Feel_7_what, this.tempRole.Feel_7_how), Consts.COLOR_SILVER);
		}
		if (this.tempRole.Star > 2 && this.tempRole.Feel_8_rate > 0)
		{
			feel8Text = Consts.TEXT_RICH_COLOR(Utils.ParseFeel(2, this.tempRole.Feel_8_rate, this.tempRole.Feel_8_who, this.tempRole.Feel_8_what, this.tempRole.Feel_8_how), Consts.COLOR_GOLDEN);
		}
		if (this.tempRole.Star > 3 && this.tempRole.Type > 2)
		{
			feel9Text = Consts.TEXT_RICH_COLOR("【第九感】必杀技爆发率提高3倍", Consts.COLOR_PURPLE);
		}
		if (this.tempRole.Star > 4 && this.tempRole.Type > 2)
		{
			awakeText = Consts.TEXT_RICH_COLOR("【圣衣觉醒】人物和圣衣战力各提升50%", Consts.COLOR_RED);
		}
		// Non-empty lines are joined with newlines in a fixed order; the awakening line comes last
		// and gets no trailing newline.
		this.extra.text = ((!string.IsNullOrEmpty(clothText)) ? (clothText + "\n") : string.Empty) + ((!string.IsNullOrEmpty(skillText)) ? (skillText + "\n") : string.Empty) + ((!string.IsNullOrEmpty(part1Text)) ? (part1Text + "\n") : string.Empty) + ((!string.IsNullOrEmpty(part2Text)) ? (part2Text + "\n") : string.Empty) + ((!string.IsNullOrEmpty(feel6Text)) ? (feel6Text + "\n") : string.Empty) + ((!string.IsNullOrEmpty(feel7Text)) ? (feel7Text + "\n") : string.Empty) + ((!string.IsNullOrEmpty(feel8Text)) ? (feel8Text + "\n") : string.Empty) + ((!string.IsNullOrEmpty(feel9Text)) ? (feel9Text + "\n") : string.Empty) + ((!string.IsNullOrEmpty(awakeText)) ? awakeText : string.Empty);
		this.coin.text = role.Coin_now + string.Empty;
		this.exp.text = role.Exp_now + string.Empty;
		// Clearing first keeps repeated SetData calls from stacking duplicate handlers on the same
		// buttons.
		this.update.onClick.RemoveAllListeners();
		this.improve.onClick.RemoveAllListeners();
		this.change.onClick.RemoveAllListeners();
		switch (this.route)
		{
		case ROUTE_DETAIL:
			this.update.gameObject.SetActive(false);
			this.improve.gameObject.SetActive(false);
			this.change.gameObject.SetActive(false);
			break;
		case ROUTE_CARD_ON:
			this.update.gameObject.SetActive(true);
			this.improve.gameObject.SetActive(true);
			this.change.gameObject.SetActive(true);
			this.change.image.sprite = Utils.LoadSprite("cardImage/button_battle");
			this.update.onClick.AddListener(delegate
			{
				this.OnUpdateClick();
			});
			this.improve.onClick.AddListener(delegate
			{
				this.OnImproveClick();
			});
			this.change.onClick.AddListener(delegate
			{
				this.OnSureClick();
			});
			break;
		case ROUTE_CARD_ZR:
			this.update.gameObject.SetActive(true);
			this.improve.gameObject.SetActive(true);
			this.change.image.sprite = Utils.LoadSprite("cardImage/button_detail_change");
			this.update.onClick.AddListener(delegate
			{
				this.OnUpdateClick();
			});
			this.improve.onClick.AddListener(delegate
			{
				this.OnImproveClick();
			});
			this.change.onClick.AddListener(delegate
			{
				this.OnChangeClick();
			});
			this.change.gameObject.SetActive(true);
			break;
		case ROUTE_CARD_SDS:
			this.update.gameObject.SetActive(true);
			this.improve.gameObject.SetActive(true);
			this.change.gameObject.SetActive(true);
			if (role.Equipe > 0)
			{
				this.change.image.sprite = Utils.LoadSprite("cardImage/button_detail_change");
				// The slot is stored zero-based at display time, not at click time, so the change
				// screen opened later works on this card's slot.
				ValueTemp.Position = role.Equipe - 1;
				this.change.onClick.AddListener(delegate
				{
					this.OnChangeClick();
				});
			}
			else
			{
				this.change.image.sprite = Utils.LoadSprite("cardImage/button_sale");
				this.change.onClick.AddListener(delegate
				{
					this.OnSaleClick();
				});
			}
			this.update.onClick.AddListener(delegate
			{
				this.OnUpdateClick();
			});
			this.improve.onClick.AddListener(delegate
			{
				this.OnImproveClick();
			});
			break;
		}
	}

	private void OnUpdateClick()
	{
		Debug.Log("sds detail onUpdateClick");
		if (this.tempRole == null)
		{
			return;
		}
		// The null check stops an update click from doing anything before any card has been shown.
		MaskController.Get().Menu4 = true;
		this.updateFab.SetActive(true);
		SdsUpdateController.Get().SetData(this.tempRole);
		Waiter.FLAG_REFRESH_UPDATE_SDS = true;
	}

	public void OnImproveClick()
	{
		Debug.Log("sds detail OnImproveClick");
		MaskController.Get().Menu4 = true;
		this.improveFab.SetActive(true);
		SdsImproveController.Get().SetData(this.tempRole);
		Waiter.FLAG_REFRESH_IMPROVE_SDS = true;
	}

	public void OnChangeClick()
	{
		Debug.Log("sds detail OnChangeClick");
		// Hides this panel and opens the change screen, which reads the shared slot set earlier.
		MaskController.Get().Menu3 = false;
		MaskController.Get().Menu2 = true;
		gameObject.SetActive(false);
		this.changeFab.SetActive(true);
		Waiter.FLAG_REFRESH_ON_SDS = true;
	}

	/// <summary>
	/// Equips tempRole into slot ValueTemp.Position + 1, since Equipe is one-based while Position
	/// is zero-based.
	/// </summary>
	public void OnSureClick()
	{
		Debug.Log("sds detail OnSureClick");
		// Rejects the equip when the equipped list already holds a Type 4, Role_base 1 card with
		// the same Id.
		foreach (BeanRole role in RoleManager.ArrayOn)
		{
			if (role.Type == 4 && role.Id == this.tempRole.Id && role.Role_base == 1)
			{
				Tip.Get().Show(string.Empty, "相同紫卡圣斗士只能上一张", null, null);
				return;
			}
		}
		// Removing from ArrayOn inside this loop is only safe because the loop breaks right after
		// the removal.
		for (int i = 0; i < RoleManager.ArrayOn.Count; i++)
		{
			BeanRole beanRole = RoleManager.ArrayOn[i];
			if (beanRole.Equipe == ValueTemp.Position + 1)
			{
				beanRole.Equipe = 0;
				// The slot's Equipe_qhs value moves from the card leaving the slot to the incoming
				// card, and the outgoing card's stored value is cleared.
				this.tempRole.Equipe_qhs = beanRole.Equipe_qhs;
				beanRole.Equipe_qhs = 0;
				RoleManager.ArrayFree.Add(beanRole);
				RoleManager.ArrayOn.Remove(beanRole);
				DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("equipe=0,equipe_qhs=0", beanRole.Guid));
				break;
			}
		}
		this.tempRole.Equipe = ValueTemp.Position + 1;
		DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("equipe=" + this.tempRole.Equipe + ",equipe_qhs=" + this.tempRole.Equipe_qhs, this.tempRole.Guid));
		// Both lists are re-sorted after the move, because Add places the card at the end and
		// other screens expect the sorted order.
		DBManager.Get().Disconnect(false);
		RoleManager.ArrayFree.Remove(this.tempRole);
		RoleManager.ArrayOn.Add(this.tempRole);
		RoleManager.ArrayOn.Sort(SdsComparer.sortSdsOn);
		RoleManager.ArrayFree.Sort(SdsComparer.sortSds);
		Waiter.FLAG_REFRESH_CARD_SDS = true;
		Waiter.FLAG_REFRESH_CARD_ZR = true;
		Waiter.FLAG_REFRESH_ON_SDS = true;
		Waiter.FLAG_REFRESH_UPDATE_SDS = true;
		Waiter.FLAG_REFRESH_MAIN_TEAM = true;
		Waiter.FLAG_REFRESH_PLAYER = true;
		Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Only reachable from ROUTE_CARD_SDS for an unequipped card, so tempRole is expected to be in
	/// ArrayFree.
	/// </summary>
	public void OnSaleClick()
	{
		Debug.Log("sds detail OnSaleClick");
		// Refuses when this is the last free card and nothing is equipped, so at least one card
		// always remains.
		if (RoleManager.ArrayFree.Count <= 1 && RoleManager.ArrayOn.Count == 0)
		{
			Tip.Get().Show(null, "再出售你就没有可以战斗的伙伴啦！~", null, null);
			return;
		}
		// Cards with Type above 3 and Role_base 1 need confirmation first; Sale then runs from the
		// dialog's callback.
		if (this.tempRole.Type > 3 && this.tempRole.Role_base == 1)
		{
			Tip.Get().Show("提示", "确认要出售该卡牌吗？", null, delegate
			{
				this.Sale();
			});
		}
		else
		{
			this.Sale();
		}
	}

	private void Sale()
	{
		// Coins are capped at COUNT_COIN_MAX after the card's value is added.
		BeanPlayer.Coins += this.tempRole.Coin_now;
		if (BeanPlayer.Coins > Consts.COUNT_COIN_MAX)
		{
			BeanPlayer.Coins = Consts.COUNT_COIN_MAX;
		}
		try
		{
			int purple = 0;
			if (this.tempRole.Type == 3 && this.tempRole.Role_base == 1)
			{
				// Random.Range with integer bounds returns 15 to 25, so with Star 3 and a roll of
				// 20 this is 8*20 = 160.
				purple = (int)(Mathf.Pow(2, this.tempRole.Star) * UnityEngine.Random.Range(15, 26));
			}
			else if (this.tempRole.Type == 4 && this.tempRole.Role_base == 1)
			{
				if (this.tempRole.Star == 5)
				{
					// For example, Cost "500" and a roll of 20 give 500/10*4 + 32*20 = 200 + 640 =
					// 840.
					purple = int.Parse(this.tempRole.Cost) / 10 * 4 + 32 * UnityEngine.Random.Range(15, 26);
				}
				else if (this.tempRole.Star == 4)
				{
					purple = int.Parse(this.tempRole.Cost) / 10 * 2 + 16 * UnityEngine.Random.Range(15, 26);
				}
				else
				{
					// For stars below 4 the bonus doubles per star, e.g. Star 2 and a roll of 15
					// with Cost "100" gives 10 + 8*15 = 130.
					purple = (int)(int.Parse(this.tempRole.Cost) / 10 + Mathf.Pow(2, this.tempRole.Star + 1) * UnityEngine.Random.Range(15, 26));
				}
			}
			BeanPlayer.SdsPurple += purple;
			Waiter.FLAG_REFRESH_PLAYER = true;
			Waiter.FLAG_REFRESH_SHOP = true;
		}
		catch
		{
		}
		// The player row goes to the origin database while the card row is deleted from the
		// player's own database.
		DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO("coins=" + BeanPlayer.Coins + ",sds_purple=" + BeanPlayer.SdsPurple, BeanPlayer.Name));
		DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteDelete(SqliteCmd.SQL_DELETE_ROLE(this.tempRole.Guid));
		DBManager.Get().Disconnect(false);
		RoleManager.ArrayFree.Remove(this.tempRole);
		Waiter.FLAG_REFRESH_CARD_SDS = true;
		Waiter.FLAG_REFRESH_ON_SDS = true;
		Waiter.FLAG_REFRESH_UPDATE_SDS = true;
		gameObject.SetActive(false);
		MaskController.Get().Menu3 = false;
		// Closes the confirmation dialog if the sale came through it.
		Tip.Get().Close();
	}

	/// <summary>
	/// Keeps the loading indicator up until AsyncThread finishes.
	/// </summary>
	private IEnumerator RefreshView(BeanRole role)
	{
		Loading.Get().Show();
		yield return StartCoroutine(this.AsyncThread(role));
		Loading.Get().Hide();
	}

	private IEnumerator AsyncThread(BeanRole role)
	{
		// Waiting one frame before filling the view lets the loading indicator appear first.
		yield return null;
		this.ShowCardDetail(role);
	}
}
