/*
 * Uploads a file's bytes for a company and returns the resource id that the backend's response
 * carries.
 */
using Courier.Services.Rest.Interfaces;
using Refit;
using EvriNor.Mobile.Core.Extensions;
using Splat;
using System;
using System.Reactive.Linq;

namespace Courier.Services.Rest
{
    public class FileUploadService : IFileUploadService
    {
        public FileUploadService(IEvrinorApi? evrinorApi = null)
        {
            _evrinorApi = evrinorApi ?? Locator.Current.GetService<IEvrinorApi>();
        }

        /// <summary>
        /// The bytes travel with the file name in a Refit ByteArrayPart. Only the ResourceId of the
        /// response is passed on, and PublishLast keeps that final value for any later subscriber.
        /// </summary>
        public IObservable<string> Upload(string companyId, byte[] file, string filename, System.Threading.CancellationToken cancellationToken = default)
            => _evrinorApi.SendFile(companyId, new ByteArrayPart(file, filename), cancellationToken)
                .Select(resourceDto => resourceDto.ResourceId)
                .PublishLast()
                .PermanentConnect();

        private readonly IEvrinorApi _evrinorApi;
    }
}
