/*
 * Streams tour workload updates from a server-sent events endpoint over one HttpClient taken from
 * the factory and kept for the service's lifetime. Each call sets the company header on that
 * client. Subscribing then opens the stream and reads it line by line until it ends. Only lines
 * starting with "data:" are kept, and the rest of each is deserialised into a TourWorkloadDto with
 * the project's converters. Disposing the service disposes the client.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Courier.Converters.Dto.Json;
using Courier.Converters.Json;
using Courier.Dto;
using Courier.Factory.Interfaces;
using Courier.Services.Rest.Interfaces;
using Newtonsoft.Json;
using Splat;

namespace Courier.Services.Rest
{
  public class ServerSentEventsService : IServerSentEventsService, IDisposable
  {
    private const string DataPrefix = "data:";

    private readonly HttpClient _httpClient;

    public ServerSentEventsService(IHttpClientFactory httpClientFactory = null)
    {
      _httpClient = (httpClientFactory ?? Locator.Current.GetService<IHttpClientFactory>())
        .Create();
    }
    
    public IObservable<TourWorkloadDto> GetRouteDetailsStream(
      string routeId,
      string companyId)
    {
      // The header lives on the client's defaults, so an earlier value is removed first; Add would
      // otherwise append a second value.
      if (_httpClient.DefaultRequestHeaders.Contains("X-COMPANY-CODE"))
      {
        _httpClient.DefaultRequestHeaders.Remove("X-COMPANY-CODE");
      }
      
      _httpClient.DefaultRequestHeaders
        .Add("X-COMPANY-CODE", companyId);
      
      // Defer delays the request until subscription, and every subscription opens its own
      // connection. Using ties the stream and reader to the subscription. Each Repeat pass reads
      // one line, and TakeWhile ends at null, the end of the stream. Lines that deserialise to
      // null are dropped.
      return Observable
        .Defer(() =>
          _httpClient
            .GetStreamAsync(CreateRouteDetailsStreamUri(routeId))
            .ToObservable()
            .SelectMany(stream => 
              Observable.Using(() => stream, 
                _ => Observable.Using(() => new StreamReader(stream), 
                  reader => Observable.Repeat(Observable.FromAsync(reader.ReadLineAsync)).TakeWhile(line => line != null)))))
        .Where(json => !string.IsNullOrWhiteSpace(json) && json.StartsWith(DataPrefix, StringComparison.Ordinal))
        .Select(json => json.Substring(DataPrefix.Length))
        .Select(json => JsonConvert.DeserializeObject<TourWorkloadDto>(json,
          new TimeSpanJsonConverter(),
          new ComponentDtoJsonConverter(),
          new ConditionDtoJsonConverter()))
        .Where(dto => dto != null)
        .Select(dto => dto);
    }

    public void Dispose()
    {
      _httpClient.Dispose();
    }

    /// <summary>
    /// The COURIER_UPDATES_URL environment variable, when set, replaces the stream server's
    /// address (e.g. to use a test server).
    /// </summary>
    private static string CreateRouteDetailsStreamUri(string routeId)
    {
      var baseUrl = Environment.GetEnvironmentVariable("COURIER_UPDATES_URL");
      return $"{(string.IsNullOrWhiteSpace(baseUrl) ? "https://api.tourplanner.example/api" : baseUrl.TrimEnd('/'))}/v1/tour/workload/updates/{routeId}";
    }
  }
}
