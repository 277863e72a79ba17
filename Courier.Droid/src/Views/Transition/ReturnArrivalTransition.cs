using AndroidX.Transitions;

namespace Courier.Droid.Views.Transition
{
    /// <summary>
    /// The shared element of an arrival screen fades out as it closes.
    /// </summary>
    public class ReturnArrivalTransition : TransitionSet
    {
        public ReturnArrivalTransition()
        {
            AddTransition(new Fade(Fade.Out));
            SetDuration(EnterArrivalTransition.DurationMillis);
        }
    }
}
