/*
 * Inflates a panel with a title and three status buttons and fills them with localized strings; it
 * attaches no click handling itself.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Widget;
using Courier.Resources;
using ReactiveUI;

namespace Courier.Droid.Views.Survey.Advanced.Question
{
    public class MultipleBarcodeOptionLayout : FrameLayout
    {
        /// <summary>
        /// Skips Init, so when the runtime creates the view this way, the title and buttons stay
        /// unwired and null.
        /// </summary>
        protected MultipleBarcodeOptionLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public MultipleBarcodeOptionLayout(Context context) : base(context) => Init(context);
        public MultipleBarcodeOptionLayout(Context context, IAttributeSet attrs) : base(context, attrs) => Init(context);
        public MultipleBarcodeOptionLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Init(context);

        void Init(Context context)
        {
            Inflate(context, Resource.Layout.MultipleBarcodeOptionLayout, this);

            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            Title.Text = AppResources.SurveyMultipleBarcodeOptionLayoutTitle;
            UnscannableButton.Text = AppResources.SurveyMultipleBarcodeStatusUnscannable;
            MancoButton.Text = AppResources.SurveyMultipleBarcodeStatusManco;
            DamagedButton.Text = AppResources.SurveyMultipleBarcodeStatusDamaged;
        }

        [WireUpResource]
        TextView Title { get; set; }

        /// <summary>
        /// The buttons are public with private setters, so other code can attach handlers while
        /// only WireUpControls assigns them.
        /// </summary>
        [WireUpResource]
        public Button UnscannableButton { get; private set; }

        [WireUpResource]
        public Button MancoButton { get; private set; }

        [WireUpResource]
        public Button DamagedButton { get; private set; }
    }
}
