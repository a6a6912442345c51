/*
 * Holds the data for one qhs card, with plain get/set properties for its stored values. Count is
 * not stored; it is computed as Equipe + Free. PlayerId always reads the shared BeanPlayer.Guid,
 * so it reflects whichever player was loaded last, or 0 before BeanPlayer.Init.
 */
using System;

public class BeanQhs
{
    private int guid;
    private int id;
    private string name;
    private int type;
    private int count;
    private float rate;
    private int target;
    private int equipe;
    /// <summary>
    /// Count of copies not assigned; CardQhsItem shows this number in its lv text.
    /// </summary>
    private int free;
    private int player_id;

    public BeanQhs()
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

    /// <summary>
    /// Computed on each read and has no setter; for example, Equipe 2 and Free 3 give 5.
    /// </summary>
    public int Count
    {
        get
        {
            return Equipe + Free;
        }

    }

    public float Rate
    {
        get
        {
            return rate;
        }

        set
        {
            rate = value;
        }
    }

    /// <summary>
    /// CardQhsItem uses this value as an index into Consts.type_qhs to label the bonus.
    /// </summary>
    public int Target
    {
        get
        {
            return target;
        }

        set
        {
            target = value;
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
    /// Ignores the instance and returns the loaded player's Guid, so every BeanQhs reports the same
    /// owner.
    /// </summary>
    public int PlayerId
    {
        get
        {
            return BeanPlayer.Guid;
        }

    }

    public int Free
    {
        get
        {
            return free;
        }

        set
        {
            free = value;
        }
    }
}
