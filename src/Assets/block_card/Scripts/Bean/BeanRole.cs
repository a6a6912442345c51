/*
 * Holds one role card's full record as mutable properties. ToString flattens the record into a
 * comma-separated list of single-quoted values that starts with an unquoted null. The leading null
 * is followed by 60 quoted values in a fixed order, and that order must match whatever consumes
 * the string. Skill_lv caps its value at 5 when read, and PlayerId comes from the shared
 * BeanPlayer rather than from this object. As a result, the output depends on BeanPlayer.Init
 * having run.
 */
using System;

public class BeanRole
{
    private int guid;
    private int id;
    private int type;
    private int role_base;
    private string name;
    private int lv;
    private int star;
    private int d_min;
    private int d_max;
    /// <summary>
    /// bf_rate and bf_up are floats; when ToString concatenates them, they are formatted with the
    /// current culture.
    /// </summary>
    private float bf_rate;
    private float bf_up;
    private int quality_min;
    private int quality_max;
    private int quality_curr;
    /// <summary>
    /// up_sy_type and up_sy_rate are kept as raw strings, and ToString passes them through
    /// unchanged.
    /// </summary>
    private string up_sy_type;
    private string up_sy_rate;
    private int cloth_match;
    private string cloth_content;
    private string skill;
    private string skillName;
    private string skill_id;
    /// <summary>
    /// Stored as given, but the Skill_lv getter never returns more than 5.
    /// </summary>
    private int skill_lv;
    private int skill_used;

    /// <summary>
    /// Two parallel slots (suffix 1 and 2), each made of a string who, an int which, a float how
    /// and a string what. ToString emits each slot in the order who, which, how, what.
    /// </summary>
    private string part_who_1;
    private int part_which_1;
    private float part_how_1;
    private string part_what_1;
    private string part_who_2;
    private int part_which_2;
    private float part_how_2;
    private string part_what_2;

    /// <summary>
    /// Four parallel groups, numbered 6 to 9, each hold five ints with the suffixes rate, who,
    /// what, how and get. ToString emits them group by group in that same suffix order.
    /// </summary>
    private int feel_6_rate;
    private int feel_6_who;
    private int feel_6_what;
    private int feel_6_how;
    private int feel_6_get;
    private int feel_7_rate;

    private int feel_7_who;

    private int feel_7_what;

    private int feel_7_how;

    private int feel_7_get;

    private int feel_8_rate;

    private int feel_8_who;

    private int feel_8_what;

    private int feel_8_how;

    private int feel_8_get;

    private int feel_9_rate;

    private int feel_9_who;

    private int feel_9_what;

    private int feel_9_how;

    private int feel_9_get;

    private int exp;
    private int exp_now;
    private int coin_now;
    private string detail;
    /// <summary>
    /// The property wrapping this field is named Get; inside its accessors, `get` refers to this
    /// field, because `get` is only a keyword at the start of an accessor.
    /// </summary>
    private int get;
    private int equipe;
    private int equipe_sy;
    private int equipe_qhs;
    private string cost;
    /// <summary>
    /// Not read by PlayerId, which goes to BeanPlayer.Guid instead.
    /// </summary>
    private int player_id;
    /// <summary>
    /// Held on the object but not included in ToString's output.
    /// </summary>
    private int sy_extra;

    public BeanRole()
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

    public int D_min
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

    public int D_max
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

    public string UpSyType
    {
        get
        {
            return up_sy_type;
        }

        set
        {
            up_sy_type = value;
        }
    }

    public string UpSyRate
    {
        get
        {
            return up_sy_rate;
        }

        set
        {
            up_sy_rate = value;
        }
    }

    public int Cloth_match
    {
        get
        {
            return cloth_match;
        }

        set
        {
            cloth_match = value;
        }
    }

    public string Cloth_content
    {
        get
        {
            return cloth_content;
        }

        set
        {
            cloth_content = value;
        }
    }

    public string Skill
    {
        get
        {
            return skill;
        }

        set
        {
            skill = value;
        }
    }

