/// <summary>
/// Shop item state: not owned, owned, or owned and in hand.
/// </summary>
public enum ItemState
{
    Closed,
    Open,
    Selected
}
