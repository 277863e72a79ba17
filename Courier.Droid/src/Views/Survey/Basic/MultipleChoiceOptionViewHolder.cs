/*
 * Shows one option row of a multiple-choice question in a RecyclerView and animates its selection
 * highlight. The constructor inflates the row and binds the private view properties. It then
 * forwards each button click to the supplied toggle callback with this holder, so the caller
 * decides what the click means. The caller fills the row with SetData and restyles it with
 * SetSelected or SetUnselected; both end in AnimateSelection, which slides and fades the highlight
 * background in or out.
 */
using System;
using System.Reactive.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using AndroidX.Transitions;
using ReactiveUI;
using ReactiveUI.AndroidX;
using Survey.Models.Basic.Question;

namespace Courier.Droid.Views.Survey.Basic
{
    public class MultipleChoiceOptionViewHolder : RecyclerView.ViewHolder, ILayoutViewHost
    {
        /// <summary>
        /// Milliseconds, shared by the slide and the fade so both parts of the highlight animation
        /// finish together.
        /// </summary>
        private const int AnimationDuration = 250;

        public MultipleChoiceOptionViewHolder(ViewGroup parent, Action<MultipleChoiceOptionViewHolder> toggle)
            : base(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.e_reservation_survey_multiple_choice_option_view, parent, false))
        {
            // ExplicitOptIn resolves only the properties marked WireUpResource; this has to run
            // before the click subscription below, which reads MultipleChoiceOptionButton.
            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            // Clips the row's content, including the sliding highlight, to the outline of its
            // background.
            View.OutlineProvider = ViewOutlineProvider.Background;
            View.ClipToOutline = true;

            // The click only reports which holder was tapped; it does not change this row's look
            // itself.
            MultipleChoiceOptionButton
                .Events()
                .Click
                .Do(_ => toggle(this))
                .Subscribe();
        }

        /// <summary>
        /// Exposes the inflated row for ILayoutViewHost.
        /// </summary>
        public View View => ItemView;

        [WireUpResource]
        private View MultipleChoiceOptionSelectionBackground { get; set; }

        [WireUpResource]
        private FrameLayout MultipleChoiceOptionImageContainer { get; set; }

        [WireUpResource]
        private ImageView MultipleChoiceOptionImage { get; set; }

        [WireUpResource]
        private TextView MultipleChoiceOptionText { get; set; }

        [WireUpResource]
        private Button MultipleChoiceOptionButton { get; set; }

        public void SetData(MultipleChoiceOption multipleChoiceOption)
        {
            MultipleChoiceOptionText.Text = multipleChoiceOption.Value;
        }

        public void SetSelected()
        {
            // Level 1 here and level 0 in SetUnselected switch the container background between
            // its two drawable levels.
            MultipleChoiceOptionImageContainer.Background.SetLevel(1);
            MultipleChoiceOptionImage.Visibility = ViewStates.Visible;
            MultipleChoiceOptionText.SetTextColor(ContextCompat.GetColorStateList(View.Context, Resource.Color.white));

            AnimateSelection(ViewStates.Visible);
        }

        public void SetUnselected()
        {
            MultipleChoiceOptionImageContainer.Background.SetLevel(0);
            // Invisible rather than Gone keeps the image's space, so the text does not shift when
            // selection changes.
            MultipleChoiceOptionImage.Visibility = ViewStates.Invisible;
            MultipleChoiceOptionText.SetTextColor(ContextCompat.GetColorStateList(View.Context, Resource.Color.black));

            // Gone makes AnimateSelection pick Fade.Out and then remove the highlight from the
            // layout.
            AnimateSelection(ViewStates.Gone);
        }

        private void AnimateSelection(ViewStates visibility)
        {
            var slide = new Slide((int)GravityFlags.Left);
            slide.SetDuration(AnimationDuration);
            slide.AddTarget(MultipleChoiceOptionSelectionBackground);

            var fade = new Fade(visibility == ViewStates.Visible ? Fade.In : Fade.Out);
            fade.SetDuration(AnimationDuration);
            fade.AddTarget(MultipleChoiceOptionSelectionBackground);

            // The transition must begin before the visibility change on the next line so it can
            // capture the starting state; this needs the row's root view to be a ViewGroup.
            TransitionManager.BeginDelayedTransition((ViewGroup)View, new TransitionSet().AddTransition(slide).AddTransition(fade));
            MultipleChoiceOptionSelectionBackground.Visibility = visibility;
        }
    }
}
