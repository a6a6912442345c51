/// <summary>
/// Plain holder for one card reward: a CardType tag plus a count, name, level and optional
/// BeanRole, BeanSy and BeanQhs references. Each is a get/set property with no checks, and nothing
/// in the class ties the tag to a reference.
/// </summary>
public class BeanCardReward{
    public enum CardType{
        RoleCard,
        RoleSoul,
        SyCard,
        SyPart,
        Qhs,
    }

    /// <summary>
    /// Left unset, type reads RoleCard, the enum's first member, because enums default to 0.
    /// </summary>
    private CardType type;
    /// <summary>
    /// count and level default to 0; role, sy, name and qhs default to null.
    /// </summary>
    private int count;
    private BeanRole role;
    private BeanSy sy;
    private string name;
    private int level;
    private BeanQhs qhs;

    public CardType Type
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

    public BeanRole Role
    {
        get
        {
            return role;
        }

        set
        {
            role = value;
        }
    }

    public BeanSy Sy
    {
        get
        {
            return sy;
        }

        set
        {
            sy = value;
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

    public int Level
    {
        get
        {
            return level;
        }

        set
        {
            level = value;
        }
    }

    public BeanQhs Qhs
    {
        get
        {
            return qhs;
        }

        set
        {
            qhs = value;
        }
    }

}
