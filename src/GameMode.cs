/// <summary>
/// Game modes in the order the mode buttons cycle through them (g_mod1..g_mod4).
/// </summary>
public enum GameMode
{
    Meditation,
    Endless,
    Trees,
    Target
}
