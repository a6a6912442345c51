/*
 * Holds shared settings for the card game: card limits, currency caps, tier colours, rich-text
 * helpers, builders for resource path strings, and lookup tables indexed by level or tier.
 * Everything is static, so the public static fields and arrays are one shared copy that any caller
 * can change. The tier colours exist twice, as Color values for COLOR_TYPE and as hex strings for
 * TEXT_RICH_COLOR.
 */
using UnityEngine;

/// <summary>
/// 游戏中用到的常量
/// </summary>
public class Consts
{
    /// <summary>
    /// Starts false and is a public static, so the single process-wide value can be set from
    /// anywhere; nothing here reads it.
    /// </summary>
    public static bool isCloned = false;
    /** 最多多少圣斗士卡片 */
    public const int COUNT_SDS_CARD = 1000;
    /** 每页展示的卡片数量 */
    public static int COUNT_ITEM_PAGE_PER = 30;

    /// <summary>
    /// Color32 channels are 0–255 and turn into 0–1 floats when stored as Color, so 139 becomes
    /// about 0.545. These four match COLOR_BRONZE through COLOR_PURPLE below, e.g. (0,139,139) is
    /// #008B8B.
    /// </summary>
    public static Color color_bronze = new Color32(0, 139, 139, 255);
    public static Color color_silver = new Color32(192, 192, 192, 255);
    public static Color color_golden = new Color32(218, 165, 32, 255);
    public static Color color_purple = new Color32(147, 112, 219, 255);


    /** 文字加颜色 */
    public const string COLOR_RED = "#FF0000";
    /// <summary>
    /// Hex strings meant as the color argument of TEXT_RICH_COLOR.
    /// </summary>
    public const string COLOR_GREEN = "#00FF00";
    public const string COLOR_BLUE = "#0000FF";
    public const string COLOR_YELLOW = "#FFFF00";
    public const string COLOR_WHITE = "#FFFFFF";
    public const string COLOR_BLACK = "#000000";
    public const string COLOR_BRONZE = "#008B8B";
    public const string COLOR_SILVER = "#C0C0C0";
    public const string COLOR_GOLDEN = "#DAA520";
    public const string COLOR_PURPLE = "#9370DB";

    /** 最大金币 */
    public const int COUNT_COIN_MAX = 999999999;
    /** 最大钻石数量 */
    public const int COUNT_CRYSTAL_MAX = 9999999;

    /**
     * 转换指定串，加上颜色标签
     * @param str
     * @param color
     * @return
     */
    public static string TEXT_RICH_COLOR(string str, string color)
    {
        // Wraps str in a Unity rich-text colour tag without changing it, e.g. ("100", COLOR_RED)
        // gives <color='#FF0000'>100</color>.
        return string.Format (@"<color='{0}'>{1}</color>", color, str);
    }
    /**
     * 转换指定串，加上强调标签
     * @param str
     * @return
     */
    public static string TEXT_RICH_BOLD(string str)
    {
        // TEXT_RICH_BOLD("x") gives <b>x</b>; it can be nested with TEXT_RICH_COLOR.
        return string.Format (@"<b>{0}</b>", str);
    }

    /// <summary>
    /// 根据类型返回指定颜色
    /// </summary>
    /// <returns>The type.</returns>
    /// <param name="id">1 青铜 2 白银 3 黄金 4 神圣</param>
    public static Color COLOR_TYPE(int id)
    {
        // Tier 1–4 map to the four tier colours; 0, negatives and anything above 4 all return
        // white.
        switch (id)
        {
            case 0: 
                { return Color.white; }
            case 1: 
                { return color_bronze; }
            case 2: 
                { return color_silver; }
            case 3: 
                { return color_golden; }
            case 4: 
                { return color_purple; }
            default:
                { return Color.white; }
        }
    }

    /// <summary>
    /// Each builder has a string and an int overload that give the same text for the same digits,
    /// e.g. CARD_ROLE(12) and CARD_ROLE("12") both give "cardjiaose/role_12". The _FACE variants
    /// add a suffix after the id.
    /// </summary>
    public static string CARD_ROLE(string id) { return string.Format (@"cardjiaose/role_{0}", id); }
    public static string CARD_ROLE(int id) { return string.Format (@"cardjiaose/role_{0}", id); }
    public static string CARD_ROLE_FACE(string id) { return string.Format (@"cardjiaose/role_{0}_face", id); }
    public static string CARD_ROLE_FACE(int id) { return string.Format (@"cardjiaose/role_{0}_face", id); }
    public static string CARD_ROLE_BODY(string id) 
    { 
        return string.Format (@"cardjiaosebody/role_body_{0}", id); 
    }
    public static string CARD_ROLE_BODY(int id) { return string.Format (@"cardjiaosebody/role_body_{0}", id); }
    public static string CARD_SY(string id) { return string.Format (@"cardsy/equip1_{0}", id); }
    public static string CARD_SY(int id) { return string.Format (@"cardsy/equip1_{0}", id); }
    public static string CARD_SY_FACE(string id) { return string.Format (@"cardsy/equip1_{0}_face", id); }
    public static string CARD_SY_FACE(int id) { return string.Format (@"cardsy/equip1_{0}_face", id); }
    public static string CARD_QHS(string id) { return string.Format (@"cardqhs/card_equip2_{0}", id); }
    public static string CARD_QHS(int id) { return string.Format (@"cardqhs/card_equip2_{0}", id); }
    public static string CARD_QHS_FACE(string id) { return string.Format (@"cardqhs/card_equip2_{0}_face", id); }
    public static string CARD_QHS_FACE(int id) { return string.Format (@"cardqhs/card_equip2_{0}_face", id); }

