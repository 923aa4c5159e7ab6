/// <summary>
/// Store purchases; None marks a shop item that is not sold for real money.
/// </summary>
public enum Purchase
{
    None,
    FantasyWeapon,
    NoAds,
    Coins1,
    Coins2,
    Coins3,
    Coins4,
    WeaponsPack1,
    WeaponsPack2,
    WeaponsPack3,
    WeaponsPack4,
    WeaponsPack5,
    WeaponsPack6
}
