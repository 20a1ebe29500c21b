/*
 * Three obstacle event kinds, implicitly numbered zero to two.
 */
namespace Assets.Project.Scripts.Utils
{
    public enum ObstacleEventType
    {
        Impression,
        Pass,
        Fail

    }
}
