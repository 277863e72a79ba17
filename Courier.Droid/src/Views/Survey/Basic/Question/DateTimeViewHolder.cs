/*
 * Shows a survey date/time question as a date picker and a time picker that one button switches
 * between, and writes the picked moment back to the view model's Input in UTC. The constructor
 * reads the date picker's own bounds before any view model exists, so those defaults can serve as
 * both fallback and clamp for MinDateUtc and MaxDateUtc. Each new ViewModel resets both pickers
 * from its Input and builds a fresh date-plus-time stream. Switch drops the previous model's
 * stream, so a recycled holder stops writing into the old model. The button handler reads
 * ViewModel.Input, so it needs a bound view model.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using Courier.ViewModels.Survey.Basic.Question;
using ReactiveUI;
using ReactiveUI.AndroidX;
using Survey.Models.Basic.Question;
using Courier.Resources;

namespace Courier.Droid.Views.Survey.Basic.Question
{
    public class DateTimeViewHolder : BaseViewHolder<DateTimeViewModel>
    {
        /// <summary>
        /// Read once in the constructor, so later writes to the picker's MaxDate and MinDate do not
        /// change them.
        /// </summary>
        private readonly long _maxAvailableDateMillis;
        private readonly long _minAvailableDateMillis;

        public DateTimeViewHolder(ViewGroup parent) : base(parent, Resource.Layout.view_holder_survey_date_time)
        {
            this.WireUpControls();

            _maxAvailableDateMillis = SurveyDateTimeDatePicker.MaxDate;
            _minAvailableDateMillis = SurveyDateTimeDatePicker.MinDate;
            SurveyDateTimeResultTitle.Text = AppResources.SurveyDateTimeCellSeparatorKindTime;
            SurveyDateTimeButton.Events().Click
                .Do(_ =>
                {
                    // The result row always shows the half that is not being edited: the time
                    // while the date picker is open, and the date while the time picker is open.
                    // Its text comes from ViewModel.Input at click time.
                    if (SurveyDateTimeDatePicker.Visibility != ViewStates.Visible)
                    {
                        SurveyDateTimeDatePicker.Visibility = ViewStates.Visible;
                        SurveyDateTimeTimePicker.Visibility = ViewStates.Gone;
                        SurveyDateTimeResultTitle.Text = AppResources.SurveyDateTimeCellSeparatorKindTime;
                        SurveyDateTimeResultValue.Text = CreateSeparatorValueTime();
                    }
                    else
                    {
                        SurveyDateTimeDatePicker.Visibility = ViewStates.Gone;
                        SurveyDateTimeTimePicker.Visibility = ViewStates.Visible;
                        SurveyDateTimeResultTitle.Text = AppResources.SurveyDateTimeCellSeparatorKindDate;
                        SurveyDateTimeResultValue.Text = CreateSeparatorValueDate();
                    }
                })
                .Subscribe();

            this.WhenAnyValue(x => x.ViewModel)
                .Select(viewModel => Observable.Defer(() =>
                {
                    if (viewModel == null)
                    {
                        // An empty stream makes Switch end the previous model's subscription, and
                        // nothing is written.
                        return Observable.Empty<DateTimeOffset>();
                    }

                    SurveyDateTimeSeparatorContainer.Visibility = viewModel.Kind == DateTimeInputKind.Separator
                        ? ViewStates.Visible
                        : ViewStates.Gone;

                    var dateTime = viewModel.Input.ToLocalTime();
                    // ToLocalTime keeps the instant, so these are plain Unix milliseconds. A
                    // missing bound falls back to the picker default, and either value is then
                    // clamped into the default range.
                    var maxDate = viewModel.MaxDateUtc?.ToLocalTime().ToUnixTimeMilliseconds() ?? _maxAvailableDateMillis;
                    SurveyDateTimeDatePicker.MaxDate = AlignDateTimeMillis(maxDate);
                    var minDate = viewModel.MinDateUtc?.ToLocalTime().ToUnixTimeMilliseconds() ?? _minAvailableDateMillis;
                    SurveyDateTimeDatePicker.MinDate = AlignDateTimeMillis(minDate);
                    SurveyDateTimeDatePicker.DateTime = dateTime.DateTime;
                    SurveyDateTimeResultTitle.Text = AppResources.SurveyDateTimeCellSeparatorKindTime;
                    SurveyDateTimeResultValue.Text = CreateSeparatorValueTime();
                    SurveyDateTimeDatePicker.Visibility = ViewStates.Visible;
                    SurveyDateTimeTimePicker.Visibility = ViewStates.Gone;
                    SurveyDateTimeTimePicker.Hour = dateTime.Hour;
                    SurveyDateTimeTimePicker.Minute = dateTime.Minute;

                    // The Android date picker counts months from zero, hence Month - 1 here and
                    // MonthOfYear + 1 below. For 15 March, Month 3 becomes 2 here and 3 again
                    // below. StartWith seeds both streams, so the combine emits at once with the
                    // current value.
                    DateChanged = SurveyDateTimeDatePicker.Events().DateChanged.StartWith(
                        new DatePicker.DateChangedEventArgs(dateTime.Year, dateTime.Month - 1, dateTime.Day));
                    TimeChanged = SurveyDateTimeTimePicker.Events().TimeChanged.StartWith(
                        new TimePicker.TimeChangedEventArgs(dateTime.Hour, dateTime.Minute));
                    // Emits the latest date and time whenever either picker changes. The first
                    // emission writes Input back with seconds and smaller units dropped.
                    return this.WhenAnyObservable(x => x.DateChanged, x => x.TimeChanged,
                            (dateChanged, timeChanged) =>
                            {
                                // The new DateTime has Kind Unspecified, so ToUniversalTime treats
                                // it as local time. At UTC+3, 10:30 becomes 07:30 with offset
                                // zero.
                                var dateTime = new System.DateTime(
                                    dateChanged.Year,
                                    dateChanged.MonthOfYear + 1,
                                    dateChanged.DayOfMonth);
                                dateTime = dateTime.AddHours(timeChanged.HourOfDay);
                                dateTime = dateTime.AddMinutes(timeChanged.Minute);
                                return new DateTimeOffset(dateTime.ToUniversalTime(), TimeSpan.Zero);
                            })
                        .Do(dateTime => { viewModel.Input = dateTime; });
                }))
                .Switch()
                .Subscribe();
        }

        /// <summary>
        /// Reassigned for each view model. WhenAnyObservable follows the property, so it picks up
        /// the new picker streams.
        /// </summary>
        private IObservable<DatePicker.DateChangedEventArgs> DateChanged { get; set; }

        private IObservable<TimePicker.TimeChangedEventArgs> TimeChanged { get; set; }

        /// <summary>
        /// Keeps a bound inside the picker's default range. A max above the default max becomes the
        /// default max, and a min below the default min becomes the default min.
        /// </summary>
        private long AlignDateTimeMillis(long millis)
        {
            if (millis > _maxAvailableDateMillis)
            {
                return _maxAvailableDateMillis;
            }
            if (millis < _minAvailableDateMillis)
            {
                return _minAvailableDateMillis;
            }

            return millis;
        }

        /// <summary>
        /// Uses the current culture's short time pattern, read from Input at call time.
        /// </summary>
        private string CreateSeparatorValueTime()
        {
            var currentDate = ViewModel.Input.ToLocalTime();
            return currentDate.ToString("t");
        }

        /// <summary>
        /// Gives day name, day and month, for example "Fri, 15 March" in an English culture.
        /// </summary>
        private string CreateSeparatorValueDate()
        {
            var currentDate = ViewModel.Input.ToLocalTime();
            return currentDate.ToString("ddd, dd MMMM");
        }

        private DatePicker SurveyDateTimeDatePicker { get; set; }

        private TextView SurveyDateTimeResultTitle { get; set; }

        private TextView SurveyDateTimeResultValue { get; set; }

        private TimePicker SurveyDateTimeTimePicker { get; set; }

        private Button SurveyDateTimeButton { get; set; }

        private FrameLayout SurveyDateTimeSeparatorContainer { get; set; }
    }
}
