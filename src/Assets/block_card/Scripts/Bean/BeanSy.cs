/*
 * Holds one sy card's record as mutable properties. ToString flattens the record into a
 * comma-separated list of single-quoted values with a leading unquoted null, following the same
 * pattern as BeanRole. PlayerId always returns the shared BeanPlayer.Guid, so the flattened record
 * takes its owner from the currently loaded player.
 */
using System;

public class BeanSy
{
    private int guid;
    private int id;
    private int type;
    private int sy_base;
    private string name;
    private int lv;
    private int damage;
    /// <summary>
    /// up_type and up_rate are raw strings, passed through to ToString without parsing.
    /// </summary>
    private string up_type;
    private string up_rate;
    private int match;
    private string content;
    private int star;
    private int quality_min;
    private int quality_max;
    private int quality_curr;
    private int exp;
    private int exp_now;
    private int coin_now;
    private int get;
    private int equipe;
    /// <summary>
    /// Not read anywhere here; PlayerId returns BeanPlayer.Guid instead.
    /// </summary>
    private int player_id;
    private string cost;

    public BeanSy()
    {
    }

    public int Guid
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

    public int Id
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

    public int Type
    {
        get
        {
            return type;
        }

        set
        {
            type = value;
        }
    }

    public string Name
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

    public int Lv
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

    public int Damage
    {
        get
        {
            return damage;
        }

        set
        {
            damage = value;
        }
    }

    public string UpType
    {
        get
        {
            return up_type;
        }

        set
        {
            up_type = value;
        }
    }

    public string UpRate
    {
        get
        {
            return up_rate;
        }

        set
        {
            up_rate = value;
        }
    }

    public int Match
    {
        get
        {
            return match;
        }

        set
        {
            match = value;
        }
    }

    public string Content
    {
        get
        {
            return content;
        }

        set
        {
            content = value;
        }
    }

    public int Star
    {
        get
        {
            return star;
        }

        set
        {
            star = value;
        }
    }

    public int Quality_min
    {
        get
        {
            return quality_min;
        }

        set
        {
            quality_min = value;
        }
    }

    public int Quality_max
    {
        get
        {
            return quality_max;
        }

        set
        {
            quality_max = value;
        }
    }

    public int Quality_curr
    {
        get
        {
            return quality_curr;
        }

        set
        {
            quality_curr = value;
        }
    }

    public int Exp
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

    public int Exp_now
    {
        get
        {
            return exp_now;
        }

        set
        {
            exp_now = value;
        }
    }

    public int Coin_now
    {
        get
        {
            return coin_now;
        }

        set
        {
            coin_now = value;
        }
    }

    /// <summary>
    /// Named Get; inside its accessors, `get` refers to the lowercase field, because the keyword
    /// only applies at the start of an accessor.
    /// </summary>
    public int Get
    {
        get
        {
            return get;
        }

        set
        {
            get = value;
        }
    }

    public int Equipe
    {
        get
        {
            return equipe;
        }

        set
        {
            equipe = value;
        }
    }

    /// <summary>
    /// Returns the loaded player's Guid for every instance, or 0 before BeanPlayer.Init.
    /// </summary>
    public int PlayerId
    {
        get
        {
            return BeanPlayer.Guid;
        }

    }

    public string Cost
    {
        get
        {
            return cost;
        }

        set
        {
            cost = value;
        }
    }

    public int Sy_base
    {
        get
        {
            return sy_base;
        }

        set
        {
            sy_base = value;
        }
    }

    /// <summary>
    /// Produces "null" followed by 21 quoted values in the order Id, Type, sy_base, then Name
    /// through Cost. For example, Id 4, Type 2 and base 7 start the string as null,'4','2','7',.
    /// sy_base is read from the field directly, which gives the same value as Sy_base. Guid is not
    /// emitted, and a null string property becomes ''.
    /// </summary>
    public override string ToString()
    {
        return "null" + ",'"
            + Id + "','"
            + Type + "','"
            + sy_base + "','"
            + Name + "','"
            + Lv + "','"
            + Damage + "','"
            + UpType + "','"
            + UpRate + "','"
            + Match + "','"
            + Content + "','"
            + Star + "','"
            + Quality_min + "','"
            + Quality_max + "','"
            + Quality_curr + "','"
            + Exp + "','"
            + Exp_now + "','"
            + Coin_now + "','"
            + Get + "','"
            + Equipe + "','"
            + PlayerId + "','"
            + Cost + "'";
    }
}
