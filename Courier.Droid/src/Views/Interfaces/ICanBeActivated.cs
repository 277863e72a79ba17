/*
 * Adds explicit Activate and Deactivate methods on top of ReactiveUI's ICanActivate contract.
 */
using ReactiveUI;

namespace Courier.Droid.Views.Interfaces
{
    public interface ICanBeActivated : ICanActivate
    {
        void Activate();
        void Deactivate();
    }
}
