/*
 * Shows a survey drawing question on a signature pad and keeps the view model's Strokes in step
 * with what is drawn. On each view model change, the pad is loaded from the stored strokes or
 * cleared. Every completed stroke then copies the pad's whole stroke set into the model, and
 * Switch limits this to the current model. The reset button and drawing errors clear both the pad
 * and Strokes. While the holder is activated, the reset row's visibility follows whether Strokes
 * is null.
 */
using System;
using System.Drawing;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using Courier.Resources;
using Courier.ViewModels.Survey.Basic.Question;
using Plugin.CurrentActivity;
using ReactiveUI;
using ReactiveUI.AndroidX;
using Xamarin.Controls;

namespace Courier.Droid.Views.Survey.Basic.Question
{
    public class DrawingViewHolder : BaseViewHolder<DrawingViewModel>
    {
        public DrawingViewHolder(ViewGroup parent) : base(parent, Resource.Layout.view_holder_survey_drawing)
        {
            this.WireUpControls();

            SignaturePadCanvasView.StrokeWidth = 3;
            SignaturePadCanvasView.StrokeColor  = new Android.Graphics.Color(ContextCompat.GetColor(parent.Context, Resource.Color.colorTextPrimary)); 
            SurveyDrawingText.Text = AppResources.SurveyDrawingCellInstructions;
            SurveyDrawingResetText.Text = AppResources.SurveyDrawingCellButtonAgainTitle;
            this.WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Select(viewModel => Observable.Defer(() =>
                {
                    var inputStrokes = viewModel.Strokes;
                    if (inputStrokes != null)
                    {
                        SignaturePadCanvasView.LoadStrokes(inputStrokes);
                        // Set directly here because the binding below runs only while the holder
                        // is activated.
                        SurveyDrawingResetContainer.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        SignaturePadCanvasView.Clear();
                        SurveyDrawingResetContainer.Visibility = ViewStates.Gone;
                    }

                    // Hooks the event by name on the main thread scheduler. Each stroke pushes the
                    // full Strokes collection, not only the new stroke.
                    return Observable.FromEventPattern(SignaturePadCanvasView, "StrokeCompleted",
                            RxApp.MainThreadScheduler)
                        .Select(_ => SignaturePadCanvasView.Strokes)
                        .Do(newStrokes => { viewModel.Strokes = newStrokes; });
                }))
                .Switch()
                .Subscribe();
            
            // Subscribed outside WhenActivated, so clicks are handled for the holder's whole life.
            SurveyDrawingResetButton.Events().Click.Do(_ => ResetSignature()).Subscribe();

            this.WhenActivated(disposables =>
            {
                // The error message is ignored; every error clears the drawing and shows the same
                // fixed toast text.
                this.WhenAnyObservable(x => x.ViewModel.DrawingErrors)
                    .Do(message =>
                    {
                        ResetSignature();
                        var toast = Toast.MakeText(parent.Context, string.Empty, ToastLength.Short);
                        toast.SetText(AppResources.SurveyDrawingCellSvgError);
                        toast.Show();
                    })
                    .Subscribe().DisposeWith(disposables);

                // DistinctUntilChanged sets the visibility again only when Strokes flips between
                // null and non-null.
                this.WhenAnyValue(x => x.ViewModel.Strokes)
                    .Select(input => input != null)
                    .DistinctUntilChanged()
                    .Select(hasInput => hasInput ? ViewStates.Visible : ViewStates.Gone)
                    .BindTo(this, x => x.SurveyDrawingResetContainer.Visibility).DisposeWith(disposables);
            });
        }

        /// <summary>
        /// Setting Strokes to null also hides the reset row through the binding above, while the
        /// holder is activated.
        /// </summary>
        private void ResetSignature()
        {
            SignaturePadCanvasView?.Clear();
            var viewModel = ViewModel;
            if (viewModel != null)
            {
                viewModel.Strokes = null;
            }
        }

        private SignaturePadCanvasView SignaturePadCanvasView { get; set; }

        private TextView SurveyDrawingText { get; set; }

        private TextView SurveyDrawingResetText { get; set; }

        private ConstraintLayout SurveyDrawingResetContainer { get; set; }

        private Button SurveyDrawingResetButton { get; set; }
    }
}
