/// <summary>
/// Page of the weapons tape, 12 items per page.
/// </summary>
public enum ScrolState
{
    L,
    L2,
    M,
    H
}
