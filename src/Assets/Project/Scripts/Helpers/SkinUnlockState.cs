namespace Assets.Project.Scripts.Helpers
{
    /// <summary>
    /// Stored as an int in PlayerPrefs by ItemManager.
    /// </summary>
    public enum SkinUnlockState
    {
        Locked,
        Unlocked
    }
}