    /// <summary>
    /// Caps the value on read: a stored 7 reads as 5, while a stored 3 reads as 3. The setter keeps
    /// the uncapped value, so raising the cap later would expose the stored number.
    /// </summary>
    public int Skill_lv
    {
        get
        {
            return skill_lv > 5 ? 5 : skill_lv;
        }

        set
        {
            skill_lv = value;
        }
    }

    public int Skill_used
    {
        get
        {
            return skill_used;
        }

        set
        {
            skill_used = value;
        }
    }

    public string Part_who_1
    {
        get
        {
            return part_who_1;
        }

        set
        {
            part_who_1 = value;
        }
    }

    public int Part_which_1
    {
        get
        {
            return part_which_1;
        }

        set
        {
            part_which_1 = value;
        }
    }

    public float Part_how_1
    {
        get
        {
            return part_how_1;
        }

        set
        {
            part_how_1 = value;
        }
    }

    public string Part_what_1
    {
        get
        {
            return part_what_1;
        }

        set
        {
            part_what_1 = value;
        }
    }

    public string Part_who_2
    {
        get
        {
            return part_who_2;
        }

        set
        {
            part_who_2 = value;
        }
    }

    public int Part_which_2
    {
        get
        {
            return part_which_2;
        }

        set
        {
            part_which_2 = value;
        }
    }

    public float Part_how_2
    {
        get
        {
            return part_how_2;
        }

        set
        {
            part_how_2 = value;
        }
    }

    public string Part_what_2
    {
        get
        {
            return part_what_2;
        }

        set
        {
            part_what_2 = value;
        }
    }

    public int Feel_6_rate
    {
        get
        {
            return feel_6_rate;
        }

        set
        {
            feel_6_rate = value;
        }
    }

    public int Feel_6_who
    {
        get
        {
            return feel_6_who;
        }

        set
        {
            feel_6_who = value;
        }
    }

    public int Feel_6_what
    {
        get
        {
            return feel_6_what;
        }

        set
        {
            feel_6_what = value;
        }
    }

    public int Feel_6_how
    {
        get
        {
            return feel_6_how;
        }

        set
        {
            feel_6_how = value;
        }
    }

    public int Feel_6_get
    {
        get
        {
            return feel_6_get;
        }

        set
        {
            feel_6_get = value;
        }
    }

    public int Feel_7_rate
    {
        get
        {
            return feel_7_rate;
        }

        set
        {
            feel_7_rate = value;
        }
    }

    public int Feel_7_who
    {
        get
        {
            return feel_7_who;
        }

        set
        {
            feel_7_who = value;
        }
    }

    public int Feel_7_what
    {
        get
        {
            return feel_7_what;
        }

        set
        {
            feel_7_what = value;
        }
    }

    public int Feel_7_how
    {
        get
        {
            return feel_7_how;
        }

        set
        {
            feel_7_how = value;
        }
    }

    public int Feel_7_get
    {
        get
        {
            return feel_7_get;
        }

        set
        {
            feel_7_get = value;
        }
    }

    public int Feel_8_rate
    {
        get
        {
            return feel_8_rate;
        }

        set
        {
            feel_8_rate = value;
        }
    }

    public int Feel_8_who
    {
        get
        {
            return feel_8_who;
        }

        set
        {
            feel_8_who = value;
        }
    }

    public int Feel_8_what
    {
        get
        {
            return feel_8_what;
        }

        set
        {
            feel_8_what = value;
        }
    }

    public int Feel_8_how
    {
        get
        {
            return feel_8_how;
        }

        set
        {
            feel_8_how = value;
        }
    }

    public int Feel_8_get
    {
        get
        {
            return feel_8_get;
        }

        set
        {
            feel_8_get = value;
        }
    }

    public int Feel_9_rate
    {
        get
        {
            return feel_9_rate;
        }

        set
        {
            feel_9_rate = value;
        }
    }

    public int Feel_9_who
    {
        get
        {
            return feel_9_who;
        }

        set
        {
            feel_9_who = value;
        }
    }

    public int Feel_9_what
    {
        get
        {
            return feel_9_what;
        }

        set
        {
            feel_9_what = value;
        }
    }

