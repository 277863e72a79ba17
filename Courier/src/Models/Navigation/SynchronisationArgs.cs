using Courier.Models.Navigation.Interfaces;

namespace Courier.Models.Navigation
{
    /// <summary>
    /// Opens the synchronisation screen with what should follow it.
    /// </summary>
    public class SynchronisationArgs : INavigationArgs
    {
        public SynchronisationArgs(Synchronisation.Interfaces.ISynchronisationParameters parameters)
        {
            Parameters = parameters;
        }

        public Synchronisation.Interfaces.ISynchronisationParameters Parameters { get; }
    }
}
