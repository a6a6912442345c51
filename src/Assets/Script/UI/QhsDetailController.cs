/*
 * Shows a detail panel for one BeanQhs item and wires its three action buttons. SetData stores the
 * route, then starts a coroutine that shows the Loading overlay, waits one frame, fills in the
 * texts and sprites, picks which buttons appear by route, and hides the overlay. The update and
 * change buttons hide this panel, swap the MaskController menus and open the combine or qhsPanel
 * object. The improve button unequips the item from the role in slot ValueTemp.Position + 1,
 * writes that to the database and raises Waiter refresh flags for other views.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class QhsDetailController : MonoBehaviour
{
    public const int ROUTE_DETAIL = 1;
    public const int ROUTE_CARD_ON = 2;
    public const int ROUTE_CARD_ZR = 3;
    public const int ROUTE_CARD_SY = 4;

    /// <summary>
    /// Assigned in Awake, so it holds whichever instance awoke last.
    /// </summary>
    public static QhsDetailController _instance;
    
    public int id;
    public int route;
    public Text qhsName;
    public Image qhs_bg;
    public Image qhs_border;
    public Image qhs_face;
    public Text damage;
    public Text coin;
    public Button update;
    public Button improve;
    public Button change;

    public GameObject combine;
    public GameObject qhsPanel;


    public static QhsDetailController GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// The route must be stored first because ShowCardDetail reads it a frame later inside the
    /// coroutine.
    /// </summary>
    public void SetData(int route, BeanQhs qhs)
    {
        this.route = route;
        StartCoroutine(RefreshView(qhs));
    }

    private void Awake()
    {
        _instance = this;
    }

    private void ShowCardDetail(BeanQhs qhs)
    {
        // A null item returns early, leaving the previous texts, sprites and listeners unchanged.
        if (qhs == null)
        {
            return;
        }

        qhsName.text = qhs.Name;
        qhs_bg.sprite = Utils.LoadSprite(Consts.CARD_BG(qhs.Type));
        qhs_border.sprite = Utils.LoadSprite(Consts.CARD_BG_0(qhs.Type));
        qhs_face.sprite = Utils.LoadSprite(Consts.CARD_QHS_FACE(qhs.Id));
        // Target indexes Consts.type_qhs and Rate is printed before a percent sign, so a Rate of
        // 15 ends the line with "15%".
        damage.text = string.Format("{0}{1}提高{2}%", Consts.TEXT_RICH_COLOR("提升效果：", Consts.COLOR_RED), Consts.type_qhs[qhs.Target], qhs.Rate);
        coin.text = Data.CoinsQhs(qhs.Id) + string.Empty;

        // Route values other than the four constants leave the buttons as they were.
        switch (route)
        {
            case ROUTE_DETAIL:
                update.gameObject.SetActive(false);
                improve.gameObject.SetActive(false);

                change.gameObject.SetActive(false);
                break;

            case ROUTE_CARD_ON:
                update.gameObject.SetActive(true);
                improve.gameObject.SetActive(true);

                change.gameObject.SetActive(true);
                change.image.sprite = Utils.LoadSprite("cardImage/button_big_sure");
                break;

            case ROUTE_CARD_ZR:
                update.gameObject.SetActive(true);
                improve.gameObject.SetActive(true);

                change.gameObject.SetActive(true);
                change.image.sprite = Utils.LoadSprite("cardImage/button_detail_change");
                break;

            case ROUTE_CARD_SY:
                update.gameObject.SetActive(true);
                improve.gameObject.SetActive(true);

                change.gameObject.SetActive(true);
                change.image.sprite = Utils.LoadSprite("cardImage/button_sale");
                break;
        }

        // Clearing listeners first stops repeated SetData calls from stacking handlers, so each
        // click runs one action.
        update.onClick.RemoveAllListeners();
        improve.onClick.RemoveAllListeners();
        change.onClick.RemoveAllListeners();

        update.onClick.AddListener(() =>
        {
            OnCombineClick();
        });

        improve.onClick.AddListener(() =>
        {
            // The lambda captures qhs, so the id is always that of the item this panel shows.
            OnTakeOffClick(qhs.Id);
        });

        change.onClick.AddListener(() =>
        {
            OnChangeClick();
        });
    }

    private void OnCombineClick()
    {
        gameObject.SetActive(false);
        MaskController.Get().Menu3 = false;
        MaskController.Get().Menu2 = true;
        combine.SetActive(true);
    }

    private void OnTakeOffClick(int id)
    {
        // Finds the first role whose Equipe equals ValueTemp.Position + 1, e.g. Position 0 matches
        // Equipe 1. With no match nothing changes and the panel stays open.
        int index = -1;
        for (int i = 0; i < RoleManager.ArrayOn.Count; i++)
        {
            if (RoleManager.ArrayOn[i].Equipe == ValueTemp.Position + 1)
            {
                index = i;
                break;
            }
        }

        if(index < 0)
        {
            return;
        }

        // Moves one copy of the item from the equipped count back to the free count.
        QhsManager.QhsAll[id].Free++;
        QhsManager.QhsAll[id].Equipe--;

        RoleManager.ArrayOn[index].Equipe_qhs = 0;

        // Persists the cleared equipe_qhs for that role, found by its Guid, then closes the
        // connection.
        DBManager.Get().GetDB(BeanPlayer.NameDB)
            .ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_INFO("equipe_qhs=0", RoleManager.ArrayOn[index].Guid));
        DBManager.Get().Disconnect();


        Waiter.FLAG_REFRESH_CARD_ZR = true;
        Waiter.FLAG_REFRESH_MAIN_COMBINE = true;
        Waiter.FLAG_REFRESH_CARD_SDS = true;
        Waiter.FLAG_REFRESH_ON_SDS = true;
        Waiter.FLAG_REFRESH_CARD_QHS = true;
        Waiter.FLAG_REFRESH_ON_QHS = true;
        Waiter.FLAG_REFRESH_PLAYER = true;
        Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;


        gameObject.SetActive(false);
    }

    private void OnChangeClick()
    {
        gameObject.SetActive(false);
        MaskController.Get().Menu3 = false;
        MaskController.Get().Menu2 = true;

        qhsPanel.SetActive(true);
    }

    IEnumerator RefreshView(BeanQhs qhs)
    {
        Loading.Get().Show();
        // Hide runs only after AsyncThread has finished.
        yield return StartCoroutine(AsyncThread(qhs));
        Loading.Get().Hide();
    }

    IEnumerator AsyncThread(BeanQhs qhs)
    {
        // Yielding one frame lets the loading overlay appear before the view is filled in.
        yield return null;
        ShowCardDetail(qhs);
    }


}
