// Stand-in for the Android part of ReactiveUI.Events: Events() on a view, text view, picker or animator
// gives its .NET events as observables of their event args.
using System;
using System.Reactive.Linq;
using Android.Animation;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace Android.Views
{
    public static class EventExtensions
    {
        public static ViewEvents Events(this View item) => new ViewEvents(item);
    }

    /// <summary>
    /// This stub offers only Click, FocusChange, LayoutChange, ScrollChange and Touch. The
    /// ViewEvents generated by ReactiveUI.Events has one observable for each event of View. Any
    /// other view event used against this stub needs a property added here in the same FromEvent
    /// form.
    /// </summary>
    public class ViewEvents
    {
        private readonly View _data;

        public ViewEvents(View data)
        {
            _data = data;
        }

        public IObservable<EventArgs> Click =>
            Observable.FromEvent<EventHandler, EventArgs>(h => (sender, e) => h(e), h => _data.Click += h, h => _data.Click -= h);

        public IObservable<View.FocusChangeEventArgs> FocusChange =>
            Observable.FromEvent<EventHandler<View.FocusChangeEventArgs>, View.FocusChangeEventArgs>(h => (sender, e) => h(e), h => _data.FocusChange += h, h => _data.FocusChange -= h);

        public IObservable<View.LayoutChangeEventArgs> LayoutChange =>
            Observable.FromEvent<EventHandler<View.LayoutChangeEventArgs>, View.LayoutChangeEventArgs>(h => (sender, e) => h(e), h => _data.LayoutChange += h, h => _data.LayoutChange -= h);

        public IObservable<View.ScrollChangeEventArgs> ScrollChange =>
            Observable.FromEvent<EventHandler<View.ScrollChangeEventArgs>, View.ScrollChangeEventArgs>(h => (sender, e) => h(e), h => _data.ScrollChange += h, h => _data.ScrollChange -= h);

        public IObservable<View.TouchEventArgs> Touch =>
            Observable.FromEvent<EventHandler<View.TouchEventArgs>, View.TouchEventArgs>(h => (sender, e) => h(e), h => _data.Touch += h, h => _data.Touch -= h);
    }
}

namespace Android.Widget
{
    public static class EventExtensions
    {
        public static TextViewEvents Events(this TextView item) => new TextViewEvents(item);

        public static DatePickerEvents Events(this DatePicker item) => new DatePickerEvents(item);

        public static TimePickerEvents Events(this TimePicker item) => new TimePickerEvents(item);
    }

    /// <summary>
    /// Only AfterTextChanged, TextChanged and EditorAction are added on top of the inherited view
    /// events. The generated TextViewEvents in ReactiveUI.Events has an observable for every event
    /// TextView declares. The same holds for the picker and animator classes below, which each
    /// carry only the events shown.
    /// </summary>
    public class TextViewEvents : ViewEvents
    {
        private readonly TextView _data;

        public TextViewEvents(TextView data) : base(data)
        {
            _data = data;
        }

        public IObservable<AfterTextChangedEventArgs> AfterTextChanged =>
            Observable.FromEvent<EventHandler<AfterTextChangedEventArgs>, AfterTextChangedEventArgs>(h => (sender, e) => h(e), h => _data.AfterTextChanged += h, h => _data.AfterTextChanged -= h);

        public IObservable<TextChangedEventArgs> TextChanged =>
            Observable.FromEvent<EventHandler<TextChangedEventArgs>, TextChangedEventArgs>(h => (sender, e) => h(e), h => _data.TextChanged += h, h => _data.TextChanged -= h);

        public IObservable<TextView.EditorActionEventArgs> EditorAction =>
            Observable.FromEvent<EventHandler<TextView.EditorActionEventArgs>, TextView.EditorActionEventArgs>(h => (sender, e) => h(e), h => _data.EditorAction += h, h => _data.EditorAction -= h);
    }

    public class DatePickerEvents : ViewEvents
    {
        private readonly DatePicker _data;

        public DatePickerEvents(DatePicker data) : base(data)
        {
            _data = data;
        }

        public IObservable<DatePicker.DateChangedEventArgs> DateChanged =>
            Observable.FromEvent<EventHandler<DatePicker.DateChangedEventArgs>, DatePicker.DateChangedEventArgs>(h => (sender, e) => h(e), h => _data.DateChanged += h, h => _data.DateChanged -= h);
    }

    public class TimePickerEvents : ViewEvents
    {
        private readonly TimePicker _data;

        public TimePickerEvents(TimePicker data) : base(data)
        {
            _data = data;
        }

        public IObservable<TimePicker.TimeChangedEventArgs> TimeChanged =>
            Observable.FromEvent<EventHandler<TimePicker.TimeChangedEventArgs>, TimePicker.TimeChangedEventArgs>(h => (sender, e) => h(e), h => _data.TimeChanged += h, h => _data.TimeChanged -= h);
    }
}

namespace Android.Animation
{
    public static class EventExtensions
    {
        public static ValueAnimatorEvents Events(this ValueAnimator item) => new ValueAnimatorEvents(item);
    }

    public class ValueAnimatorEvents
    {
        private readonly ValueAnimator _data;

        public ValueAnimatorEvents(ValueAnimator data)
        {
            _data = data;
        }

        public IObservable<ValueAnimator.AnimatorUpdateEventArgs> Update =>
            Observable.FromEvent<EventHandler<ValueAnimator.AnimatorUpdateEventArgs>, ValueAnimator.AnimatorUpdateEventArgs>(h => (sender, e) => h(e), h => _data.Update += h, h => _data.Update -= h);

        public IObservable<EventArgs> AnimationEnd =>
            Observable.FromEvent<EventHandler, EventArgs>(h => (sender, e) => h(e), h => _data.AnimationEnd += h, h => _data.AnimationEnd -= h);

        public IObservable<EventArgs> AnimationCancel =>
            Observable.FromEvent<EventHandler, EventArgs>(h => (sender, e) => h(e), h => _data.AnimationCancel += h, h => _data.AnimationCancel -= h);
    }
}
