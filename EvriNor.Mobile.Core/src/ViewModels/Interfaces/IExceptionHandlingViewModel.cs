/*
 * Page views watch this property to show the service's error messages.
 */
using EvriNor.Mobile.Core.Services.Exception.Interfaces;

namespace EvriNor.Mobile.Core.ViewModels.Interfaces
{
    public interface IExceptionHandlingViewModel
    {
        IExceptionService ExceptionService { get; set; }
    }
}
