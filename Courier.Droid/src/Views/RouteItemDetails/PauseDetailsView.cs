/*
 * Shows the details of a pause on a route: a two-line time or duration label, the next stop's ETA
 * with on-time, early and late counters, a sliding button that completes the stop, and a
 * survey-change button. Init inflates the layout, wires the controls and subscribes to view-model
 * changes, writing values into the widgets on the main thread. All subscriptions sit in one
 * CompositeDisposable that Dispose releases. Save writes either a forwarded restoration bundle or
 * the current view-model values into a Bundle, and Restore reads the same keys back to rebuild the
 * display without a view model.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using Courier.ViewModels.RouteItemDetails;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.Extensions;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace Courier.Droid.Views.RouteItemDetails
{
  public class PauseDetailsView : ReactiveFrameLayout, IViewFor<PauseDetailsViewModel>
  {
    /// <summary>
    /// Bundle keys shared by Save and Restore; each key must be spelled the same in both, or a
    /// restored value silently reads as null or false.
    /// </summary>
    private const string CanCompleteKey = "CanCompleteKey";
    private const string CanChangeSurveyKey = "CanChangeSurveyKey";
    private const string TimeKey = "Time";
    private const string DurationKey = "Duration";
    private const string NextStopEtaUtcKey = "NextStopEtaUtc";
    private const string NextStopAfterUtcKey = "NextStopAfterUtc";
    private const string NextStopBeforeUtcKey = "NextStopBeforeUtc";
    private const string OnTimeKey = "OnTime";
    private const string EarlyKey = "Early";
    private const string LateKey = "Late";
    private const string CompletedKey = "CompletedKey";
    private const string HasSurveyKey = "HasSurveyKey";

    /// <summary>
    /// Resolved once from the theme in Init and used by SetTitle, so they must be set before any
    /// title is drawn.
    /// </summary>
    private Color _timeTitleTextColor;
    private Color _timeValueTextColor;

    /// <summary>
    /// Holds every subscription made in Init so that Dispose can release them together.
    /// </summary>
    private CompositeDisposable _disposables = null;

    /// <summary>
    /// JNI wrapper constructor; it skips Init, so no controls are wired and no subscriptions exist
    /// on an instance built this way.
    /// </summary>
    protected PauseDetailsView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public PauseDetailsView(Context context) : base(context)
    {
      Init(context);
    }

    public PauseDetailsView(Context context, IAttributeSet? attrs) : base(context, attrs)
    {
      Init(context);
    }

    public PauseDetailsView(Context context, IAttributeSet? attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
    {
      Init(context);
    }

    public PauseDetailsView(Context context, IAttributeSet? attrs, int defStyleAttr, int defStyleRes) : base(context,
      attrs, defStyleAttr, defStyleRes)
    {
      Init(context);
    }

    /// <summary>
    /// Order matters: colors before any SetTitle call, and Inflate plus WireUpControls before any
    /// [WireUpResource] property is touched, since those properties stay null until wiring.
    /// </summary>
    private void Init(Context context)
    {
      _timeTitleTextColor = context.Resources!.GetColor(Resource.Color.gray, context.Theme);
      _timeValueTextColor = context.Resources!.GetColor(Resource.Color.blue, context.Theme);

      Inflate(context, Resource.Layout.view_pause_details, this);
      // ExplicitOptIn resolves only the properties marked [WireUpResource] against the inflated
      // layout.
      this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

      NextStopTitle.Text = Courier.Resources.AppResources.PauseDetailsNextStopTitle;
      StopsTitle.Text = Courier.Resources.AppResources.PauseDetailsStopsTitle;

      _disposables = new CompositeDisposable();

      // A layout change can alter whether the content overflows without any scrolling, so both
      // events recompute the top and bottom shadows.
      Observable.Merge(
          ScrollView.Events().ScrollChange.Select(_ => Unit.Default),
          ScrollView.Events().LayoutChange.Select(_ => Unit.Default)
        )
        .Do(_ => UpdateScrollShadows())
        .Subscribe()
        .DisposeWith(_disposables);

      // Fires when the ViewModel reference changes, so Time, ETA, counters, Completed and
      // HasSurvey are read once per view model; later changes to those properties do not refresh
      // these widgets.
      this.WhenAnyValue(x => x.ViewModel)
        .Where(viewModel => viewModel != null)
        .ObserveOn(RxApp.MainThreadScheduler)
        .Do(viewModel =>
        {
          // Time wins over Duration; only when Time is null is the duration title shown.
          if (viewModel.Time is not null)
            SetTime(context, viewModel.Time);
          else
            SetDuration(context, viewModel.Duration);

          // Without an ETA the whole stops group is hidden and the ETA view and counters keep
          // whatever they showed before.
          if (viewModel.NextStopEtaUtc is { } nextStopEta)
          {
            EtaView.EtaUtc = nextStopEta;
            EtaView.AfterUtc = viewModel.NextStopTimeConstraint?.DeliverAfterUtc;
            EtaView.BeforeUtc = viewModel.NextStopTimeConstraint?.DeliverBeforeUtc;

            StopCounterOnTime.Counter!.Text = viewModel.OnTime;
            StopCounterEarly.Counter!.Text = viewModel.Early;
            StopCounterLate.Counter!.Text = viewModel.Late;
            
            StopsInfoGroup.Visibility = ViewStates.Visible;
          }
          else
          {
            StopsInfoGroup.Visibility = ViewStates.Gone;
          }

          // Runs after the slide: takes the current CanExecute value once, drops out if false,
          // executes the command on the main thread and maps a null result to true. PublishLast
          // with PermanentConnect starts this at once, whether or not anyone subscribes, and
          // replays the final value to late subscribers; when the command cannot execute, the
          // sequence completes with no value.
          CompletionButton.OnCompletedAndReset = () => viewModel.CompleteStopCommand
            .CanExecute
            .Take(1)
            .Where(canComplete => canComplete)
            .Select(_ => Unit.Default)
            .ObserveOn(RxApp.MainThreadScheduler)
            .SelectMany(_ => viewModel.CompleteStopCommand.Execute())
            .Select(args => args is null)
            .PublishLast()
            .PermanentConnect();

          // The slider and the survey button are exclusive: a completed stop shows only the survey
          // button.
          CompletionButton.Visibility = viewModel.Completed ? ViewStates.Gone : ViewStates.Visible;
          
          RouteItemUtils.StyleSurveyChangeButton(SurveyChangeButton, viewModel.HasSurvey);
          SurveyChangeButton.Visibility = viewModel.Completed ? ViewStates.Visible : ViewStates.Gone;

          // Root is made visible only after the widgets are filled; Restore does the same.
          Root.Visibility = ViewStates.Visible;
        })
        .Subscribe()
        .DisposeWith(_disposables);

      // When a different pause id arrives, the scroll resets to the top; DistinctUntilChanged
      // keeps a repeated id from jumping back up, and null ids are ignored.
      this.WhenAnyValue(x => x.ViewModel.PauseParameters.Id)
        .Where(stopId => stopId is not null)
        .DistinctUntilChanged()
        .ObserveOn(RxApp.MainThreadScheduler)
        .Do(_ =>
        {
          ScrollView?.ScrollTo(0, 0);
          UpdateScrollShadows();
        })
        .Subscribe()
        .DisposeWith(_disposables);

      // Unlike the values above, enabling follows CanCompleteStop live.
      this.WhenAnyValue(x => x.ViewModel.CanCompleteStop)
        .ObserveOn(RxApp.MainThreadScheduler)
        .Do(canComplete => CompletionButton.SetEnabled(canComplete))
        .Subscribe()
        .DisposeWith(_disposables);

      this.WhenAnyValue(x => x.ViewModel.CanChangeSurvey)
        .ObserveOn(RxApp.MainThreadScheduler)
        .Do(canChange => RouteItemUtils.EnableSurveyChangeButton(SurveyChangeButton, canChange))
        .Subscribe()
        .DisposeWith(_disposables);

      this.BindCommand(ViewModel, x => x.ChangeSurveyCommand, x => x.SurveyChangeButton.Button)
        .DisposeWith(_disposables);
    }

    /// <summary>
    /// Non-generic access for ReactiveUI; the setter casts, so a value of another type throws
    /// InvalidCastException.
    /// </summary>
    object IViewFor.ViewModel
    {
      get => ViewModel;
      set => ViewModel = (PauseDetailsViewModel)value;
    }

    /// <summary>
    /// [Reactive] raises property-change notifications, which is what drives the WhenAnyValue
    /// pipelines in Init.
    /// </summary>
    [Reactive]
    public PauseDetailsViewModel? ViewModel { get; set; }

    [WireUpResource] private LinearLayout? Root { get; set; }
    [WireUpResource] private ScrollView? ScrollView { get; set; }
    [WireUpResource] private TextView? Time { get; set; }
    [WireUpResource] private TextView? NextStopTitle { get; set; }
    [WireUpResource] private TextView? StopsTitle { get; set; }

    [WireUpResource] private EtaView? EtaView { get; set; }
    [WireUpResource] private StopCounterView? StopCounterOnTime { get; set; }
    [WireUpResource] private StopCounterView? StopCounterEarly { get; set; }
    [WireUpResource] private StopCounterView? StopCounterLate { get; set; }

    [WireUpResource] private View? TopScrollShadow { get; set; }
    [WireUpResource] private View? BottomScrollShadow { get; set; }
    [WireUpResource] private SlidingButton? CompletionButton { get; set; }
    [WireUpResource] private ScalingImageButton? SurveyChangeButton { get; set; }
    [WireUpResource] private Group? StopsInfoGroup { get; set; }

    /// <summary>
    /// A missing Duration entry is taken as nothing saved and the view is left untouched. Dates are
    /// JSON strings written by SerializeDate. Unlike the view-model path, a missing ETA leaves the
    /// stops group's visibility as it was instead of hiding it.
    /// </summary>
    public void Restore(Bundle savedInstanceState)
    {
      var duration = savedInstanceState.GetString(DurationKey);
      if (duration is null)
        return;

      var time = savedInstanceState.GetString(TimeKey);
      if (time is not null)
        SetTime(Context!, time);
      else
        SetDuration(Context!, duration);

      var nextStopEta = savedInstanceState.GetString(NextStopEtaUtcKey);
      if (nextStopEta is not null)
      {
        EtaView.EtaUtc = JsonConvert.DeserializeObject<DateTimeOffset>(nextStopEta);

        StopCounterOnTime.Counter!.Text = savedInstanceState.GetString(OnTimeKey);
        StopCounterEarly.Counter!.Text = savedInstanceState.GetString(EarlyKey);
        StopCounterLate.Counter!.Text = savedInstanceState.GetString(LateKey);

        var after = savedInstanceState.GetString(NextStopAfterUtcKey);
        if (after is not null)
          EtaView.AfterUtc = JsonConvert.DeserializeObject<DateTimeOffset>(after);

        var before = savedInstanceState.GetString(NextStopBeforeUtcKey);
        if (before is not null)
          EtaView.BeforeUtc = JsonConvert.DeserializeObject<DateTimeOffset>(before);

        StopsInfoGroup.Visibility = ViewStates.Visible;
      }

      // GetBoolean returns false for a missing key, so an absent entry shows the slider and hides
      // the survey button.
      var completed = savedInstanceState.GetBoolean(CompletedKey);

      CompletionButton.SetEnabled(savedInstanceState.GetBoolean(CanCompleteKey));
      CompletionButton.Visibility = completed ? ViewStates.Gone : ViewStates.Visible;

      RouteItemUtils.EnableSurveyChangeButton(SurveyChangeButton, savedInstanceState.GetBoolean(CanChangeSurveyKey));
      RouteItemUtils.StyleSurveyChangeButton(SurveyChangeButton, savedInstanceState.GetBoolean(HasSurveyKey));
      SurveyChangeButton.Visibility = completed ? ViewStates.Visible : ViewStates.Gone;

      Root.Visibility = ViewStates.Visible;
    }

    /// <summary>
    /// A non-null restoration bundle takes precedence and is copied key by key, so state not yet
    /// handed to a view model survives another save; otherwise the view model is read, and with
    /// neither nothing is written. Keys missing from the restoration bundle are copied as null or
    /// false.
    /// </summary>
    public void Save(Bundle outState, Bundle restorationBundle)
    {
      if (restorationBundle is not null)
      {
        outState.PutString(TimeKey, restorationBundle.GetString(TimeKey));
        outState.PutString(DurationKey, restorationBundle.GetString(DurationKey));

        outState.PutString(NextStopEtaUtcKey, restorationBundle.GetString(NextStopEtaUtcKey));
        outState.PutString(NextStopAfterUtcKey, restorationBundle.GetString(NextStopAfterUtcKey));
        outState.PutString(NextStopBeforeUtcKey, restorationBundle.GetString(NextStopBeforeUtcKey));
        outState.PutString(OnTimeKey, restorationBundle.GetString(OnTimeKey));
        outState.PutString(EarlyKey, restorationBundle.GetString(EarlyKey));
        outState.PutString(LateKey, restorationBundle.GetString(LateKey));

        outState.PutBoolean(CanCompleteKey, restorationBundle.GetBoolean(CanCompleteKey));
        outState.PutBoolean(CanChangeSurveyKey, restorationBundle.GetBoolean(CanChangeSurveyKey));
        outState.PutBoolean(CompletedKey, restorationBundle.GetBoolean(CompletedKey));
        outState.PutBoolean(HasSurveyKey, restorationBundle.GetBoolean(HasSurveyKey));
      }
      else if (ViewModel is not null)
      {
        outState.PutString(TimeKey, ViewModel.Time);
        outState.PutString(DurationKey, ViewModel.Duration);

        outState.PutString(NextStopEtaUtcKey, SerializeDate(ViewModel.NextStopEtaUtc));
        outState.PutString(NextStopAfterUtcKey,
          SerializeDate(ViewModel.NextStopTimeConstraint?.DeliverAfterUtc));
        outState.PutString(NextStopBeforeUtcKey,
          SerializeDate(ViewModel.NextStopTimeConstraint?.DeliverBeforeUtc));
        outState.PutString(OnTimeKey, ViewModel.OnTime);
        outState.PutString(EarlyKey, ViewModel.Early);
        outState.PutString(LateKey, ViewModel.Late);

        outState.PutBoolean(CanCompleteKey, ViewModel.CanCompleteStop);
        outState.PutBoolean(CanChangeSurveyKey, ViewModel.CanChangeSurvey);
        outState.PutBoolean(CompletedKey, ViewModel.Completed);
        outState.PutBoolean(HasSurveyKey, ViewModel.HasSurvey);
      }
    }

    /// <summary>
    /// Subscriptions are released only on managed disposal, before the base view is torn down.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
        _disposables?.Dispose();
      base.Dispose(disposing);
    }

    private void SetTime(Context context, string time)
    {
      SetTitle(context, Courier.Resources.AppResources.PauseDetailsTimeTitle, time);
    }

    private void SetDuration(Context context, string duration)
    {
      SetTitle(context, Courier.Resources.AppResources.PauseDetailsDurationTitle, duration);
    }

    /// <summary>
    /// Builds the label as the title, a newline, then the value, each span with the inter_regular
    /// font. With the title "Duration" and value "15 min", the gray span covers 0 to 9, including
    /// the newline, and the blue span covers 9 to 15.
    /// </summary>
    private void SetTitle(Context context, string title, string value)
    {
      title = $"{title}\n";

      var titleValue = new SpannableStringBuilder();

      titleValue.Append(title, new CustomTypefaceSpan(ResourcesCompat.GetFont(context, Resource.Font.inter_regular)),
        SpanTypes.ExclusiveExclusive);
      titleValue.SetSpan(new ForegroundColorSpan(_timeTitleTextColor), 0, (int)title.Length,
        SpanTypes.InclusiveInclusive);

      titleValue.Append(value, new CustomTypefaceSpan(ResourcesCompat.GetFont(context, Resource.Font.inter_regular)),
        SpanTypes.ExclusiveExclusive);
      titleValue.SetSpan(new ForegroundColorSpan(_timeValueTextColor), title.Length, titleValue.Length(),
        SpanTypes.ExclusiveInclusive);

      // Spannable buffer type keeps the color and font spans on the text.
      Time.SetText(titleValue, TextView.BufferType.Spannable);
    }

    /// <summary>
    /// The shared helper decides shadow visibility from the scroll view's current position.
    /// </summary>
    private void UpdateScrollShadows()
    {
      Courier.Droid.Utils.UpdateScrollShadows(ScrollView, TopScrollShadow, BottomScrollShadow);
    }

    /// <summary>
    /// Null stays null so that Restore's null checks treat the date as absent; other values become
    /// a JSON string that Restore deserializes back into a DateTimeOffset.
    /// </summary>
    private static string? SerializeDate(DateTimeOffset? date)
    {
      if (date is null)
        return null;

      return JsonConvert.SerializeObject(date.Value);
    }
  }
}
