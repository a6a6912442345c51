/// <summary>
/// 界面间传递的临时值
/// </summary>
public class ValueTemp
{
    /** 正在编辑的阵容位置 */
    public static int Position;
}