    public int Feel_9_how
    {
        get
        {
            return feel_9_how;
        }

        set
        {
            feel_9_how = value;
        }
    }

    public int Feel_9_get
    {
        get
        {
            return feel_9_get;
        }

        set
        {
            feel_9_get = value;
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

    public string Detail
    {
        get
        {
            return detail;
        }

        set
        {
            detail = value;
        }
    }

    /// <summary>
    /// Named Get; the accessors read and write the lowercase get field declared above.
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

    public int Equipe_sy
    {
        get
        {
            return equipe_sy;
        }

        set
        {
            equipe_sy = value;
        }
    }

    public int Equipe_qhs
    {
        get
        {
            return equipe_qhs;
        }

        set
        {
            equipe_qhs = value;
        }
    }

    /// <summary>
    /// Ignores player_id and returns the loaded player's Guid, so every role reports the current
    /// player, or 0 before BeanPlayer.Init.
    /// </summary>
    public int PlayerId
    {
        get
        {
            return BeanPlayer.Guid;
        }

    }

    /// <summary>
    /// Holds sy_extra, which is not written by ToString.
    /// </summary>
    public int SyExtra
    {
        get
        {
            return sy_extra;
        }

        set
        {
            sy_extra = value;
        }
    }

    public string Skill_id
    {
        get
        {
            return skill_id;
        }

        set
        {
            skill_id = value;
        }
    }

    public string SkillName
    {
        get
        {
            return skillName;
        }

        set
        {
            skillName = value;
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

    public int Role_base
    {
        get
        {
            return role_base;
        }

        set
        {
            role_base = value;
        }
    }

    /// <summary>
    /// Produces "null" followed by 60 values, each wrapped in single quotes and separated by
    /// commas; for example, Id 3 and Type 1 start the string as null,'3','1',. Properties are read
    /// through their getters, so Skill_lv appears capped at 5 and PlayerId is BeanPlayer.Guid at
    /// call time. A null string property concatenates as an empty pair of quotes. Guid and SyExtra
    /// are not emitted. Skill, Skill_id and SkillName appear in that order, between Cloth_content
    /// and Skill_lv.
    /// </summary>
    public override string ToString()
    {
        return "null" + ",'"
            + Id + "','"
            + Type + "','"
            + Role_base + "','"
            + Name + "','"
            + Lv + "','"
            + Star + "','"
            + D_min + "','"
            + D_max + "','"
            + Bf_rate + "','"
            + Bf_up + "','"
            + Quality_min + "','"
            + Quality_max + "','"
            + Quality_curr + "','"
            + UpSyType + "','"
            + UpSyRate + "','"
            + Cloth_match + "','"
            + Cloth_content + "','"
            + Skill + "','"
            + Skill_id + "','"
            + SkillName + "','"
            + Skill_lv + "','"
            + Skill_used + "','"
            + Part_who_1 + "','"
            + Part_which_1 + "','"
            + Part_how_1 + "','"
            + Part_what_1 + "','"
            + Part_who_2 + "','"
            + Part_which_2 + "','"
            + Part_how_2 + "','"
            + Part_what_2 + "','"
            + Feel_6_rate + "','"
            + Feel_6_who + "','"
            + Feel_6_what + "','"
            + Feel_6_how + "','"
            + Feel_6_get + "','"
            + Feel_7_rate + "','"
            + Feel_7_who + "','"
            + Feel_7_what + "','"
            + Feel_7_how + "','"
            + Feel_7_get + "','"
            + Feel_8_rate + "','"
            + Feel_8_who + "','"
            + Feel_8_what + "','"
            + Feel_8_how + "','"
            + Feel_8_get + "','"
            + Feel_9_rate + "','"
            + Feel_9_who + "','"
            + Feel_9_what + "','"
            + Feel_9_how + "','"
            + Feel_9_get + "','"
            + Exp + "','"
            + Exp_now + "','"
            + Coin_now + "','"
            + Detail + "','"
            + Get + "','"
            + Equipe + "','"
            + Equipe_sy + "','"
            + Equipe_qhs + "','"
            + PlayerId + "','"
            + Cost + "'";
    }

}
