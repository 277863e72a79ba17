using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using Courier.Models.Interfaces;
using Courier.Models.Survey.Answer;
using Courier.Services.Rest.Interfaces;
using Courier.Services.StopCompletion.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;

namespace Courier.Services.StopCompletion
{
    /// <summary>
    /// Uploads the files of each item's answers first, one item after the other, and then the
    /// items whose files all went up. A file answer keeps the id the server gave its file, so a
    /// later attempt does not send the file again; onFileUploaded stores the item with those ids.
    /// An item whose files fail is logged and left out of the result.
    /// </summary>
    public class CompletionUploadService : ICompletionUploadService
    {
        private readonly IFileUploadService _fileUploadService;
        private readonly ILoggingService _loggingService;

        public CompletionUploadService(IFileUploadService fileUploadService = null, ILoggingService loggingService = null)
        {
            _fileUploadService = fileUploadService ?? Locator.Current.GetService<IFileUploadService>();
            _loggingService = (loggingService ?? Locator.Current.GetService<ILoggingService>())?.Bind(this);
        }

        public IObservable<List<TUploadable>> Upload<TUploadable>(
            IEnumerable<TUploadable> itemsToUpload,
            Func<TUploadable, IObservable<Unit>> onFileUploaded,
            Func<IEnumerable<TUploadable>, CancellationToken, IObservable<List<TUploadable>>> upload,
            CancellationToken cancellationToken = default)
            where TUploadable : class, ICompletionUploadable =>
            itemsToUpload.ToList()
                .Select(item => UploadFiles(item, cancellationToken)
                    .SelectMany(anyUploaded => anyUploaded
                        ? onFileUploaded(item).Select(_ => item)
                        : Observable.Return(item))
                    .Catch<TUploadable, System.Exception>(e =>
                    {
                        _loggingService?.Error(e, "Files of route {routeId} could not be uploaded", item.RouteId);
                        return Observable.Empty<TUploadable>();
                    }))
                .Concat()
                .ToList()
                .SelectMany(ready => ready.Any()
                    ? upload(ready, cancellationToken)
                    : Observable.Return(new List<TUploadable>()));

        /// <summary>
        /// Emits whether any file was uploaded.
        /// </summary>
        private IObservable<bool> UploadFiles(ICompletionUploadable item, CancellationToken cancellationToken) =>
            (item.Answers ?? new List<Answer>())
                .SelectMany(answer => answer switch
                {
                    FileAnswer fileAnswer => new[] { fileAnswer },
                    MultipleFileAnswer multipleFileAnswer => multipleFileAnswer.FileAnswers,
                    _ => Enumerable.Empty<FileAnswer>()
                })
                .Where(fileAnswer => fileAnswer.UploadId == null && fileAnswer.Data != null)
                .Select(fileAnswer => _fileUploadService
                    .Upload(item.CompanyId, fileAnswer.Data, fileAnswer.Filename, cancellationToken)
                    .Do(uploadId => fileAnswer.UploadId = uploadId))
                .Concat()
                .Count()
                .Select(uploaded => uploaded > 0);
    }
}
