/*
 * Exposes observable tasks for a view model's initialisation and resuming.
 */
using Nito.AsyncEx;

namespace Evrinor.Core.Interfaces
{
    public interface IAsyncLoadedViewModel
    {
        INotifyTaskCompletion Initialization { get; }
        INotifyTaskCompletion Resuming { get; }
    }
}
