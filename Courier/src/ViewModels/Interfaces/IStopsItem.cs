/*
 * Reactive stop list item with an id, a sequence number and a completion flag.
 */
using ReactiveUI;

namespace Courier.ViewModels.Interfaces
{
    public interface IStopsItem : IReactiveObject
    {
        string Id { get; }

        int SequenceNumber { get; }

        bool Completed { get; }
    }
}
