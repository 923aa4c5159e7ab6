/// <summary>
/// Game flow state kept by GameManager; Menu is the start state.
/// </summary>
public enum GameState
{
    Menu,
    GamePlay,
    GameOver
}
