/*
 * Two enum values; Regular is 0, so an unset field reads Regular.
 */
namespace SausuageRun.Utilities
{
    public enum MissionType
    {
        Regular,
        Tutorial
    }
}
