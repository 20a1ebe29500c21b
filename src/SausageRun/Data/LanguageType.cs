namespace SausageRun.Data
{
    /// <summary>
    /// The languages GameText holds a text for.
    /// </summary>
    public enum LanguageType
    {
        English,
        Japanese,
        Korean
    }
}
