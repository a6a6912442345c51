/// <summary>
/// Holds one role's damage figures from a fight: the role, this round's damage, skill damage, xyz
/// damage, a running total and a final total, plus the integer fields Feel6, Feel7, Feel8 and
/// BfExtra. It has no logic of its own, since every property reads or writes its backing field
/// directly. The full constructor sets the role and the five damage values. The empty constructor
/// leaves every field at its default, with Role null.
/// </summary>
public class FightRecord
{
    private BeanRole role;
    /// <summary>
    /// Neither constructor sets these four integers, so they stay 0 until assigned through their
    /// properties.
    /// </summary>
    private int feel6;
    private int feel7;
    private int feel8;
    private int bfExtra;

    /// <summary>
    /// The damage fields are long, so totals beyond the int range still fit.
    /// </summary>
    private long currentDamage;     //本轮出伤
    private long skillDamage;       //特技伤害
    private long xyzDamage;         //小宇宙伤害
    private long totalDamage;       //总出伤
    private long damageAll;        //最终总出伤

    public FightRecord() { }

    public FightRecord(BeanRole role, long currentDamage, long skillDamage, long xyzDamage, long totalDamage, long damageAll)
    {
        Role = role;
        CurrentDamage = currentDamage;
        SkillDamage = skillDamage;
        XyzDamage = xyzDamage;
        TotalDamage = totalDamage;
        DamageAll = damageAll;
    }

    public long SkillDamage
    {
        get
        {
            return skillDamage;
        }

        set
        {
            skillDamage = value;
        }
    }

    public long XyzDamage
    {
        get
        {
            return xyzDamage;
        }

        set
        {
            xyzDamage = value;
        }
    }

    public long CurrentDamage
    {
        get
        {
            return currentDamage;
        }

        set
        {
            currentDamage = value;
        }
    }

    public long TotalDamage
    {
        get
        {
            return totalDamage;
        }

        set
        {
            totalDamage = value;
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

    public long DamageAll
    {
        get
        {
            return damageAll;
        }

        set
        {
            damageAll = value;
        }
    }

    public int Feel6
    {
        get
        {
            return feel6;
        }

        set
        {
            feel6 = value;
        }
    }

    public int Feel7
    {
        get
        {
            return feel7;
        }

        set
        {
            feel7 = value;
        }
    }

    public int Feel8
    {
        get
        {
            return feel8;
        }

        set
        {
            feel8 = value;
        }
    }

    public int BfExtra
    {
        get
        {
            return bfExtra;
        }

        set
        {
            bfExtra = value;
        }
    }
}
