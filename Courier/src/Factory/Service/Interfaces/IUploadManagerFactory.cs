using Courier.Services.Interfaces;
using Courier.Services.StopCompletion.Interfaces;

namespace Courier.Factory.Service.Interfaces
{
    public interface IUploadManagerFactory
    {
        /// <summary>
        /// An upload manager for the caches behind the gate.
        /// </summary>
        IUploadManager Create(ICompletionResourcesGate completionResourcesGate);
    }
}
