/**
 * 本周目演武场
 */ 
public class BeanArena {

    /// <summary>
    /// Guid and Id are separate values. ArenaItem reads Id to choose the quality tier and the drop
    /// face, never Guid.
    /// </summary>
    private int guid;
    private int id;
    private string name;
    /// <summary>
    /// ArenaItem treats 0 as one state with sweep hidden and any other value as the other state
    /// with sweep shown.
    /// </summary>
    private int status;
    /// <summary>
    /// BossId selects the face sprite on the arena item.
    /// </summary>
    private int bossId;
    private int damage;
    private int bfRate;     //爆发
    private int bfUp;       //预留    //buff暴伤

    /// <summary>
    /// Type, Rate and Count are held as strings, unlike the numeric combat fields above.
    /// </summary>
    private string type;
    private string rate;
    private string count;

    private int player_id;

    /// <summary>
    /// Until set, ints read 0 and strings read null.
    /// </summary>
    public BeanArena(){}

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

    public int Status
    {
        get
        {
            return status;
        }

        set
        {
            status = value;
        }
    }

    public int BossId
    {
        get
        {
            return bossId;
        }

        set
        {
            bossId = value;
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

    public string Type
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

    public string Rate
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

    public string Count
    {
        get
        {
            return count;
        }

        set
        {
            count = value;
        }
    }

    /// <summary>
    /// There is no setter: each read returns the current BeanPlayer.Guid, so every arena reports
    /// the active player rather than player_id.
    /// </summary>
    public int PlayerId
    {
        get
        {
            return BeanPlayer.Guid;
        }
    }

    public int BfRate
    {
        get
        {
            return bfRate;
        }

        set
        {
            bfRate = value;
        }
    }

    public int BfUp
    {
        get
        {
            return bfUp;
        }

        set
        {
            bfUp = value;
        }
    }

}
