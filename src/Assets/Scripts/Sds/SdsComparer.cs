/// <summary>
/// 卡片排序：空闲卡片按类型、星级、等级从高到低，再按id；阵容按位置
/// </summary>
public class SdsComparer
{
    /// <summary>
    /// Higher Type, then Star, then Lv comes first, and only Id ascends; e.g. two cards of equal
    /// Type and Star with Lv 5 and Lv 3 return negative, so Lv 5 goes first.
    /// </summary>
    public static int sortSds(BeanRole left, BeanRole right)
    {
        return compare(left.Type, left.Star, left.Lv, left.Id, right.Type, right.Star, right.Lv, right.Id);
    }

    /// <summary>
    /// Lower Equipe slot first; equal slots compare as 0.
    /// </summary>
    public static int sortSdsOn(BeanRole left, BeanRole right)
    {
        return left.Equipe.CompareTo(right.Equipe);
    }

    public static int sortSy(BeanSy left, BeanSy right)
    {
        return compare(left.Type, left.Star, left.Lv, left.Id, right.Type, right.Star, right.Lv, right.Id);
    }

    public static int sortSyOn(BeanSy left, BeanSy right)
    {
        return left.Equipe.CompareTo(right.Equipe);
    }

    /// <summary>
    /// Comparing right against left in the first three steps gives descending order, and Id settles
    /// the last tie.
    /// </summary>
    private static int compare(int lType, int lStar, int lLv, int lId, int rType, int rStar, int rLv, int rId)
    {
        if (lType != rType)
        {
            return rType.CompareTo(lType);
        }
        if (lStar != rStar)
        {
            return rStar.CompareTo(lStar);
        }
        if (lLv != rLv)
        {
            return rLv.CompareTo(lLv);
        }
        return lId.CompareTo(rId);
    }
}
