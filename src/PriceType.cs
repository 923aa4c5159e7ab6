/// <summary>
/// How a shop item is paid: coins, a number of rewarded videos, or real money.
/// </summary>
public enum PriceType
{
    InGame,
    Ads,
    USD
}
