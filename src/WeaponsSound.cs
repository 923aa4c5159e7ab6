/// <summary>
/// Sound family of a weapon (swipe, hit and fail sounds).
/// </summary>
public enum WeaponsSound
{
    Light,
    Middle,
    Heavy,
    Axe,
    Hot,
    CS,
    Nornemex,
    Mine,
    FF
}
