/*
 * Refreshes the top bar whenever another screen sets Waiter.FLAG_REFRESH_PLAYER, filling in the
 * player's name, coins, crystals, level, damage range and experience bar. If the damage flag is
 * also set, it first recomputes the damage range from the active roles and saves it to the
 * database.
 */
using UnityEngine;
using UnityEngine.UI;
using Mono.Data.Sqlite;

public class MenuTopController : MonoBehaviour {

    private static MenuTopController _instance;

    public static MenuTopController GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// 玩家名字,金币,钻石,等级,战斗力
    /// </summary>
    public Text _user, _coins,_crystals, _lv, _damage;

    /// <summary>
    /// 经验值 进度条
    /// </summary>
    public Slider _lvValue;

    private float _maxValue;

    private SqliteDataReader mPlayer;
    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
    }

    void Update()
    {
        if (Waiter.FLAG_REFRESH_PLAYER)
        {
            // Both flags are cleared after one refresh. A damage flag raised without the player
            // flag stays set until the next player refresh.
            Waiter.FLAG_REFRESH_PLAYER = false;
            Show ();
            Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE = false;
        }
    }

    private void Show()
    {
            //PLAYER damage
            if(Waiter.FLAG_REFRESH_PLAYER_WITH_DAMAGE){
                BeanPlayer.D_min = 0;
                BeanPlayer.D_max = 0;
                // Adds up element 0 (minimum) and element 1 (maximum) from Data.RoleData over
                // every role in RoleManager.ArrayOn, so roles of 10-20 and 15-30 give 25-50.
                foreach(BeanRole role in RoleManager.ArrayOn){
                    int[] damage = Data.RoleData(role, null, null, true);
                    BeanPlayer.D_min +=damage[0];
                    BeanPlayer.D_max +=damage[1];
                }
                DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate (SqliteCmd.SQL_UPDATE_PLAYER_INFO("damage_min=" + BeanPlayer.D_min + ",damage_max=" + BeanPlayer.D_max, BeanPlayer.Name));
                DBManager.Get().Disconnect(false);//update damage
            }
        _user.text = BeanPlayer.Name;
        _coins.text = BeanPlayer.Coins + string.Empty;
        _crystals.text = BeanPlayer.Crystals + string.Empty;
        _lv.text = BeanPlayer.Lv + string.Empty;
        _damage.text = BeanPlayer.D_min + "-" + BeanPlayer.D_max;
        // The slider's maximum comes from Data.ExpPlayer for the current level, and its value is
        // the player's Exp.
        _lvValue.maxValue = Data.ExpPlayer(BeanPlayer.Lv);
        _lvValue.value = BeanPlayer.Exp;
    }
}
