/// <summary>
/// Compile-time switch: isDebug is a const true, baked into callers.
/// </summary>
public class DebugConfig
{
    public const bool isDebug = true;
}
