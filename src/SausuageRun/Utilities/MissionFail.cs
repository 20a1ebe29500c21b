/*
 * Three enum values, numbered 0 to 2 in the order declared.
 */
namespace SausuageRun.Utilities
{
    public enum MissionFail
    {
        RevivePopupShows,
        DeadCanContinue,
        DeadCanNotContinue
    }
}
