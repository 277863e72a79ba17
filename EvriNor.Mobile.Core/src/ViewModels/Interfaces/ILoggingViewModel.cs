/*
 * Gives a view model a logger that others can read or replace.
 */
using EvriNor.Mobile.Core.Services.Interfaces;

namespace EvriNor.Mobile.Core.ViewModels.Interfaces
{
    public interface ILoggingViewModel
    {
        ILoggingService LoggingService { get; set; }
    }
}
