/*
 * Two tutorial step states, implicitly numbered zero and one.
 */
namespace Assets.Project.Scripts.Utils
{
    public enum TutorialStepState
    {
        Start,
        Complete
    }
}
