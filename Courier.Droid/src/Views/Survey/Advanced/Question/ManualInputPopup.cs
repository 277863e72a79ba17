/*
 * Lets the user type a barcode by hand and passes the trimmed text to a callback set through
 * SetConfirmAction. Init inflates the layout, wires the marked controls and subscribes to the back
 * button, keyboard confirm, confirm button, text changes and focus loss, for the view's whole
 * lifetime. Callers use Focus to raise the keyboard, and OnApplyWindowInsets pads the header top
 * and root bottom with system inset values.
 */
using System;
using System.Reactive.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using Courier.Resources;
using ReactiveUI;
using EventExtensions = Android.Widget.EventExtensions;

namespace Courier.Droid.Views.Survey.Advanced.Question
{
    public class ManualInputPopup : ReactiveFrameLayout
    {
        const int ImageVerticalPaddingDp = 3;

        /// <summary>
        /// Starts as a no-op, so confirming before SetConfirmAction only hides the keyboard; each
        /// SetConfirmAction call replaces the previous action.
        /// </summary>
        Action<string> _confirmationAction = (_) => { };

        /// <summary>
        /// The runtime uses this when wrapping an existing Java instance; it skips Init, so no
        /// controls are wired on this path.
        /// </summary>
        protected ManualInputPopup(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ManualInputPopup(Context context) : base(context) => Init(context);
        public ManualInputPopup(Context context, IAttributeSet attrs) : base(context, attrs) => Init(context);
        public ManualInputPopup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Init(context);

        void Init(Context context)
        {
            Inflate(context, Resource.Layout.ManualBarcodeInputLayout, this);

            // ExplicitOptIn wires only the WireUpResource properties below. It must run after
            // Inflate so the views exist, and before any of them are used.
            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            HeaderTitle.Text = AppResources.ScanManualPopupHeader;
            TitleTextView.Text = AppResources.ScanManualPopupTitle;
            BarcodeEditText.Hint = AppResources.ScanManualPopupPlaceholder;

            ConfirmButton.TextView.Text = AppResources.ScanManualPopupButton;

            // Back hides the popup and the keyboard but leaves the typed text in place.
            HeaderBackButton.Events().Click
                .Do(_ => {
                    Visibility = ViewStates.Invisible;

                    Utils.HideKeyboard(Root);
                })
                .Subscribe();

            // Keeps the horizontal padding and sets 3 dp top and bottom, converted to pixels and
            // truncated: at density 2.75 that gives 8.25, so 8 px.
            ConfirmButton.ImageView.SetPadding(
                ConfirmButton.ImageView.PaddingLeft,
                (int)(context.Resources.DisplayMetrics.Density * ImageVerticalPaddingDp),
                ConfirmButton.ImageView.PaddingRight,
                (int)(context.Resources.DisplayMetrics.Density * ImageVerticalPaddingDp));

            var textColorStateList = ContextCompat.GetColorStateList(context, Resource.Color.scanpopup_green_button_text_color);
            ConfirmButton.TextView.SetTextColor(textColorStateList);

            BarcodeEditText.ImeOptions = ImeAction.Done;
            BarcodeEditText.SetRawInputType(InputTypes.ClassText);

            // An editor action counts when its id is Done or its key event is Enter; Event is
            // null-checked because it can be absent. A click always counts. Confirming passes the
            // trimmed text (null if Text is null) and hides the keyboard, but leaves the popup
            // visible.
            Observable.Merge(
                    BarcodeEditText.Events().EditorAction.Select(eventArgs => eventArgs.ActionId == ImeAction.Done || (eventArgs.Event?.KeyCode == Keycode.Enter)).Where(keyboardEnterPressed => keyboardEnterPressed),

                    ConfirmButton.Button.Events().Click.Select(_ => true))
                .Do(_ =>
                {
                    _confirmationAction(BarcodeEditText.Text?.Trim());
                    Utils.HideKeyboard(Root);
                })
                .Subscribe();

            // The button shows only for non-blank text, so "  " hides it. Before the first edit,
            // its visibility comes from the layout.
            BarcodeEditText.Events().AfterTextChanged
                .Do(args => ConfirmButton.Visibility = string.IsNullOrWhiteSpace(BarcodeEditText.Text) ? ViewStates.Gone : ViewStates.Visible)
                .Subscribe();

            BarcodeEditText.Events().FocusChange
                .Where(args => !args.HasFocus)
                .Do(args => Utils.HideKeyboard(Root))
                .Subscribe();
        }

        public void Focus()
        {
            BarcodeEditText.RequestFocus();
            // Focus is requested first so the keyboard attaches to this field. If Context is null,
            // no keyboard is shown.
            var imm = (InputMethodManager)Context?.GetSystemService(Context.InputMethodService);
            imm?.ShowSoftInput(BarcodeEditText, ShowFlags.Implicit);
        }

        public void SetConfirmAction(Action<string> action) => _confirmationAction = action;

        [WireUpResource]
        ConstraintLayout HeaderContainer { get; set; }

        [WireUpResource]
        ImageButton HeaderBackButton { get; set; }

        [WireUpResource]
        TextView HeaderTitle { get; set; }

        [WireUpResource]
        TextView TitleTextView { get; set; }

        [WireUpResource]
        AppCompatEditText BarcodeEditText { get; set; }

        [WireUpResource]
        ScalingImageButton ConfirmButton { get; set; }

        [WireUpResource]
        LinearLayout Root { get; set; }

        public override WindowInsets OnApplyWindowInsets(WindowInsets insets)
        {
            // Both branches apply the same padding. They differ only in how they report the insets
            // as consumed: Consumed from API 30 (R), ConsumeSystemWindowInsets before that.
            var (topPadding, bottomPadding) = Utils.GetSystemInsets(insets);

            if (Build.VERSION.SdkInt >= BuildVersionCodes.R)
            {
                HeaderContainer.SetPadding(HeaderContainer.PaddingLeft, topPadding, HeaderContainer.PaddingRight, HeaderContainer.PaddingBottom);

                Root.SetPadding(Root.PaddingLeft, Root.PaddingTop, Root.PaddingRight, bottomPadding);

                return WindowInsets.Consumed;
            }
            else 
            {
                HeaderContainer.SetPadding(HeaderContainer.PaddingLeft, topPadding, HeaderContainer.PaddingRight, HeaderContainer.PaddingBottom);

                Root.SetPadding(Root.PaddingLeft, Root.PaddingTop, Root.PaddingRight, bottomPadding);
                return insets?.ConsumeSystemWindowInsets();
            }
        }
    }
}
