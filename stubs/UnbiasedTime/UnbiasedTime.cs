// Stand-in for the Unbiased Time plug-in: the machine's UTC clock.
using System;

public class UnbiasedTime
{
    static readonly UnbiasedTime instance = new UnbiasedTime();
    public static UnbiasedTime Instance { get { return instance; } }
    public bool TimeSet { get { return true; } }
    public DateTime UtcNow() { return DateTime.UtcNow; }
}
