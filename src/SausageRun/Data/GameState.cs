namespace SausageRun.Data
{
    /// <summary>
    /// Where the game is: menus, a run being started, played or replayed, or over.
    /// </summary>
    public enum GameState
    {
        MainMenu,
        MenuMap,
        GameStart,
        InGame,
        Replay,
        GameOver,
        GameOverAfterRevive
    }
}
