/*
 * Shows a barcode question in a survey list row: the title and message start from app resources,
 * and while the holder is active the view model's Input drives the row's completed look. A
 * non-blank input shows the check image, accent colours, the barcode text itself and the sheet
 * icon with its background at level 1. A null or blank input restores the default message, colours
 * and icon at level 0. The button runs the view model's ScanCommand, and each value that command
 * emits is taken on the main thread to navigate to the scanning screen with those arguments.
 */
using Android.Icu.Text;
using AndroidX.ConstraintLayout.Widget;
using ReactiveUI;
using ReactiveUI.AndroidX;
using Courier.ViewModels.Survey.Advanced.Question;
using ReactiveUI.Fody.Helpers;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Navigation;
using Courier.Droid.Services.Navigation;
using NumberFormat = Android.Icu.Text.NumberFormat;

namespace Courier.Droid.Views.Survey.Advanced.Question
{
    public class BarcodeViewHolder : BaseViewHolder<BarcodeViewModel>
    {
        /// <summary>
        /// Levels passed to the action image background's SetLevel, so a level-aware drawable can
        /// switch its look: 0 while no barcode is set, 1 once one is.
        /// </summary>
        const byte ActionImageLevelDefault = 0;
        const byte ActionImageLevelCompleted = 1;

        private ImageView SurveyBarcodeCompletedImage { get; set; }
        private ImageView SurveyBarcodeActionImage { get; set; }
        private TextView SurveyBarcodeTitle { get; set; }
        private TextView SurveyBarcodeMessage { get; set; }
        private Button SurveyBarcodeButton { get; set; }

        public BarcodeViewHolder(ViewGroup parent) : base(parent, Resource.Layout.survey_advanced_question_barcode_view)
        {
            // Must run before any control property is used below, because it fills these view
            // properties from the inflated layout by name; without it the text assignments would
            // hit null.
            this.WireUpControls();

            // Resolved once per holder and captured by UpdateBarcode, so redrawing for a new value
            // does not look the colours up again.
            ColorStateList titleColorDefault = AndroidX.Core.Content.ContextCompat.GetColorStateList(parent.Context, Resource.Color.text_title);
            ColorStateList titleColorCompleted = AndroidX.Core.Content.ContextCompat.GetColorStateList(parent.Context, Resource.Color.colorAccent);
            ColorStateList messageColorDefault = AndroidX.Core.Content.ContextCompat.GetColorStateList(parent.Context, Resource.Color.text_default);
            ColorStateList messageColorCompleted = AndroidX.Core.Content.ContextCompat.GetColorStateList(parent.Context, Resource.Color.text_accent);

            SurveyBarcodeTitle.Text = Courier.Resources.AppResources.SurveyBarcodeTitle;
            SurveyBarcodeMessage.Text = Courier.Resources.AppResources.SurveyBarcodeMessage;

            this.WhenActivated(disposables =>
            {
                void UpdateBarcode(string barcode)
                {
                    // Whitespace counts as no barcode, so an input of "  " shows the default
                    // message and colours.
                    bool valid = string.IsNullOrWhiteSpace(barcode) == false;

                    SurveyBarcodeCompletedImage.Visibility = valid ? ViewStates.Visible : ViewStates.Gone;

                    SurveyBarcodeTitle.SetTextColor(valid ? titleColorCompleted : titleColorDefault);

                    SurveyBarcodeMessage.Text = valid ? barcode : Courier.Resources.AppResources.SurveyBarcodeMessage;
                    SurveyBarcodeMessage.SetTextColor(valid ? messageColorCompleted : messageColorDefault);

                    SurveyBarcodeActionImage.SetImageResource(
                        valid ? Resource.Drawable.ic_sheet_barcode : Resource.Drawable.ic_action_barcode
                    );
                    // The background may be null, in which case no level is set and only the image
                    // changes.
                    SurveyBarcodeActionImage.Background?.SetLevel(
                        valid ? ActionImageLevelCompleted : ActionImageLevelDefault
                    );
                }

                // The chained WhenAnyValue also fires when ViewModel is replaced, so a recycled
                // holder is redrawn for its new view model's Input.
                this
                    .WhenAnyValue(x => x.ViewModel.Input)
                    .Do(UpdateBarcode)
                    .Subscribe()
                    .DisposeWith(disposables);

                // WhenAnyObservable follows ScanCommand across view model changes; the
                // NavController is used on the main thread, which view navigation requires.
                this
                    .WhenAnyObservable(x => x.ViewModel.ScanCommand)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(args => { AndroidX.Navigation.Navigation.FindNavController(View).NavigateToScanning(args); })
                    .Subscribe()
                    .DisposeWith(disposables);
                
                // Clicking the button executes the current view model's ScanCommand, whose results
                // feed the navigation subscription above.
                this
                    .BindCommand(ViewModel, x => x.ScanCommand, x => x.SurveyBarcodeButton)
                    .DisposeWith(disposables);
            });
        }
    }
}
