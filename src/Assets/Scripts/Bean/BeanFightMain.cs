/**
 * 周目通关
 */ 
public class BeanFightMain{

    /// <summary>
    /// guid and id are independent values, both 0 until set.
    /// </summary>
    private int guid;
    private string name;
    /// <summary>
    /// state is a bare int with no range check.
    /// </summary>
    private int state;
    private int id;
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

    /// <summary>
    /// There is no setter: each read returns the current BeanPlayer.Guid and ignores player_id.
    /// </summary>
    public int PlayerId
    {
        get
        {
            return BeanPlayer.Guid;
        }
    }

}
