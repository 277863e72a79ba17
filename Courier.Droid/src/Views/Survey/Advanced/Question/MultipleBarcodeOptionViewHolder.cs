/*
 * Shows one barcode row of a multiple-barcode question and lets the user assign a reason through a
 * temporary overlay. Each time the view model changes, the barcode text is set and a fresh set of
 * subscriptions is built for that model. These cover its Type, its Status, the options command and
 * the options interaction. Switch disposes the previous model's set. The interaction handler
 * attaches a fading overlay to the page root. The observable it returns completes only after the
 * user's choice has faded the overlay out and removed it.
 */
using Android.Views;
using Android.Widget;
using Android.Animation;
using Courier.ViewModels.Survey.Advanced.Question;
using ReactiveUI;
using ReactiveUI.AndroidX;
using Survey.Models.Advanced.Question.MultipleBarcode;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Courier.Droid.Views.Survey.Advanced.Question
{
    public class MultipleBarcodeOptionViewHolder : BaseViewHolder<MultipleBarcodeOptionViewModel>
    {
        /// <summary>
        /// Milliseconds, passed to SetDuration for both the fade-in and the fade-out of the
        /// overlay.
        /// </summary>
        private const int AnimationDuration = 200;

        private AndroidX.ConstraintLayout.Widget.ConstraintLayout Root { get; set; }
        
        private ImageView ScanStatus { get; set; }
        
        private TextView BarcodeText { get; set; }
        
        private TextView StatusText { get; set; }
        
        private ImageButton OptionsButton { get; set; }

        /// <summary>
        /// The parent is captured by the interaction handler below, whose overlay is built from
        /// parent.Context.
        /// </summary>
        public MultipleBarcodeOptionViewHolder(View view, ViewGroup parent) : base(view)
        {
            this.WireUpControls();

            this.WhenActivated(d =>
            {
                this.WhenAnyValue(x => x.ViewModel)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(viewModel =>
                    {
                        // Also runs when the view model is null, which clears the text of a
                        // recycled row.
                        BarcodeText.Text = viewModel?.Barcode;
                    })
                    .Select(viewModel => Observable.Create<Unit>(observer =>
                    {
                        // Holds every subscription made for one view model. Disposing it, which
                        // Switch does when ViewModel changes or the holder deactivates, detaches
                        // the old model from this row.
                        var disposable = new System.Reactive.Disposables.CompositeDisposable();
                        
                        viewModel?.WhenAnyValue(x => x.Type)
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Do(type =>
                            {
                                // Level 0 means unset, 1 means scanned and 2 means any of the
                                // three rejection reasons. The status icon is opaque only when
                                // scanned. For example, Manco gives ImageAlpha 0 and level 2 on
                                // both backgrounds.
                                switch (type)
                                {
                                    case null:
                                        ScanStatus.ImageAlpha = 0;
                                        ScanStatus.Background?.SetLevel(0);
                                        Root.Background?.SetLevel(0);
                                        break;
                                    case MultipleBarcodeOptionType.Scanned:
                                        ScanStatus.ImageAlpha = 255;
                                        ScanStatus.Background?.SetLevel(1);
                                        Root.Background?.SetLevel(1);
                                        break;
                                    case MultipleBarcodeOptionType.Unscannable:
                                    case MultipleBarcodeOptionType.Manco:
                                    case MultipleBarcodeOptionType.Damaged:
                                        ScanStatus.ImageAlpha = 0;
                                        ScanStatus.Background?.SetLevel(2);
                                        Root.Background?.SetLevel(2);
                                        break;
                                    default:
                                        // An unlisted enum value throws inside Do, which
                                        // terminates this Type subscription.
                                        throw new ArgumentOutOfRangeException(nameof(type), type, null);
                                }
                            })
                            .Subscribe()
                            .DisposeWith(disposable);
                        
                        viewModel?.WhenAnyValue(x => x.Status)
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Do(status =>
                            {
                                StatusText.Text = status;
                                // An empty or whitespace-only status collapses the label so it
                                // takes no space.
                                StatusText.Visibility = String.IsNullOrWhiteSpace(status) ? ViewStates.Gone : ViewStates.Visible;
                            })
                            .Subscribe()
                            .DisposeWith(disposable);
                        
                        // The command is bound to the model captured for this subscription set and
                        // is released with it through the composite.
                        this.BindCommand(
                                viewModel,
                                x => x.OptionsCommand,
                                x => x.OptionsButton
                            )
                            .DisposeWith(disposable);
                        
                        // The handler's observable decides when the interaction ends; the caller
                        // reads the output set below.
                        viewModel?.OptionsInteraction
                            .RegisterHandler(interaction =>
                            {
                                var pageRoot = View;

                                // Climbs the parent chain until the view with id shellRoot. If
                                // none is found, pageRoot ends as null, viewGroup is null and the
                                // overlay is never added.
                                while (pageRoot != null && pageRoot.Id != Resource.Id.shellRoot)
                                {
                                    pageRoot = pageRoot.Parent as View;
                                }

                                var viewGroup = pageRoot as ViewGroup;

                                // The overlay fills the page root. Elevation 10 lifts it above the
                                // page content, and Clickable makes it take the background taps
                                // that dismiss it.
                                var frameLayout = new MultipleBarcodeOptionLayout(parent.Context)
                                {
                                    LayoutParameters = new FrameLayout.LayoutParams(
                                        FrameLayout.LayoutParams.MatchParent,
                                        FrameLayout.LayoutParams.MatchParent,
                                        GravityFlags.Bottom
                                    ),
                                    Elevation = 10f,
                                    Clickable = true
                                };
                                
                                // Completed only once the fade-out finishes, so the interaction is
                                // not done while the overlay is still on screen.
                                var subject = new System.Reactive.Subjects.Subject<Unit>();

                                // A tap on the overlay's background outputs null, and each button
                                // outputs its reason. Take(1) keeps only the first tap, so later
                                // taps during the fade-out set nothing.
                                frameLayout
                                    .Events()
                                    .Click
                                    .Do(_ => interaction.SetOutput(null))
                                    .Merge(frameLayout.UnscannableButton.Events().Click.Do(_ =>
                                        interaction.SetOutput(MultipleBarcodeOptionType.Unscannable)))
                                    .Merge(frameLayout.MancoButton.Events().Click.Do(_ =>
                                        interaction.SetOutput(MultipleBarcodeOptionType.Manco)))
                                    .Merge(frameLayout.DamagedButton.Events().Click.Do(_ =>
                                        interaction.SetOutput(MultipleBarcodeOptionType.Damaged)))
                                    .Take(1)
                                    .Do(_ =>
                                    {
                                        // Fades the overlay from fully opaque to transparent over
                                        // AnimationDuration.
                                        var animator = ValueAnimator.OfFloat(1f, 0f);
                                        animator.SetDuration(AnimationDuration);
                                        animator.Start();

                                        var animationEvents = animator.Events();

                                        animationEvents.Update
                                            .Select(args => (float)args.Animation.AnimatedValue)
                                            .ObserveOn(RxApp.MainThreadScheduler)
                                            .Do(value =>
                                            {
                                                // Each animation frame's float becomes the overlay's
                                                // alpha, applied on the main thread.
                                                frameLayout.Alpha = value;
                                            })
                                            .Subscribe();
                                        
                                        // End and cancel are both handled, so the overlay is
                                        // removed and the subject completes even if the animation
                                        // is cancelled.
                                        animationEvents.AnimationEnd.Merge(animationEvents.AnimationCancel)
                                            .ObserveOn(RxApp.MainThreadScheduler)
                                            .Do(_ =>
                                            {
                                                viewGroup.RemoveView(frameLayout);

                                                subject.OnCompleted();
                                            })
                                            .Subscribe();
                                    })
                                    .Subscribe();

                                // Alpha is set to 0 before the overlay is attached, so it does not
                                // appear at full opacity before the fade-in starts.
                                frameLayout.Alpha = 0f;
                                viewGroup?.AddView(frameLayout);

                                // Fades the overlay in from 0 to 1. The close pipeline above is
                                // already subscribed, so a tap during the fade-in starts the
                                // fade-out.
                                var valueAnimator = ValueAnimator.OfFloat(0f, 1f);
                                valueAnimator.SetDuration(AnimationDuration);
                                valueAnimator.Start();
                                valueAnimator.Events()
                                    .Update
                                    .Select(args => (float) args.Animation.AnimatedValue)
                                    .ObserveOn(RxApp.MainThreadScheduler)
                                    .Do(value =>
                                    {
                                        frameLayout.Alpha = value;
                                    })
                                    .Subscribe();
                                
                                // The caller sees only completion; the chosen reason travels
                                // through interaction.SetOutput.
                                return subject.AsObservable();
                            })
                            .DisposeWith(disposable);
                        
                        // Returned as the Observable.Create disposable, which ties all of this
                        // model's subscriptions to the Switch lifetime.
                        return disposable;
                    }))
                    .Switch()
                    .Subscribe()
                    .DisposeWith(d);
            });
        }
    }
}
