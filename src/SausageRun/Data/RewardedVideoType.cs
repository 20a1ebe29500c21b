namespace SausageRun.Data
{
    /// <summary>
    /// What a rewarded video that is showing pays out when it closes.
    /// </summary>
    public enum RewardedVideoType
    {
        None,
        Revive,
        Coins,
        DoubleGift
    }
}
