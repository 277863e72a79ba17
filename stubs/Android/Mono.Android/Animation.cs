// Stand-in for Android.Animation: an animation jumps to its end. On the next turn of the main loop after
// Start, the listeners and events are told it started, its last value is reported once, and it ended.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
        private readonly List<IAnimatorListener> _listeners = new List<IAnimatorListener>();
        private bool _cancelled;

        public long Duration { get; private set; }

        public event EventHandler AnimationEnd;

        public event EventHandler AnimationCancel;

        /// <summary>
        /// Any duration is kept, a negative one too, where Android throws IllegalArgumentException
        /// for it; the value never delays the end.
        /// </summary>
        public virtual Animator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public virtual void Start()
        {
            _cancelled = false;
            new Handler(Looper.MainLooper).Post(() =>
            {
                if (_cancelled)
                {
                    return;
                }

                foreach (var listener in _listeners.ToList())
                {
                    listener.OnAnimationStart(this);
                }

                OnEnd();
                foreach (var listener in _listeners.ToList())
                {
                    listener.OnAnimationEnd(this);
                }

                AnimationEnd?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Listeners and the AnimationCancel event hear of the cancel even if the animation is not
        /// running, and no end follows it, whereas Android reports a cancel only for a started
        /// animation and calls onAnimationEnd after onAnimationCancel.
        /// </summary>
        public void Cancel()
        {
            _cancelled = true;
            foreach (var listener in _listeners.ToList())
            {
                listener.OnAnimationCancel(this);
            }

            AnimationCancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reports the end state, before the end is announced.
        /// </summary>
        protected virtual void OnEnd()
        {
        }

        public interface IAnimatorListener : IJavaObject
        {
            void OnAnimationStart(Animator animation);

            void OnAnimationEnd(Animator animation);

            void OnAnimationCancel(Animator animation);

            void OnAnimationRepeat(Animator animation);
        }
    }

    public enum LayoutTransitionType
    {
        Appearing = 2,
        Disappearing = 3,
        Changing = 4
    }

    /// <summary>
    /// Layout changes are not animated here; the transition types it is given are kept.
    /// </summary>
    public class LayoutTransition : Java.Lang.Object
    {
        private readonly HashSet<LayoutTransitionType> _enabled = new HashSet<LayoutTransitionType>();

        public void EnableTransitionType(LayoutTransitionType transitionType) => _enabled.Add(transitionType);
    }

    public class ValueAnimator : Animator
    {
        private readonly float[] _values;

        private ValueAnimator(float[] values)
        {
            _values = values;
            AnimatedValue = new Java.Lang.Float(values.FirstOrDefault());
        }

        public Java.Lang.Object AnimatedValue { get; private set; }

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator(values);

        public new ValueAnimator SetDuration(long duration)
        {
            base.SetDuration(duration);
            return this;
        }

        protected override void OnEnd()
        {
            AnimatedValue = new Java.Lang.Float(_values.LastOrDefault());
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
        }

        public class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation)
            {
                Animation = animation;
            }

            public ValueAnimator Animation { get; }
        }
    }
}
