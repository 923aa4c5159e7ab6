/// <summary>
/// Where a coin lies: on the Endless logs or on the Trees level.
/// </summary>
public enum CoinsType
{
    Logs,
    Trees
}
