/// <summary>
/// Sound keys for SoundManager.Play; each value is the key itself.
/// </summary>
public static class SfxClips
{
    public const string guiTap = "guiTap";
    public const string pointsTurn = "pointsTurn";
    public const string counterDecrease = "counterDecrease";
    public const string smileGood = "smileGood";
    public const string smileBad = "smileBad";
    public const string smileVeryBad = "smileVeryBad";
}
