/*
 * Gathers static helpers for a card game: effect description text, mapping SQLite reader rows onto
 * bean objects, granting new cards and stones, splitting text for the UI and computing level caps.
 * Each ParseSQLTo method walks the reader's columns by name, skips null or empty-string values and
 * fills only the fields whose column it recognises, so everything else keeps the bean's defaults.
 * The GetOne and getOne methods change shared collections in RoleManager, SyManager and
 * QhsManager, write the matching rows through DBManager, call Disconnect(false) and then raise
 * Waiter refresh flags. ParseFeel and ShowFeel share the mode and doing label tables, and getTitle
 * and getContent split a description at its first closing bracket.
 */
using System;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Holds no instance state; every member is static and is called without constructing the class.
/// </summary>
public class Utils
{
    /// <summary>
    /// U+00A0 non-breaking space, used in place of ordinary spaces by getTitle and NoBreakingSpace
    /// so text layout cannot wrap a line at those points.
    /// </summary>
    public static readonly string no_breaking_space = "\u00A0";

    /// <summary>
    /// Stat labels indexed by an effect's what code. Index 0 is empty and there are eight entries,
    /// so valid codes are 0 through 7; a larger code throws IndexOutOfRangeException in ParseFeel
    /// or ShowFeel.
    /// </summary>
    private static string[] mode = new string[] { string.Empty, "最小战斗力", "最大战斗力", "战斗力", "小宇宙爆发率" , "小宇宙伤害" ,"圣衣伤害","强化石效果"};
    /// <summary>
    /// Verb suffixes for ParseFeel: index 0 (raise) is appended for effects on oneself, index 1
    /// (reduce) for effects on the opponent.
    /// </summary>
    private static string[] doing = new string[] { "提高", "减少" };

