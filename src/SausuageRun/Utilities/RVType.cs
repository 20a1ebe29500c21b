namespace SausuageRun.Utilities
{
    /// <summary>
    /// LogDNA names the event "rv" followed by the value's name.
    /// </summary>
    public enum RVType
    {
        Impression,
        Clicked,
        Watched
    }
}
