using AndroidX.Transitions;

namespace Courier.Droid.Views.Transition
{
    /// <summary>
    /// The shared element of an arrival screen fades in as it opens.
    /// </summary>
    public class EnterArrivalTransition : TransitionSet
    {
        public const long DurationMillis = 300;

        public EnterArrivalTransition()
        {
            AddTransition(new Fade(Fade.In));
            SetDuration(DurationMillis);
        }
    }
}
