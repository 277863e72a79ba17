// Stand-in for MvvmCross's commands: MvxCommand and MvxAsyncCommand, plain and with a parameter,
// each with an optional can-execute. An async command refuses a second run while one is going,
// unless concurrent runs are allowed.
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public class MvxCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Nothing raises this event in the stub, which has no RaiseCanExecuteChanged, unlike the
        /// real MvxCommand.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute?.Invoke() ?? true;

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute();
        }
    }

    public class MvxCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// As with the plain command, nothing raises this event here, and the real
        /// RaiseCanExecuteChanged is not offered.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute?.Invoke(Cast(parameter)) ?? true;

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute(Cast(parameter));
        }

        private static T Cast(object parameter) => parameter == null ? default(T) : (T)parameter;
    }

    /// <summary>
    /// The stub has no Cancel method and passes no cancellation token to a run, unlike the real
    /// async commands, which can be built from a delegate that takes one.
    /// </summary>
    public abstract class MvxAsyncCommandBase : ICommand
    {
        private readonly bool _allowConcurrentExecutions;
        private int _running;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions)
        {
            _allowConcurrentExecutions = allowConcurrentExecutions;
        }

        public event EventHandler CanExecuteChanged;

        public bool IsRunning => Volatile.Read(ref _running) > 0;

        public bool CanExecute(object parameter) => (_allowConcurrentExecutions || !IsRunning) && CanExecuteCore(parameter);

        /// <summary>Starts the run without waiting for it; a failure is written to the trace.</summary>
        public void Execute(object parameter)
        {
            ExecuteAsync(parameter).ContinueWith(
                t => Trace.TraceError("Command {0} failed: {1}", GetType().Name, t.Exception),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        public async Task ExecuteAsync(object parameter = null)
        {
            if (!CanExecuteCore(parameter))
                return;
            if (_allowConcurrentExecutions)
                Interlocked.Increment(ref _running);
            else if (Interlocked.CompareExchange(ref _running, 1, 0) != 0)
                return;

            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            try
            {
                await ExecuteCore(parameter);
            }
            finally
            {
                Interlocked.Decrement(ref _running);
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected abstract bool CanExecuteCore(object parameter);

        protected abstract Task ExecuteCore(object parameter);
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        protected override bool CanExecuteCore(object parameter) => _canExecute?.Invoke() ?? true;

        protected override Task ExecuteCore(object parameter) => _execute();
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        protected override bool CanExecuteCore(object parameter) => _canExecute?.Invoke(Cast(parameter)) ?? true;

        protected override Task ExecuteCore(object parameter) => _execute(Cast(parameter));

        private static T Cast(object parameter) => parameter == null ? default(T) : (T)parameter;
    }
}
