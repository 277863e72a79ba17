/*
 * Uploads a file's bytes under a filename for a company and emits a string result.
 */
using System;
using System.Threading;

namespace Courier.Services.Rest.Interfaces
{
    public interface IFileUploadService
    {
        IObservable<string> Upload(
            string companyId,
            byte[] file,
            string filename,
            CancellationToken cancellationToken = default);
    }
}
