/// <summary>
/// Screen shown by GuiManager; Menu first, since the scene starts on the menu window.
/// </summary>
public enum GuiState
{
    Menu,
    GamePlay,
    GameOver,
    Weapons,
    Achivments,
    About,
    GoldenShop,
    Language
}
