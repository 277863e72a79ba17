using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.ConstraintLayout.Widget;

namespace Courier.Droid.Views
{
    /// <summary>
    /// A constraint layout that tells when it has been laid out (the latest time is replayed).
    /// </summary>
    public class NotifyingConstraintLayout : ConstraintLayout
    {
        private readonly ReplaySubject<Unit> _laidOut = new ReplaySubject<Unit>(1);

        protected NotifyingConstraintLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public NotifyingConstraintLayout(Context context) : this(context, null)
        {
        }

        public NotifyingConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IObservable<Unit> LaidOut => _laidOut.AsObservable();

        /// <summary>
        /// The layout pass of a view on a window follows its attachment.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            _laidOut.OnNext(Unit.Default);
        }
    }
}
