/*
 * A view holder that shows a yes/no survey question as a toggle. A click on the button flips the
 * bound view model's Input. While the holder is activated, a binding moves the foreground to the
 * right or the left, switches its background level and shows or hides the image to match. The
 * click subscription is made once in the constructor and is not tied to activation, so each click
 * acts on whichever view model is bound at that moment.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Animation;
using Android.Views;
using Android.Widget;
using Courier.ViewModels.Survey.Basic.Question;
using ReactiveUI;
using ReactiveUI.AndroidX;
using ContentView = Android.Views.View;

namespace Courier.Droid.Views.Survey.Basic.Question
{
    public class BooleanViewHolder : BaseViewHolder<BooleanViewModel>
    {
        private FrameLayout SurveyBooleanForeground { get; set; }
        private ImageView SurveyBooleanImage { get; set; }
        private Button SurveyBooleanButton { get; set; }
        private FrameLayout SurveyBooleanAnimationLayout { get; set; }

        public BooleanViewHolder(ViewGroup parent)
            : base(parent, Resource.Layout.viewholder_surveyitem_boolean) 
        {
            this.WireUpControls();

            // Turning on the Changing transition type lets the layout animate the foreground
            // sliding across when its gravity changes, instead of jumping.
            SurveyBooleanAnimationLayout.LayoutTransition.EnableTransitionType(LayoutTransitionType.Changing);

            SurveyBooleanButton.Events()
                .Click
                .Select(_ =>
                {
                    return ViewModel;
                })
                .Where(viewModel =>
                {
                    // A click that comes before any view model is bound is dropped here.
                    return viewModel != null;
                })
                .Do(viewModel =>
                {
                    viewModel.Input = !viewModel.Input;
                })
                .Subscribe();

            this.WhenActivated(disposables =>
            {
                this.WhenAnyValue(x => x.ViewModel.Input)
                    .Do(selected =>
                    {
                        var layoutParams = (FrameLayout.LayoutParams)SurveyBooleanForeground.LayoutParameters;

                        if (selected)
                        {
                            layoutParams.Gravity = GravityFlags.Right;
                            // Level 1 of the background drawable is the selected look and level 0
                            // is the unselected one.
                            SurveyBooleanForeground.Background.SetLevel(1);
                            SurveyBooleanImage.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            layoutParams.Gravity = GravityFlags.Left;
                            SurveyBooleanForeground.Background.SetLevel(0);
                            SurveyBooleanImage.Visibility = ViewStates.Invisible;
                        }

                        // Assigning the params back is what makes the view lay itself out again
                        // with the new gravity; changing the fields alone does not.
                        SurveyBooleanForeground.LayoutParameters = layoutParams;
                    })
                    .Subscribe()
                    .DisposeWith(disposables);
            });
        }
    }
}
