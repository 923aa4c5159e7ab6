/// <summary>
/// Achievement state: locked, unlocked and waiting for its reward, or rewarded.
/// </summary>
public enum AchivmentState
{
    Closed,
    Open,
    Rewarded
}
