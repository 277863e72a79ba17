// Stand-in for ReactiveUI's Android platform registrations: RxApp.MainThreadScheduler posts work to the
// main looper; TextView.Text notifies bindings when it changes; BindCommand on a view runs the command on Click and keeps the view enabled only while the
// command can execute. Registered when this assembly is loaded.
using System;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Android.OS;
using Android.Views;
using Android.Widget;
using Splat;

namespace ReactiveUI.AndroidX
{
    internal static class PlatformRegistration
    {
        [ModuleInitializer]
        internal static void Register()
        {
            RxApp.MainThreadScheduler = LooperScheduler.MainThread;
            Locator.CurrentMutable.Register(() => new AndroidObservableForWidgets(), typeof(ICreatesObservableForProperty));
            Locator.CurrentMutable.Register(() => new AndroidCommandBinder(), typeof(ICreatesCommandBinding));
        }
    }

    /// <summary>
    /// Runs work on the main looper: posted to it, as Android's handler scheduler does, also from the
    /// main thread. Before the main looper exists, work runs where it is scheduled.
    /// </summary>
    public sealed class LooperScheduler : IScheduler
    {
        public static readonly LooperScheduler MainThread = new LooperScheduler();

        private LooperScheduler()
        {
        }

        public DateTimeOffset Now => DateTimeOffset.Now;

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            var looper = Looper.MainLooper;
            return looper == null ? action(this, state) : Post(looper, state, action, 0);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            if (dueTime <= TimeSpan.Zero)
            {
                return Schedule(state, action);
            }

            var looper = Looper.MainLooper;
            return looper == null
                ? Scheduler.Default.Schedule(state, dueTime, action)
                : Post(looper, state, action, (long) dueTime.TotalMilliseconds);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) =>
            Schedule(state, dueTime - Now, action);

        private IDisposable Post<TState>(Looper looper, TState state, Func<IScheduler, TState, IDisposable> action, long delayMillis)
        {
            var cancel = new BooleanDisposable();
            var inner = new SerialDisposable();
            new Handler(looper).PostDelayed(() =>
            {
                if (!cancel.IsDisposed)
                {
                    inner.Disposable = action(this, state);
                }
            }, delayMillis);
            return new CompositeDisposable(cancel, inner);
        }
    }

    /// <summary>
    /// Change notifications for the widget property a user edits (TextView.Text).
    /// </summary>
    internal sealed class AndroidObservableForWidgets : ICreatesObservableForProperty
    {
        public int GetAffinityForObject(Type type, string propertyName, bool beforeChanged = false) =>
            !beforeChanged && Event(type, propertyName) != null ? 8 : 0;

        public IObservable<IObservedChange<object, object>> GetNotificationForProperty(object sender, Expression expression, string propertyName, bool beforeChanged = false, bool suppressWarnings = false)
        {
            var eventName = Event(sender.GetType(), propertyName);
            return Observable.FromEventPattern(sender, eventName).Select(_ => (IObservedChange<object, object>) new ObservedChange<object, object>(sender, expression, default));
        }

        private static string Event(Type type, string propertyName) => propertyName switch
        {
            nameof(TextView.Text) when typeof(TextView).IsAssignableFrom(type) => nameof(TextView.TextChanged),
            _ => null
        };
    }

    /// <summary>
    /// A click runs the command with the latest parameter; the view is enabled while the command can
    /// execute.
    /// </summary>
    internal sealed class AndroidCommandBinder : ICreatesCommandBinding
    {
        public int GetAffinityForObject(Type type, bool hasEventTarget) => !hasEventTarget && typeof(View).IsAssignableFrom(type) ? 8 : 0;

        public IDisposable BindCommandToObject(ICommand command, object target, IObservable<object> commandParameter)
        {
            if (command == null || target is not View view)
            {
                return Disposable.Empty;
            }

            object parameter = null;
            var disposables = new CompositeDisposable(commandParameter.Subscribe(value => parameter = value));

            void OnClick(object sender, EventArgs args)
            {
                if (command.CanExecute(parameter))
                {
                    command.Execute(parameter);
                }
            }

            void UpdateEnabled() => LooperScheduler.MainThread.Schedule(() => view.Enabled = command.CanExecute(parameter));

            void OnCanExecuteChanged(object sender, EventArgs args) => UpdateEnabled();

            view.Click += OnClick;
            command.CanExecuteChanged += OnCanExecuteChanged;
            disposables.Add(Disposable.Create(() =>
            {
                view.Click -= OnClick;
                command.CanExecuteChanged -= OnCanExecuteChanged;
            }));
            UpdateEnabled();
            return disposables;
        }

        public IDisposable BindCommandToObject<TEventArgs>(ICommand command, object target, IObservable<object> commandParameter, string eventName) =>
            Disposable.Empty;
    }
}
