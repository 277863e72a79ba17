/*
 * Draws a horizontal timeline of up to three sectors joined by two points, and places a coloured
 * container with the ETA text along it. The position depends on an ETA compared with an optional
 * after bound and an optional before bound. Init reads the sizes, inflates and wires the layout,
 * then subscribes to the four reactive properties. One set of pipelines writes the three time
 * labels. One picks a layout through a Show* method, and each Show* method pairs a SetSectors*
 * width and visibility step with a SetEtaContainer* placement of the guide view. Another picks
 * colours by setting drawable levels. All layout state lives in the child views' LayoutParameters,
 * which are changed in place.
 */
using System;
using System.Reactive.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Courier.Droid.Views
{
    public class EtaView : ReactiveFrameLayout
    {
        [WireUpResource]
        View EtaViewFirstSector { get; set; }
        [WireUpResource]
        View EtaViewFirstPoint { get; set; }
        [WireUpResource]
        View EtaViewSecondSector { get; set; }
        [WireUpResource]
        View EtaViewSecondPoint { get; set; }
        [WireUpResource]
        View EtaViewThirdSector { get; set; }
        [WireUpResource]
        EtaContainer EtaViewEtaContainer { get; set; }
        [WireUpResource]
        TextView EtaViewEtaText { get; set; }
        [WireUpResource]
        TextView EtaViewAfterText { get; set; }
        [WireUpResource]
        TextView EtaViewBeforeText { get; set; }
        [WireUpResource]
        ProgressBar EtaViewProgressBar { get; set; }
        [WireUpResource]
        View EtaViewEtaContainerGuide { get; set; }

        /// <summary>
        /// Pixel sizes read from dimension resources in Init; the next five are derived from them.
        /// For example, a margin of 16, a rear width of 24 and a middle width of 40 give a sector
        /// total of 40, a third-sector margin of 80 and a double width of 64.
        /// </summary>
        int _lineHorizontalMargin;
        int _fixedRearSectorWidth;
        /// <summary>
        /// Space reserved at each end before the variable part of the line: the outer margin plus
        /// one fixed rear sector.
        /// </summary>
        int _fixedSectorTotalWidth;
        int _fixedMiddleSectorWidth;
        /// <summary>
        /// Left (or right) margin that skips the margin, the rear sector and the middle sector, so
        /// the container sits over the far sector only.
        /// </summary>
        int _thirdSectorMargin;
        /// <summary>
        /// Width given to the middle sector when an outer sector is gone, so the fixed part of the
        /// line keeps the same total length.
        /// </summary>
        int _doubleSectorWidth;

        /// <summary>
        /// A null value means the time is absent; setting any of these four properties re-runs the
        /// pipelines built in Init.
        /// </summary>
        [Reactive]
        public DateTimeOffset? EtaUtc { get; set; }
        [Reactive]
        public DateTimeOffset? AfterUtc { get; set; }
        [Reactive]
        public DateTimeOffset? BeforeUtc { get; set; }
        [Reactive]
        public bool Completed { get; set; }

        /// <summary>
        /// This constructor does not call Init, so an instance created through it has no wired
        /// controls and no subscriptions.
        /// </summary>
        protected EtaView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public EtaView(Context context) : base(context)
        {
            Init(context, null);
        }

        public EtaView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context, attrs);
        }

        public EtaView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init(context, attrs);
        }

        public EtaView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init(context, attrs);
        }

        /// <summary>
        /// The order matters: the layout must be inflated before WireUpControls can find the views,
        /// and the views must be wired before the text setup and the subscriptions, whose handlers
        /// touch them.
        /// </summary>
        void Init(Context context, IAttributeSet attrs)
        {
            _lineHorizontalMargin = (int)context.Resources.GetDimension(Resource.Dimension.eta_view_line_horizontal_margin);
            _fixedRearSectorWidth = (int)context.Resources.GetDimension(Resource.Dimension.eta_view_fixed_rear_sector_width);
            _fixedSectorTotalWidth = _lineHorizontalMargin + _fixedRearSectorWidth;
            _fixedMiddleSectorWidth = (int)context.Resources.GetDimension(Resource.Dimension.eta_view_fixed_middle_sector_width);
            _thirdSectorMargin = _fixedSectorTotalWidth + _fixedMiddleSectorWidth;
            _doubleSectorWidth = _fixedRearSectorWidth + _fixedMiddleSectorWidth;

            var typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.EtaView);
            var etaTextSizeInSp = typedArray.GetDimension(Resource.Styleable.EtaView_etaTextSize, context.Resources.GetDimension(Resource.Dimension.eta_text_size_body_one_sp));

            Inflate(context, Resource.Layout.eta_view, this);
            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            EtaViewEtaText.Text = string.Empty;
            EtaViewEtaText.SetTextSize(ComplexUnitType.Px, etaTextSizeInSp);
            EtaViewAfterText.Text = null;
            EtaViewBeforeText.Text = null;

            // A null ETA formats to an empty string, so the progress bar shows in place of a
            // missing time. Do runs before BindTo writes the text.
            this
                .WhenAnyValue(x => x.EtaUtc)
                .Select(UtcDateTimeToString)
                    .Do(eta =>
                    {
                        EtaViewProgressBar.Visibility = string.IsNullOrWhiteSpace(eta) ? ViewStates.Visible : ViewStates.Gone;
                    })
                .BindTo(this, x => x.EtaViewEtaText.Text);

            // The after and before labels are hidden whenever their bound is null, because
            // UtcDateTimeToString turns null into an empty string.
            this
                .WhenAnyValue(x => x.AfterUtc)
                .Select(UtcDateTimeToString)
                    .Do(after => 
                    {
                        EtaViewAfterText.Visibility = string.IsNullOrWhiteSpace(after) ? ViewStates.Gone : ViewStates.Visible; 
                    })
                .BindTo(this, x => x.EtaViewAfterText.Text);

            this
                .WhenAnyValue(x => x.BeforeUtc)
                .Select(UtcDateTimeToString)
                    .Do(before =>
                    {
                        EtaViewBeforeText.Visibility = string.IsNullOrWhiteSpace(before) ? ViewStates.Gone : ViewStates.Visible;
                    })
                .BindTo(this, x => x.EtaViewBeforeText.Text);

            // WhenAnyValue emits the current triple once on subscription and again whenever any of
            // the three changes. Comparisons on nullable values are false if either side is null,
            // so a null ETA falls into the on-time branch. For example, ETA 10:30 with after 10:00
            // and before 11:00 is on time with both bounds.
            this.WhenAnyValue(
                x => x.EtaUtc,
                x => x.AfterUtc,
                x => x.BeforeUtc,
                (etaUtc, afterUtc, beforeUtc) => (etaUtc, afterUtc, beforeUtc))
                .Do(triple =>
                {
                    var (etaUtc, afterUtc, beforeUtc) = triple;

                    if (afterUtc != null && beforeUtc != null)
                    {
                        // Lateness is checked first; reaching the else branch implies after ≤ ETA
                        // ≤ before, which SetEtaContainerOnTime relies on for its bias range.
                        if(etaUtc > beforeUtc)
                        {
                            ShowLateBothConstraints();
                        }
                        else if(etaUtc < afterUtc)
                        {
                            ShowEarlyBothConstraints();
                        }    
                        else
                        {
                            ShowOnTimeBothConstraints(etaUtc, beforeUtc.Value, afterUtc.Value);
                        }
                    }
                    else if (beforeUtc != null)
                    {
                        // With only a before bound there is no early case, and a null ETA counts
                        // as on time.
                        if(etaUtc > beforeUtc)
                        {
                            ShowLate();
                        }
                        else
                        {
                            ShowOnTimeBeforeConstraint();
                        }
                    }
                    else if (afterUtc != null)
                    {
                        if (etaUtc < afterUtc)
                        {
                            ShowEarly();
                        }
                        else
                        {
                            ShowOnTimeAfterConstraint();
                        }
                    }
                    else 
                    {
                        ShowNoConstraint();
                    }
                })   
            .Subscribe();

            // Runs separately from the layout pipeline and also reacts to Completed. A null bound
            // makes its comparison false, so with no bounds the on-time colours always apply.
            this
                .WhenAnyValue(
                    x => x.EtaUtc,
                    x => x.AfterUtc,
                    x => x.BeforeUtc,
                    x => x.Completed,
                    (etaUtc, afterUtc, beforeUtc, completed) => (etaUtc, afterUtc, beforeUtc, completed))
                .Do(triple =>
                {
                    var (etaUtc, afterUtc, beforeUtc, completed) = triple;
                    if(etaUtc > beforeUtc)
                    {
                        SetSectorColorsLate(completed);
                        SetEtaContainerColorLate();
                    }   
                    else if(etaUtc < afterUtc)
                    {
                        SetSectorColorsEarly(completed);
                        SetEtaContainerColorEarly();
                    }
                    else
                    {
                        SetSectorColorsOnTime(etaUtc, completed);
                        SetEtaContainerColorOnTime();
                    }

                    // Runs after the state colour is set, so it overrides that colour with gray
                    // when the delivery is completed or no ETA is known. Swapping the order would
                    // lose this override.
                    if(completed || etaUtc == null)                    
                    {
                        SetEtaContainerColorCompleted();
                    }
                })
            .Subscribe();
        }

        void ShowLateBothConstraints()
        {
            SetSectorsLateBothConstraints();
            SetEtaContainerThirdSector();
        }

        void ShowLate()
        {
            SetSectorsLate();
            SetEtaContainerThirdSector();
        }

        void ShowEarlyBothConstraints()
        {
            SetSectorsEarlyBothConstraints();
            SetEtaContainerFirstSector();
        }

        void ShowEarly()
        {
            SetSectorsEarly();
            SetEtaContainerFirstSector();
        }

        void ShowOnTimeBothConstraints(DateTimeOffset? etaUtc, DateTimeOffset beforeUtc, DateTimeOffset afterUtc)
        {
            SetSectorsOnTimeBothConstraints();
            SetEtaContainerOnTime(etaUtc, beforeUtc, afterUtc);
        }

        void ShowOnTimeAfterConstraint()
        {
            SetSectorsOnTimeAfterConstraint();
            SetEtaContainerThirdSector();
        }

        void ShowOnTimeBeforeConstraint()
        {
            SetSectorsOnTimeBeforeConstraint();
            SetEtaContainerFirstSector();
        }

        void ShowNoConstraint()
        {
            SetSectorsNoConstraint();
            SetEtaContainerOnTime();
        }

        /// <summary>
        /// The margins reserve the fixed sectors at both ends, and the bias places the guide
        /// between them in proportion to the time. With after 10:00, before 11:00 and ETA 10:15 the
        /// bias is 15/60 = 0.25. Because the caller guarantees after ≤ ETA ≤ before, the bias stays
        /// within 0 to 1. A zero-length window gives 0 to avoid a division by zero.
        /// </summary>
        void SetEtaContainerOnTime(DateTimeOffset? etaUtc, DateTimeOffset beforeUtc, DateTimeOffset afterUtc)
        {
            var layoutParams = EtaViewEtaContainerGuide.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.LeftMargin = _fixedSectorTotalWidth;
            layoutParams.RightMargin = _fixedSectorTotalWidth;

            if (etaUtc != null)
            {
                var totalTicks = beforeUtc - afterUtc;
                var gottenTicks = etaUtc - afterUtc;
                var bias = totalTicks.Ticks == 0 ? 0 : (float)gottenTicks.Value.Ticks / totalTicks.Ticks;

                layoutParams.HorizontalBias = bias;
            }
            else
            {
                // A null ETA has no position, so the container is centred.
                layoutParams.HorizontalBias = 0.5f;
            }

            // Assigning the parameters back requests a layout pass; changing the object alone does
            // not.
            EtaViewEtaContainerGuide.LayoutParameters = layoutParams;
        }

        /// <summary>
        /// Used when neither bound is set; the container is always centred between the reserved
        /// ends.
        /// </summary>
        void SetEtaContainerOnTime()
        {
            var layoutParams = EtaViewEtaContainerGuide.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.LeftMargin = _fixedSectorTotalWidth;
            layoutParams.RightMargin = _fixedSectorTotalWidth;
            layoutParams.HorizontalBias = 0.5f;

            EtaViewEtaContainerGuide.LayoutParameters = layoutParams;
        }

        /// <summary>
        /// Centres the container over the rightmost sector, which holds the ETA when it is late or
        /// after the only bound.
        /// </summary>
        void SetEtaContainerThirdSector()
        {
            var layoutParams = EtaViewEtaContainerGuide.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.LeftMargin = _thirdSectorMargin;
            layoutParams.RightMargin = _lineHorizontalMargin;

            layoutParams.HorizontalBias = 0.5f;

            EtaViewEtaContainerGuide.LayoutParameters = layoutParams;
        }

        /// <summary>
        /// Mirror of SetEtaContainerThirdSector: centres the container over the leftmost sector.
        /// </summary>
        void SetEtaContainerFirstSector()
        {
            var layoutParams = EtaViewEtaContainerGuide.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.LeftMargin = _lineHorizontalMargin;
            layoutParams.RightMargin = _thirdSectorMargin;
            layoutParams.HorizontalBias = 0.5f;

            EtaViewEtaContainerGuide.LayoutParameters = layoutParams;
        }

        void SetEtaContainerColorLate()
        {
            EtaViewEtaContainer.Color = Resources.GetColor(Resource.Color.courier_red, Context.Theme);
        }

        void SetEtaContainerColorEarly()
        {
            EtaViewEtaContainer.Color = Resources.GetColor(Resource.Color.courier_blue, Context.Theme);
        }

        void SetEtaContainerColorOnTime()
        {
            EtaViewEtaContainer.Color = Resources.GetColor(Resource.Color.courier_green, Context.Theme);
        }

        /// <summary>
        /// Applied after the late, early or on-time colour, replacing it.
        /// </summary>
        void SetEtaContainerColorCompleted()
        {
            EtaViewEtaContainer.Color = Resources.GetColor(Resource.Color.courier_medium_gray, Context.Theme);
        }

        /// <summary>
        /// A width of 0 in ConstraintLayout means match constraints, so the third sector stretches
        /// to fill the remaining space while the other two keep fixed widths. These parameters are
        /// changed in place, and the layout pass comes from the guide update that follows in each
        /// Show* method.
        /// </summary>
        void SetSectorsLateBothConstraints()
        {
            SetFirstSectorVisibility(ViewStates.Visible);
            SetThirdSectorVisibility(ViewStates.Visible);

            var layoutParams = EtaViewFirstSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = _fixedRearSectorWidth;

            layoutParams = EtaViewSecondSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = _fixedMiddleSectorWidth;

            layoutParams = EtaViewThirdSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = 0;
        }

        /// <summary>
        /// Without an after bound the first sector and its point are gone. The middle sector takes
        /// both fixed widths so the line keeps its length, and the third sector stretches.
        /// </summary>
        void SetSectorsLate()
        {
            SetFirstSectorVisibility(ViewStates.Gone);
            SetThirdSectorVisibility(ViewStates.Visible);

            var layoutParams = EtaViewSecondSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = _doubleSectorWidth;

            layoutParams = EtaViewThirdSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = 0;
        }

        /// <summary>
        /// Mirror of the late layout: the first sector stretches and the third keeps the fixed rear
        /// width.
        /// </summary>
        void SetSectorsEarlyBothConstraints()
        {
            SetFirstSectorVisibility(ViewStates.Visible);
            SetThirdSectorVisibility(ViewStates.Visible);

            var layoutParams = EtaViewFirstSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = 0;

            layoutParams = EtaViewSecondSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = _fixedMiddleSectorWidth;

            layoutParams = EtaViewThirdSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = _fixedRearSectorWidth;
        }

        /// <summary>
        /// Without a before bound the third sector is gone; the first sector stretches after a
        /// double-width middle sector.
        /// </summary>
        void SetSectorsEarly()
        {
            SetFirstSectorVisibility(ViewStates.Visible);
            SetThirdSectorVisibility(ViewStates.Gone);

            var layoutParams = EtaViewFirstSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = 0;

            layoutParams = EtaViewSecondSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = _doubleSectorWidth;
        }

        /// <summary>
        /// The middle sector stretches between two rear-width sectors, matching the guide margins
        /// of _fixedSectorTotalWidth used when the ETA is on time.
        /// </summary>
        void SetSectorsOnTimeBothConstraints()
        {
            SetFirstSectorVisibility(ViewStates.Visible);
            SetThirdSectorVisibility(ViewStates.Visible);

            var layoutParams = EtaViewFirstSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = _fixedRearSectorWidth;

            layoutParams = EtaViewSecondSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = 0;

            layoutParams = EtaViewThirdSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = _fixedRearSectorWidth;
        }

        /// <summary>
        /// Only an after bound: the first sector takes the double width and the middle sector fills
        /// the rest, where the container is centred.
        /// </summary>
        void SetSectorsOnTimeAfterConstraint()
        {
            SetFirstSectorVisibility(ViewStates.Visible);
            SetThirdSectorVisibility(ViewStates.Gone);

            var layoutParams = EtaViewFirstSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = _doubleSectorWidth;

            layoutParams = EtaViewSecondSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = 0;
        }

        /// <summary>
        /// Only a before bound: the middle sector stretches on the left and the third sector takes
        /// the double width.
        /// </summary>
        void SetSectorsOnTimeBeforeConstraint()
        {
            SetFirstSectorVisibility(ViewStates.Gone);
            SetThirdSectorVisibility(ViewStates.Visible);

            var layoutParams = EtaViewSecondSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = 0;

            layoutParams = EtaViewThirdSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = _doubleSectorWidth;
        }

        /// <summary>
        /// No bounds: only the middle sector remains, stretched across the line.
        /// </summary>
        void SetSectorsNoConstraint()
        {
            SetFirstSectorVisibility(ViewStates.Gone);
            SetThirdSectorVisibility(ViewStates.Gone);

            var layoutParams = EtaViewSecondSector.LayoutParameters as ConstraintLayout.LayoutParams;
            layoutParams.Width = 0;
        }

        /// <summary>
        /// The first point is shown and hidden together with the first sector.
        /// </summary>
        void SetFirstSectorVisibility(ViewStates visibility)
        {
            EtaViewFirstSector.Visibility = visibility;
            EtaViewFirstPoint.Visibility = visibility;
        }

        /// <summary>
        /// The second point goes with the third sector, so each outer sector carries the point that
        /// joins it to the middle.
        /// </summary>
        void SetThirdSectorVisibility(ViewStates visibility)
        {
            EtaViewThirdSector.Visibility = visibility;
            EtaViewSecondPoint.Visibility = visibility;
        }

        /// <summary>
        /// Level 1 marks the sector that holds the ETA while the delivery is active and level 2
        /// once it is completed; the other sectors get level 0.
        /// </summary>
        void SetSectorColorsLate(bool completed)
        {
            EtaViewFirstSector.Background.SetLevel(0);
            EtaViewSecondSector.Background.SetLevel(0);
            EtaViewThirdSector.Background.SetLevel(completed ? 2 : 1);
        }

        void SetSectorColorsEarly(bool completed)
        {
            EtaViewFirstSector.Background.SetLevel(completed ? 2 : 1);
            EtaViewSecondSector.Background.SetLevel(0);
            EtaViewThirdSector.Background.SetLevel(0);
        }

        /// <summary>
        /// The middle sector gets level 1 only while the delivery is active and an ETA is known.
        /// Otherwise it gets level 2, which also covers a null ETA that reached this branch.
        /// </summary>
        void SetSectorColorsOnTime(DateTimeOffset? etaUtc, bool completed)
        {
            EtaViewFirstSector.Background.SetLevel(0);
            EtaViewSecondSector.Background.SetLevel((!completed && etaUtc != null) ? 1 : 2);
            EtaViewThirdSector.Background.SetLevel(0);
        }

        /// <summary>
        /// Null becomes an empty string, which the pipelines in Init read as absent. Otherwise the
        /// value is converted to device-local time in 24-hour form; 14:05 UTC on a UTC+2 device
        /// gives "16:05".
        /// </summary>
        static string UtcDateTimeToString(DateTimeOffset? dateTimeUtc)
            => dateTimeUtc?.ToLocalTime().ToString("HH:mm") ?? string.Empty;
    }
}
