/// <summary>
/// Weapon weight shown in the shop specs: light, middle, heavy.
/// </summary>
public enum Weight
{
    L,
    M,
    H
}
