/// <summary>
/// 各界面的刷新标记：置为true后，对应界面在下一次Update中刷新
/// </summary>
public class Waiter
{
    /** 展示玩家自身状态的界面，开始时需要刷新 */
    public static bool FLAG_REFRESH_PLAYER = true;
    /// <summary>
    /// These start true like FLAG_REFRESH_PLAYER; every flag is public static, so any code can set
    /// or clear it and the value lasts for the whole run.
    /// </summary>
    public static bool FLAG_REFRESH_PLAYER_WITH_DAMAGE = true;
    public static bool FLAG_REFRESH_MAIN_TEAM = true;
    public static bool FLAG_REFRESH_CARD_ZR = true;
    public static bool FLAG_REFRESH_CARD_SDS = true;
    public static bool FLAG_REFRESH_CARD_SY = true;
    public static bool FLAG_REFRESH_CARD_QHS = true;
    public static bool FLAG_REFRESH_MAIN_COMBINE = true;
    public static bool FLAG_REFRESH_ON_SDS = true;
    public static bool FLAG_REFRESH_ON_SY = true;
    public static bool FLAG_REFRESH_ON_QHS = true;
    public static bool FLAG_REFRESH_SHOP = true;
    public static bool FLAG_REFRESH_MISSION_MENU = true;
    public static bool FLAG_REFRESH_MISSION_ARENA = true;
    public static bool FLAG_REFRESH_TJ_SDS = true;
    public static bool FLAG_REFRESH_TJ_SY = true;

    /** 需要先选择的界面 */
    public static bool FLAG_REFRESH_FIGHT = false;
    /// <summary>
    /// These start false like FLAG_REFRESH_FIGHT and stay false until other code sets them true.
    /// </summary>
    public static bool FLAG_REFRESH_MISSION = false;
    public static bool FLAG_REFRESH_IMPROVE_SDS = false;
    public static bool FLAG_REFRESH_IMPROVE_SY = false;
    public static bool FLAG_REFRESH_UPDATE_SDS = false;
    public static bool FLAG_REFRESH_UPDATE_SY = false;
    public static bool FLAG_REFRESH_IMPROVE_LIST_SDS = false;
    public static bool FLAG_REFRESH_IMPROVE_LIST_SY = false;
    public static bool FLAG_REFRESH_SKILL_LIST_SDS = false;
}
