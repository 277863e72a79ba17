/*
 * PageViewInitializer sets this to a logger bound to the view.
 */
using EvriNor.Mobile.Core.Services.Interfaces;

namespace EvriNor.Mobile.Core.Views.Interfaces
{
    public interface ILoggingView
    {
        ILoggingService LoggingService { get; set; }
    }
}
