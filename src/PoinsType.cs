/// <summary>
/// What a floating points text is paid for: a landed thrust or a knife turn.
/// </summary>
public enum PoinsType
{
    Thrust,
    Turn
}
