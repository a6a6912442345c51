/*
 * Holds one player's profile in static fields and exposes it through static properties, so every
 * caller shares the same copy. Init loads the profile from the origin SQLite database, and it must
 * run first. Until Init succeeds, hasInit stays false, UpdatePlayer drops every write, and the
 * PlayerId of BeanQhs, BeanRole and BeanSy reads guid's initial 0. Setting a property changes only
 * memory; updateDamage is the only method here that writes back to the database.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;


public class BeanPlayer
{

    /// <summary>
    /// Starts at 0, so any PlayerId read before Init returns 0.
    /// </summary>
    private static int guid = 0;
    private static int id;
    private static String name;
    private static int lv;
    private static int exp;
    private static long coins;
    private static int crystals;
    private static int skips; // 跳过次数

    /// <summary>
    /// Damage range filled from the damage_min and damage_max columns.
    /// </summary>
    private static int d_min;
    private static int d_max;
    private static int speed;
    /// <summary>
    /// Four counters (bronze, silver, gold, purple) filled from the sds_* columns; the sy* fields
    /// below form a parallel set filled from the sy_* columns.
    /// </summary>
    private static int sdsBronze;

    private static int sdsSilver;

    private static int sdsGold;

    private static int sdsPurple;

    private static int syBronze;

    private static int sySilver;

    private static int syGold;

    private static int syPurple;

    private static String sound;

    private static String bgm;

    /// <summary>
    /// Set only at the end of a successful Init; UpdatePlayer checks it, so database writes are
    /// silently skipped before then.
    /// </summary>
    private static bool hasInit = false;

    private static Dictionary<string, int> cq;

    /// <summary>
    /// Loads the player's row by matching each column name to a field, so column order does not
    /// matter and unknown columns are ignored. A column missing from the row leaves that field at
    /// its previous value. Calling Init again for another player therefore overwrites only the
    /// columns that are present.
    /// </summary>
    public static void Init(string player)
    {
        SqliteDataReader reader = DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteQuery(SqliteCmd.SQL_CHECK_PLAYER_INFO(player));
        // A null reader or an empty result means the player is unknown, so Init throws before
        // touching any field and hasInit stays false.
        if (reader == null || !reader.HasRows)
        {
            throw new Exception("Has no such player or player info was damaged.");
        }

        // Only the first row is read; any further rows for the same player are ignored.
        if (reader.Read())
        {
            for (int i = 0; i < reader.FieldCount; i++)
            {

                switch (reader.GetName(i))
                {
                    case "guid":
                        // guid is read as a native integer, while the other numeric columns are
                        // read as text and parsed.
                        Guid = reader.GetInt32(i);
                        break;
                    case "id":
                        // int.Parse throws FormatException on non-numeric text and
                        // OverflowException above 2147483647. When that happens, the reader is
                        // left open and hasInit is not set.
                        Id = int.Parse(reader.GetString(i));
                        break;
                    case "name":
                        Name = reader.GetString(i);
                        break;
                    case "lv":
                        Lv = int.Parse(reader.GetString(i));
                        break;
                    case "exp":
                        Exp = int.Parse(reader.GetString(i));
                        break;
                    case "coins":
                        // coins is parsed as long, so a stored value such as 5000000000 loads
                        // here, where int.Parse would overflow.
                        Coins = long.Parse(reader.GetString(i));
                        break;
                    case "crystals":
                        Crystals = int.Parse(reader.GetString(i));
                        break;
                    case "skips":
                        Skips = int.Parse(reader.GetString(i));
                        break;
                    case "speed":
                        Speed = int.Parse(reader.GetString(i));
                        break;
                    case "damage_min":
                        D_min = int.Parse(reader.GetString(i));
                        break;
                    case "damage_max":
                        D_max = int.Parse(reader.GetString(i));
                        break;
                    case "sds_bronze":
                        SdsBronze = int.Parse(reader.GetString(i));
                        break;
                    case "sds_silver":
                        SdsSilver = int.Parse(reader.GetString(i));
                        break;
                    case "sds_gold":
                        sdsGold = int.Parse(reader.GetString(i));
                        break;
                    case "sds_purple":
                        SdsPurple = int.Parse(reader.GetString(i));
                        break;
                    case "sy_bronze":
                        SyBronze = int.Parse(reader.GetString(i));
                        break;
                    case "sy_silver":
                        SySilver = int.Parse(reader.GetString(i));
                        break;
                    case "sy_gold":
                        SyGold = int.Parse(reader.GetString(i));
                        break;
                    case "sy_purple":
                        SyPurple = int.Parse(reader.GetString(i));
                        break;
                    case "sound":
                        Sound = reader.GetString(i);
                        break;
                    case "bgm":
                        Bgm = reader.GetString(i);
                        break;

                }

            }

        }
        // The reader is closed before hasInit is set, so the flag is only raised after every
        // column has been handled without an exception.
        reader.Close();
        hasInit = true;
    }

    public static int Guid
    {
        get
        {
            return guid;
        }

        set
        {
            guid = value;
        }
    }

    public static string Name
    {
        get
        {
            return name;
        }

        set
        {
            name = value;
        }
    }

    public static int Id
    {
        get
        {
            return id;
        }

        set
        {
            id = value;
        }
    }

    public static int Lv
    {
        get
        {
            return lv;
        }

        set
        {
            lv = value;
        }
    }

    public static int Exp
    {
        get
        {
            return exp;
        }

        set
        {
            exp = value;
        }
    }

    public static long Coins
    {
        get
        {
            return coins;
        }

        set
        {
            coins = value;
        }
    }

    public static int Crystals
    {
        get
        {
            return crystals;
        }

        set
        {
            crystals = value;
        }
    }

    public static int D_min
    {
        get
        {
            return d_min;
        }

        set
        {
            d_min = value;
        }
    }

    public static int D_max
    {
        get
        {
            return d_max;
        }

        set
        {
            d_max = value;
        }
    }

    public static int Speed
    {
        get
        {
            return speed;
        }

        set
        {
            speed = value;
        }
    }

    /// <summary>
    /// Writes both bounds as quoted values; for example, min 10 and max 25 produce the fragment
    /// damage_min='10',damage_max='25'. The in-memory D_min and D_max are not changed, so callers
    /// must also set those properties if they need the new values. The call does nothing before
    /// Init.
    /// </summary>
    public static void updateDamage(int min, int max)
    {
        UpdatePlayer(string.Format("damage_min='{0}',damage_max='{1}'", min, max));
    }

    /// <summary>
    /// Appends ".db" to the player name; for example, Name "abc" gives "abc.db", and a null Name
    /// gives ".db".
    /// </summary>
    public static String NameDB
    {
        get
        {
            return Name + ".db";
        }
    }

    public static int Skips
    {
        get
        {
            return skips;
        }

        set
        {
            skips = value;
        }
    }

    public static int SdsBronze
    {
        get
        {
            return sdsBronze;
        }

        set
        {
            sdsBronze = value;
        }
    }

    public static int SdsSilver
    {
        get
        {
            return sdsSilver;
        }

        set
        {
            sdsSilver = value;
        }
    }

    public static int SdsGold
    {
        get
        {
            return sdsGold;
        }

        set
        {
            sdsGold = value;
        }
    }

    public static int SdsPurple
    {
        get
        {
            return sdsPurple;
        }

        set
        {
            sdsPurple = value;
        }
    }

    public static int SyBronze
    {
        get
        {
            return syBronze;
        }

        set
        {
            syBronze = value;
        }
    }

    public static int SySilver
    {
        get
        {
            return sySilver;
        }

        set
        {
            sySilver = value;
        }
    }

    public static int SyGold
    {
        get
        {
            return syGold;
        }

        set
        {
            syGold = value;
        }
    }

    public static int SyPurple
    {
        get
        {
            return syPurple;
        }

        set
        {
            syPurple = value;
        }
    }

    public static String Sound
    {
        get
        {
            return sound;
        }

        set
        {
            sound = value;
        }
    }

    public static String Bgm
    {
        get
        {
            return bgm;
        }

        set
        {
            bgm = value;
        }
    }

    /// <summary>
    /// Sends a SET-style fragment, together with the current player name, to
    /// SQL_UPDATE_PLAYER_INFO. The connection is dropped after every single update.
    /// </summary>
    private static void UpdatePlayer(string cmd)
    {
        // Guards against writing with an empty profile, because name would still be null before
        // Init.
        if (!hasInit)
        {
            return;
        }
        DBManager.Get().GetDB(Consts.DB_ORIGIN_NAME).ExecuteUpdate(SqliteCmd.SQL_UPDATE_PLAYER_INFO(cmd, name));
        DBManager.Get().Disconnect(false);
    }

    /// <summary>
    /// Builds a semicolon-separated key=value summary of nine fields, for example
    /// "guid=1;id=2;...;damage_max=25". Skips, sound, bgm and the sds/sy counters are not included.
    /// </summary>
    public static string GetString()
    {
        return "guid=" + Guid + ";" +
            "id=" + Id + ";" +
            "name=" + Name + ";" +
            "lv=" + Lv + ";" +
            "exp=" + Exp + ";" +
            "coins=" + Coins + ";" +
            "crystals=" + Crystals + ";" +
            "damage_min=" + D_min + ";" +
            "damage_max=" + D_max;
    }
}