    /// <summary>
    /// Resources.Load looks up the path inside Resources folders without a file extension; the
    /// as-cast gives null when nothing is found or the asset is not a Sprite, so callers must
    /// handle null.
    /// </summary>
    public static Sprite LoadSprite(string spriteName)
    {
        return Resources.Load(spriteName, typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// Shows the first level images and hides the rest. Level 0 or any negative level hides all of
    /// them, and a level at or above stars.Length shows all of them.
    /// </summary>
    public static void ShowStars(Image[] stars, int level = 0)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            if (i < level)
            {
                stars[i].gameObject.SetActive(true);
            }
            else
            {
                stars[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Builds one effect's text as the bracketed level name, the rate, then target, stat and amount
    /// parts. who 0 means oneself and any other value means the opponent. Example: which 0, rate
    /// 30, who 1, what 3, how 20 gives the level name, then "30%几率", "使对方", mode[3] followed by
    /// doing[1], and "20%".
    /// </summary>
    public static string ParseFeel(int which, int rate, int who, int what, int how)
    {
        string who_des = string.Empty, mode_des = string.Empty, do_des = string.Empty, rate_des = string.Empty;
        // The rate part is always included, even when the branches below leave every other part
        // empty.
        rate_des = rate + "%几率";

        if (who == 0)
        {
            // For oneself, how 1 stands for the fixed max-power text, so a literal 1% boost cannot
            // be expressed through this path.
            if (how == 1)
            {
                who_des = "使自己打出最大战斗力";
            }
            else
            {
                who_des = "使自己";
                mode_des = mode[what] + doing[0];
                do_des = how + "%";
            }
        }
        else
        {
            // For the opponent, how 0 selects a fixed outcome by what. Only 1, 6 and 7 have text,
            // so any other what with how 0 produces only the level name and rate.
            if (how == 0)
            {
                if (what == 1)
                {
                    who_des = "使对方出最小战斗力";
                }
                if (what == 6)
                {
                    who_des = "击碎对方圣衣";
                }
                if (what == 7)
                {
                    who_des = "使对方强化石失效";
                }
            }
            else
            {
                // Any non-zero how against the opponent is shown as a percentage reduction of the
                // stat labelled mode[what].
                who_des = "使对方";
                mode_des = mode[what] + doing[1];
                do_des = how + "%";
            }
        }

        // Consts.feel_level is indexed by which, so which must be a valid index of that table or
        // this throws.
        return string.Format("【{0}】 {1}{2}{3}{4}", Consts.feel_level[which], rate_des, who_des, mode_des, do_des);
    }

    /// <summary>
    /// Returns display text for a role's effect slot. which 3 and 4 give fixed strings without
    /// touching role. Values 0, 1 and 2 read the who, what and how codes from the Feel_6, Feel_7
    /// and Feel_8 fields and describe them as ParseFeel does, but without a rate. The Feel_9 fields
    /// are not read here.
    /// </summary>
    public static string ShowFeel(int which, BeanRole role)
    {
        if(which == 3)
        {
            return "爆发【第九感】 必杀技爆发率提高3倍";
        }
        if(which == 4)
        {
            return "【圣衣觉醒】 人物、圣衣战力各提高50%";
        }

        // Slots 0, 1 and 2 hold the who, what and how codes in that order.
        int[] feel = new int[3];
        switch (which)
        {
            case 0:
                feel[0] = role.Feel_6_who;
                feel[1] = role.Feel_6_what;
                feel[2] = role.Feel_6_how;
                break;
            case 1:
                feel[0] = role.Feel_7_who;
                feel[1] = role.Feel_7_what;
                feel[2] = role.Feel_7_how;
                break;
            case 2:
                feel[0] = role.Feel_8_who;
                feel[1] = role.Feel_8_what;
                feel[2] = role.Feel_8_how;
                break;
            // Any which outside 0 to 4 leaves all three codes at 0. That takes the self branch
            // with how 0, so the text is the self-boost phrase, the empty mode[0] label and "0%",
            // and the later feel_level lookup still uses that which.
            default:
                break;
        }

        string who_des =string.Empty, mode_des = string.Empty, do_des = string.Empty;
       
        if (feel[0] == 0)
        {
            if (feel[2] == 1)
            {
                who_des = "打出最大战斗力";
            }
            else
            {
                who_des = "提升自己";
                mode_des = mode[feel[1]];
                do_des = feel[2] + "%";
            }
        }
        else
        {
            // Uses the same rule as ParseFeel: how 0 against the opponent picks a fixed phrase by
            // what, and what values other than 1, 6 and 7 leave the text empty.
            if (feel[2] == 0)
            {
                if (feel[1] == 1)
                {
                    who_des = "使对方出最小战斗力";
                }
                if (feel[1] == 6)
                {
                    who_des = "击碎对方圣衣";
                }
                if (feel[1] == 7)
                {
                    who_des = "击碎对方强化石";
                }
            }
            else
            {
                who_des = "降低对方";
                mode_des = mode[feel[1]];
                do_des = feel[2] + "%";
            }
        }

        // The parts are joined directly with no rate. which indexes Consts.feel_level here as
        // well.
        return "爆发【"+Consts.feel_level[which]+"】 " + who_des + mode_des + do_des;
    }

    /// <summary>
    /// Maps the current row of sdr onto a new BeanRole by column name, so column order does not
    /// matter and unknown columns are ignored. The reader must already sit on a row. Most columns
    /// are read with GetString and then parsed, so they are expected as text; int.Parse throws
    /// FormatException on non-numeric text.
    /// </summary>
    public static BeanRole ParseSQLToRole(SqliteDataReader sdr)
    {
        // Created before the null check, so a null reader still returns a BeanRole with all fields
        // at their defaults.
        BeanRole record = new BeanRole();
        if (sdr == null)
        {
            return record;
        }

        for (int i = 0; i < sdr.FieldCount; i++)
        {
            // Null columns and empty strings are skipped, and the bean keeps its defaults for
            // them. A non-string value never equals string.Empty, so only text columns can be
            // skipped by the second test.
            if (sdr.IsDBNull(i) || sdr.GetValue(i).Equals(string.Empty))
            {
                continue;
            }
            string fieldName = sdr.GetName(i);
            // guid is read with GetInt32 rather than parsed, so this column is expected as an
            // integer. It is a separate if, so a guid column still runs through the else-if chain
            // below, where no name matches it.
            if (fieldName.Equals("guid"))
            {
                record.Guid = sdr.GetInt32(i);
            }
            if (fieldName.Equals("id"))
            {
                record.Id = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("card_type"))
            {
                record.Type = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("card_base"))
            {
                record.Role_base = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("name"))
            {
                record.Name = sdr.GetString(i);
            }
            else if (fieldName.Equals("lv"))
            {
                record.Lv = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("star"))
            {
                record.Star = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("damage_min"))
            {
                record.D_min = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("damage_max"))
            {
                record.D_max = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("bf_rate"))
            {
                // Unlike most numeric columns here, bf_rate and bf_up are parsed as float.
                // float.Parse follows the current culture's decimal separator.
                record.Bf_rate = float.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("bf_up"))
            {
                record.Bf_up = float.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("quality_min"))
            {
                record.Quality_min = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("quality_max"))
            {
                record.Quality_max = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("quality_curr"))
            {
                record.Quality_curr = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("up_sy_type"))
            {
                record.UpSyType = sdr.GetString(i);
            }
            else if (fieldName.Equals("up_sy_rate"))
            {
                record.UpSyRate = sdr.GetString(i);
            }
            else if (fieldName.Equals("cloth_match"))
            {
                record.Cloth_match = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("cloth_content"))
            {
                record.Cloth_content = sdr.GetString(i);
            }
            else if (fieldName.Equals("skill"))
            {
                record.Skill = sdr.GetString(i);
            }
            else if (fieldName.Equals("skill_id"))
            {
                record.Skill_id = sdr.GetString(i);
            }
            else if (fieldName.Equals("skill_name"))
            {
                record.SkillName = sdr.GetString(i);
            }
            else if (fieldName.Equals("skill_lv"))
            {
                record.Skill_lv = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("skill_used"))
            {
                record.Skill_used = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("part_who_1"))
            {
                record.Part_who_1 = sdr.GetString(i);
            }
            else if (fieldName.Equals("part_which_1"))
            {
                record.Part_which_1 = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("part_how_1"))
            {
                record.Part_how_1 = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("part_what_1"))
            {
                record.Part_what_1 = sdr.GetString(i);
            }
            else if (fieldName.Equals("part_who_2"))
            {
                record.Part_who_2 = sdr.GetString(i);
            }
            else if (fieldName.Equals("part_which_2"))
            {
                record.Part_which_2 = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("part_how_2"))
            {
                record.Part_how_2 = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("part_what_2"))
            {
                record.Part_what_2 = sdr.GetString(i);
            }
             else if (fieldName.Equals("feel_6_rate"))
            {
                record.Feel_6_rate = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("feel_6_who"))
            {
                record.Feel_6_who = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("feel_6_what"))
            {
                record.Feel_6_what = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("feel_6_how"))
            {
                record.Feel_6_how = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("feel_6_get"))
            {
                record.Feel_6_get = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("feel_7_rate"))
            {
                record.Feel_7_rate = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("feel_7_who"))
            {
                record.Feel_7_who = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("feel_7_what"))
            {
                record.Feel_7_what = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("feel_7_how"))
            {
                record.Feel_7_how = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("feel_7_get"))
            {
                record.Feel_7_get = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("feel_8_rate"))
            {
                record.Feel_8_rate = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("feel_8_who"))
            {
                record.Feel_8_who = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("feel_8_what"))
            {
                record.Feel_8_what = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("feel_8_how"))
            {
                record.Feel_8_how = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("feel_8_get"))
            {
                record.Feel_8_get = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("feel_9_rate"))
            {
                record.Feel_9_rate = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("feel_9_who"))
            {
                record.Feel_9_who = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("feel_9_what"))
            {
                record.Feel_9_what = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("feel_9_how"))
            {
                record.Feel_9_how = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("feel_9_get"))
            {
                record.Feel_9_get = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("exp"))
            {
                record.Exp = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("exp_now"))
            {
                record.Exp_now = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("coin_now"))
            {
                record.Coin_now = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("detail"))
            {
                record.Detail = sdr.GetString(i);
            }
            else if (fieldName.Equals("get"))
            {
                record.Get = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("equipe"))
            {
                record.Equipe = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("equipe_sy"))
            {
                record.Equipe_sy = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("equipe_qhs"))
            {
                record.Equipe_qhs = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("cost"))
            {
                record.Cost = sdr.GetString(i);
            }
        }

        return record;
    }

    /// <summary>
    /// Maps a row onto a BeanSy the same way ParseSQLToRole does. card_base goes to Sy_base and
    /// cloth_content goes to Content, and damage is a single value rather than a min and max pair.
    /// </summary>
    public static BeanSy ParseSQLToSy(SqliteDataReader sdr)
    {
        BeanSy record = new BeanSy();
        if (sdr == null)
        {
            return record;
        }

        for (int i = 0; i < sdr.FieldCount; i++)
        {
            if (sdr.IsDBNull(i) || sdr.GetValue(i).Equals(string.Empty))
            {
                continue;
            }
            string fieldName = sdr.GetName(i);
            // As in ParseSQLToRole, guid has its own if ahead of the else-if chain and is read
            // with GetInt32.
            if (fieldName.Equals("guid"))
            {
                record.Guid = sdr.GetInt32(i);
            }
            if (fieldName.Equals("id"))
            {
                record.Id = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("card_type"))
            {
                record.Type = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("card_base"))
            {
                record.Sy_base = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("name"))
            {
                record.Name = sdr.GetString(i);
            }
            else if (fieldName.Equals("lv"))
            {
                record.Lv = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("damage"))
            {
                record.Damage = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("up_type"))
            {
                record.UpType = sdr.GetString(i);
            }
            else if (fieldName.Equals("up_rate"))
            {
                record.UpRate = sdr.GetString(i);
            }
            else if (fieldName.Equals("match"))
            {
                record.Match = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("cloth_content"))
            {
                record.Content = sdr.GetString(i);
            }
            else if (fieldName.Equals("star"))
            {
                record.Star = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("quality_min"))
            {
                record.Quality_min = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("quality_max"))
            {
                record.Quality_max = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("quality_curr"))
            {
                record.Quality_curr = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("exp"))
            {
                record.Exp = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("exp_now"))
            {
                record.Exp_now = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("coin_now"))
            {
                record.Coin_now = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("get"))
            {
                record.Get = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("equipe"))
            {
                record.Equipe = int.Parse(sdr.GetString(i));
            }
             else if (fieldName.Equals("cost"))
            {
                record.Cost = sdr.GetString(i);
            }
        }

        return record;
    }

    /// <summary>
    /// Maps a row onto a BeanQhs; the count column is stored in Free. The get and equipe columns
    /// are matched but nothing is stored for them, so the bean keeps its defaults there.
    /// </summary>
    public static BeanQhs ParseSQLToQhs(SqliteDataReader sdr)
    {
        BeanQhs record = new BeanQhs();
        if (sdr == null)
        {
            return record;
        }

        for (int i = 0; i < sdr.FieldCount; i++)
        {
            if (sdr.IsDBNull(i) || sdr.GetValue(i).Equals(string.Empty))
            {
                continue;
            }
            string fieldName = sdr.GetName(i);
            // Here guid heads the else-if chain, so a matched guid column skips the other
            // comparisons.
            if (fieldName.Equals("guid"))
            {
                record.Guid = sdr.GetInt32(i);
            }
            else if (fieldName.Equals("id"))
            {
                record.Id = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("card_type"))
            {
                record.Type = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("name"))
            {
                record.Name = sdr.GetString(i);
            }
            else if (fieldName.Equals("count"))
            {
                record.Free = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("target"))
            {
                record.Target = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("rate"))
            {
                record.Rate = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("get"))
            {
              
            }
            else if (fieldName.Equals("equipe"))
            {
               
            }
        }

        return record;
    }

    /// <summary>
    /// Maps a row onto a BeanFightMain using only guid, id, name and state. Any other column is
    /// ignored.
    /// </summary>
    public static BeanFightMain ParseSQLToFightMain(SqliteDataReader sdr)
    {
        BeanFightMain record = new BeanFightMain();
        if (sdr == null)
        {
            return record;
        }

        for (int i = 0; i < sdr.FieldCount; i++)
        {
            if (sdr.IsDBNull(i) || sdr.GetValue(i).Equals(string.Empty))
            {
                continue;
            }
            string fieldName = sdr.GetName(i);
            if (fieldName.Equals("guid"))
            {
                record.Guid = sdr.GetInt32(i);
            }
            else if (fieldName.Equals("id"))
            {
                record.Id = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("name"))
            {
                record.Name = sdr.GetString(i);
            }
            else if (fieldName.Equals("state"))
            {
                record.State = int.Parse(sdr.GetString(i));
            }
        }

        return record;
    }

    /// <summary>
    /// Maps a row onto a BeanFightMission. Unlike ParseSQLToRole, bf_rate and bf_up are parsed as
    /// int here, so stored text such as "1.5" throws FormatException.
    /// </summary>
    public static BeanFightMission ParseSQLToFightMission(SqliteDataReader sdr)
    {
        BeanFightMission record = new BeanFightMission();
        if (sdr == null)
        {
            return record;
        }

        for (int i = 0; i < sdr.FieldCount; i++)
        {
            if (sdr.IsDBNull(i) || sdr.GetValue(i).Equals(string.Empty))
            {
                continue;
            }
            string fieldName = sdr.GetName(i);
            if (fieldName.Equals("guid"))
            {
                record.Guid = sdr.GetInt32(i);
            }
            else if (fieldName.Equals("id"))
            {
                record.Id = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("name"))
            {
                record.Name = sdr.GetString(i);
            }
            else if (fieldName.Equals("state"))
            {
                record.State = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("boss"))
            {
                record.Boss = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("count"))
            {
                record.Count = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("damage"))
            {
                record.Damage = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("bf_rate"))
            {
                record.Bf_rate = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("bf_up"))
            {
                record.Bf_up = int.Parse(sdr.GetString(i));
            }

        }

        return record;
    }

    /// <summary>
    /// Maps a row onto a BeanArena. The status column goes to Status, and type, rate and count are
    /// kept as raw strings without parsing.
    /// </summary>
    public static BeanArena ParseSQLToArena(SqliteDataReader sdr)
    {
        BeanArena record = new BeanArena();
        if (sdr == null)
        {
            return record;
        }

        for (int i = 0; i < sdr.FieldCount; i++)
        {
            if (sdr.IsDBNull(i) || sdr.GetValue(i).Equals(string.Empty))
            {
                continue;
            }
            string fieldName = sdr.GetName(i);
            if (fieldName.Equals("guid"))
            {
                record.Guid = sdr.GetInt32(i);
            }
            else if (fieldName.Equals("id"))
            {
                record.Id = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("name"))
            {
                record.Name = sdr.GetString(i);
            }
            else if (fieldName.Equals("status"))
            {
                record.Status = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("boss_id"))
            {
                record.BossId = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("damage"))
            {
                record.Damage = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("bf_rate"))
            {
                record.BfRate = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("bf_up"))
            {
                record.BfUp = int.Parse(sdr.GetString(i));
            }
            else if (fieldName.Equals("type"))
            {
                record.Type = sdr.GetString(i);
            }
            else if (fieldName.Equals("rate"))
            {
                record.Rate = sdr.GetString(i);
            }
            else if (fieldName.Equals("count"))
            {
                record.Count = sdr.GetString(i);
            }
        }

        return record;
    }

    /// <summary>
    /// Grants one role card built from the CloneObject result of RoleManager.OriginRole[id]. The
    /// new role is inserted into the player database, added to the free list, and the template is
    /// marked as obtained in the origin database and in memory. Only after that is the refresh flag
    /// set.
    /// </summary>
    public static void GetOneSds(int id, int quality = 0)
    {
        BeanRole role = (BeanRole)Tools.CloneObject(RoleManager.OriginRole[id]);
        // A positive quality is used as given; zero or a negative value falls through to a random
        // roll.
        role.Quality_curr = quality;
        if (quality <= 0)
        {
            // Random.Range with int arguments excludes the upper bound, which is why 1 is added.
            // With Quality_min 2 and Quality_max 5 it returns 2, 3, 4 or 5.
            role.Quality_curr = Random.Range(role.Quality_min, role.Quality_max + 1);
        }

        // The value ExecuteInsert returns is stored as the role's guid before the role is added to
        // ArrayFree, so the in-memory copy carries it.
        role.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sds", role.ToString()));
        Debug.Log("sds guid = "+role.Guid);
        RoleManager.ArrayFree.Add(role);
        // The list is sorted again after every add so ArrayFree stays in SdsComparer.sortSds
        // order.
        RoleManager.ArrayFree.Sort(SdsComparer.sortSds);

        // This update goes to the origin database, not the player database used for the insert,
        // and both writes come before the single Disconnect call.
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SDS_ORIGIN("get='1'", id + string.Empty));
        DBManager.Get().Disconnect(false);
        // Sets Get on the in-memory template to match the database update, so later reads agree
        // without reloading.
        RoleManager.OriginRole[id].Get = 1;
        Waiter.FLAG_REFRESH_TJ_SDS = true;
    }

    /// <summary>
    /// Follows the same flow as GetOneSds for SyManager.OriginSy: it inserts into origin_sy, sorts
    /// with SdsComparer.sortSy and raises FLAG_REFRESH_TJ_SY. The origin update receives id as an
    /// int, where GetOneSds passes it as a string.
    /// </summary>
    public static void GetOneSy(int id, int quality = 0)
    {
        BeanSy sy = (BeanSy)Tools.CloneObject(SyManager.OriginSy[id]);
        sy.Quality_curr = quality;
        if (quality <= 0)
        {
            // Uses the same inclusive range as GetOneSds: Quality_min through Quality_max.
            sy.Quality_curr = Random.Range(sy.Quality_min, sy.Quality_max + 1);
        }

        sy.Guid = DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteInsert(SqliteCmd.SQL_INSERT("origin_sy", sy.ToString()));
        Debug.Log("sy guid = " + sy.Guid);
        SyManager.ArrayFree.Add(sy);
        SyManager.ArrayFree.Sort(SdsComparer.sortSy);

        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_SY_ORIGIN("get='1'", id));
        DBManager.Get().Disconnect(false);
        SyManager.OriginSy[id].Get = 1;
        Waiter.FLAG_REFRESH_TJ_SY = true;
    }

    /// <summary>
    /// Adds one stone of kind id. It increments Free on the QhsAll entry, writes that entry's Count
    /// to the player database, disconnects, and then raises three refresh flags.
    /// </summary>
    public static void getOneQhs(int id)
    {
        QhsManager.QhsAll[id].Free++;
        // The value written is QhsAll[id].Count, and it is read after Free has been incremented.
        DBManager.Get().GetDB(BeanPlayer.NameDB).ExecuteUpdate(SqliteCmd.SQL_UPDATE_QHS_INFO(QhsManager.QhsAll[id].Count, id));
        DBManager.Get().Disconnect(false);

        Waiter.FLAG_REFRESH_CARD_QHS = true;
        Waiter.FLAG_REFRESH_ON_QHS = true;
        Waiter.FLAG_REFRESH_MAIN_COMBINE = true;
    }

    /// <summary>
    /// Returns the text up to and including the first '】', with spaces made non-breaking. Null,
    /// empty, or text without '】' is returned unchanged. Example: "【A B】 body" gives "【A", U+00A0
    /// and "B】".
    /// </summary>
    public static string getTitle(string content)
    {
        if (string.IsNullOrEmpty(content) || !content.Contains("】"))
        {
            return content;
        }
        return content.Substring(0, content.IndexOf('】') + 1).Replace(" ", no_breaking_space);
    }

    /// <summary>
    /// Returns what follows the first '】', including any leading space: "【A】 body" gives " body".
    /// The guard checks for '【' but the split uses '】', so text with '【' and no '】' gets IndexOf
    /// -1, start index 0, and is returned whole.
    /// </summary>
    public static string getContent(string content)
    {
        if (string.IsNullOrEmpty(content) || !content.Contains("【"))
        {
            return content;
        }
        return content.Substring(content.IndexOf('】') + 1);
    }

    /// <summary>
    /// Replaces every ordinary space with U+00A0 so layout cannot wrap there. A null source throws
    /// NullReferenceException.
    /// </summary>
    public static string NoBreakingSpace(string source)
    {
        return source.Replace(" ", no_breaking_space);
    }

    /// <summary>
    /// Returns a card's level cap. Five stars gives 300 for any type. Otherwise types above 2 get
    /// 60 plus 10 per star and all other types get 50 plus 10 per star. Example: type 1 with 3
    /// stars gives 80, and type 3 with 3 stars gives 90.
    /// </summary>
    public static int CardLvMax(int type, int star)
    {
        if (star == 5)
        {
            return 300;
        }
        if (type > 2)
        {
            return 60 + star * 10;
        }
        return 50 + star * 10;
    }
}
