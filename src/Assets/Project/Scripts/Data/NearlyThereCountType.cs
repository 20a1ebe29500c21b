/*
 * Four display modes for a nearly-there count, implicitly numbered zero to three.
 */
namespace Assets.Project.Scripts.Data
{
    public enum NearlyThereCountType
    {
        ShowCurrent,
        ShowTarget,
        ShowDistance,
        ShowCurrentDistance,
    }
}
