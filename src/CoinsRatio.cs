/// <summary>
/// Coins multiplier of a weapon.
/// </summary>
public enum CoinsRatio
{
    x1,
    x2,
    x3
}