    /// <summary>
    /// Background paths differ only by prefix and suffix: CARD_BG(3) gives "newCardBg/card_bg_3",
    /// CARD_BG_0(3) gives "newCardBg/card_bg_3_0" and CARD_BG_2(3) gives "newCardBg/card_bg_3_2".
    /// </summary>
    public static string CARD2_BG(string id) { return string.Format (@"newCardBg/card2_bg_{0}", id); }
    public static string CARD2_BG(int id) { return string.Format (@"newCardBg/card2_bg_{0}", id); }
    public static string CARD2_FACE_BG(string id) { return string.Format (@"newCardBg/card2_face_bg_{0}", id); }
    public static string CARD2_FACE_BG(int id) { return string.Format (@"newCardBg/card2_face_bg_{0}", id); }
    public static string CARD_BG(string id) { return string.Format (@"newCardBg/card_bg_{0}", id); }
    public static string CARD_BG(int id) { return string.Format (@"newCardBg/card_bg_{0}", id); }
    public static string CARD_BG_0(string id) { return string.Format (@"newCardBg/card_bg_{0}_0", id); }
    public static string CARD_BG_0(int id) { return string.Format (@"newCardBg/card_bg_{0}_0", id); }
    public static string CARD_BG_2(string id) { return string.Format (@"newCardBg/card_bg_{0}_2", id); }
    public static string CARD_BG_2(int id) { return string.Format (@"newCardBg/card_bg_{0}_2", id); }
    public static string CARD_BG_LEVEL(string id) { return string.Format (@"newCardBg/card_bg_level_{0}", id); }
    public static string CARD_BG_LEVEL(int id) { return string.Format (@"newCardBg/card_bg_level_{0}", id); }
    public static string CARD_FACE_BG(string id) { return string.Format (@"newCardBg/card_face_bg_{0}", id); }
    public static string CARD_FACE_BG(int id) { return string.Format (@"newCardBg/card_face_bg_{0}", id); }
    public static string CARD_FACE_BG_0(string id) { return string.Format (@"newCardBg/card_face_bg_{0}_0", id); }
    public static string CARD_FACE_BG_0(int id) { return string.Format (@"newCardBg/card_face_bg_{0}_0", id); }
    /// <summary>
    /// The format string has no placeholders, so string.Format returns it unchanged.
    /// </summary>
    public static string CARD_LOCK() { return string.Format (@"newCardBg/card_lock"); }
    public static string CARD_FACE_LOCK() { return string.Format (@"newCardBg/card_face_lock"); }

    public static string CARD_FACE_EMPTY() { return string.Format(@"newCardBg/home_card_s_0"); }
    /// <summary>
    /// Built by concatenation instead of Format, with the same result: SKILL_BG(2) gives
    /// "skill/skill_bg_2".
    /// </summary>
    public static string SKILL_BG(int type) { return @"skill/skill_bg_" + type; }
    /// <summary>
    /// index goes right after "t" and id after the underscore: ("1", "5") gives "skill/t1_5".
    /// </summary>
    public static string SKILL_NAME(string index, string id) { return string.Format (@"skill/t{0}_{1}", index, id); }

    /** 奇迹之匣 - 强化石 */
    public static string[] level_qhs = new string[]{ "一级", "二级", "三级", "四级", "五级", "六级", "七级", "八级", "九级", "十级" };
    /// <summary>
    /// Five entries, so valid indexes run from 0 to 4; level_qhs above has ten, from 0 to 9.
    /// </summary>
    public static string[] type_qhs = new string[]{ "最小战力", "最大战力", "战力", "小宇宙爆发", "小宇宙伤害" };

    /** 第六感等灵感等级 */
    public static string[] feel_level = new string[]{ "第六感", "第七感", "第八感", "第九感", "圣衣觉醒" };
    /** 第六感等灵感几率 几率不能降低，只能提高 */
    public static int[] skill_rate = new int[]{ 0, 5, 8, 10, 12, 15 };

    /** up */
    public static int[] skill_up = new int[]{ 0, 120, 135, 150, 165, 180 };

    /** DB名字 */
    public static string DB_ORIGIN_NAME = "sds_origin.db";
    /// <summary>
    /// Five entries, with 0 at index 0. Like the other arrays here it is a public static field, not
    /// readonly, so its elements can be changed by any caller for the whole process.
    /// </summary>
    public static int[] RATE_REWARD_CARD_ROLE = new int[]{ 0, 500, 300, 5, 1 };
    /** 战魂碎片名称 */
    public static string[] REWARD_SOUL_NAME = new string[]{ "青铜战魂", "白银战魂", "黄金战魂", "紫金战魂" };
    /** 圣衣碎片名称 */
    public static string[] REWARD_SY_NAME = new string[]{ "青铜圣衣碎片", "白银圣衣碎皮", "黄金圣衣碎片", "神圣衣碎皮" };
    /** 表名，用以随机获取碎片 */
    public static string[] REWARD_SOUL_TABLE = new string[]{ "sds_bronze", "sds_silver", "sds_gold", "sds_purple" };
    /** 表名，用以随机获取碎片 */
    public static string[] REWARD_SY_TABLE = new string[]{ "sy_bronze", "sy_silver", "sy_gold", "sy_purple" };

}
