/*
 * Declares an animation callback receiving target, value, progress and a completion flag, plus an
 * interface exposing duration and settable T.
 */
namespace Battlehub.Utils
{
    public delegate void AnimationCallback<TObj, TValue>(TObj obj, TValue value, float t, bool completed);

    public interface IAnimationInfo
    {
        float Duration
        {
            get;
        }

        float T
        {
            get;
            set;
        }
    }
}
