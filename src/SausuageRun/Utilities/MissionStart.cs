/*
 * Four enum values, numbered 0 to 3 in the order declared.
 */
namespace SausuageRun.Utilities
{
    public enum MissionStart
    {
        New,
        Restart,
        ReplayWithRevive,
        ReplayWithoutRevive
    }
}
