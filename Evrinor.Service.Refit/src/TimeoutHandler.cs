using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Evrinor.Service.Refit
{
   /// <summary>
   /// Gives every request its own time limit and reports running past it as a TimeoutException
   /// (which ExecuteRestCall retries), instead of the TaskCanceledException HttpClient throws. A
   /// cancellation asked for by the caller still surfaces as a cancellation.
   /// </summary>
   public class TimeoutHandler : DelegatingHandler
   {
      private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(30);

      private TimeSpan Timeout { get; } = DefaultTimeout;

      public TimeoutHandler() : base(new HttpClientHandler())
      {
      }

      protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
      {
         using (var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
         {
            timeoutSource.CancelAfter(Timeout);
            try
            {
               return await base.SendAsync(request, timeoutSource.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException e) when (!cancellationToken.IsCancellationRequested)
            {
               throw new TimeoutException($"No answer from {request.RequestUri} within {Timeout.TotalSeconds} s", e);
            }
         }
      }
   }
}
