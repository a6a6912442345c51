/// <summary>
/// Data holder for one fight mission: name, id, state, boss, count and damage, plus Bf_rate and
/// Bf_up. Each is a get/set property with no checks. Bf_rate and Bf_up are floats here, while
/// BeanArena keeps its BfRate and BfUp as ints. PlayerId has no setter and returns the current
/// BeanPlayer.Guid, so it never reports the player_id field.
/// </summary>
public class BeanFightMission{

    private int guid;
    private string name;
    private int id;
    private int state;
    private int boss;
    private int count;
    private int damage;
    private float bf_rate;
    private float bf_up;

    private int player_id;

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

    public int State
    {
        get
        {
            return state;
        }

        set
        {
            state = value;
        }
    }

    public int Boss
    {
        get
        {
            return boss;
        }

        set
        {
            boss = value;
        }
    }

    public int Count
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

    public int PlayerId
    {
        get
        {
            return BeanPlayer.Guid;
        }
    }

    public float Bf_rate
    {
        get
        {
            return bf_rate;
        }

        set
        {
            bf_rate = value;
        }
    }

    public float Bf_up
    {
        get
        {
            return bf_up;
        }

        set
        {
            bf_up = value;
        }
    }
}
