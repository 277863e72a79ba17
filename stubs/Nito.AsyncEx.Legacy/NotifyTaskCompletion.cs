// Stand-in for old Nito.AsyncEx's NotifyTaskCompletion and INotifyTaskCompletion: wraps a task
// and raises PropertyChanged for IsCompleted once the task has ended, so a view can bind to it.
using System.ComponentModel;
using System.Threading.Tasks;

namespace Nito.AsyncEx
{
    public interface INotifyTaskCompletion : INotifyPropertyChanged
    {
        /// <summary>The task being watched.</summary>
        Task Task { get; }

        bool IsCompleted { get; }
    }

    public static class NotifyTaskCompletion
    {
        public static INotifyTaskCompletion Create(Task task) => new TaskWatcher(task);

        private sealed class TaskWatcher : INotifyTaskCompletion
        {
            public TaskWatcher(Task task)
            {
                Task = task;
                if (!task.IsCompleted)
                    task.ContinueWith(_ => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsCompleted))), TaskScheduler.Default);
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public Task Task { get; }

            public bool IsCompleted => Task.IsCompleted;
        }
    }
}
