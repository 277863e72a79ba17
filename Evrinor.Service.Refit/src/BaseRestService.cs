/*
 * Base class for REST clients that builds one Refit IRestService over an HttpClient and shares it,
 * the logger, the secure cache and the cached Courier credentials across all instances through
 * static fields. GetService builds the client lazily from BaseUrl and the cached credentials.
 * Changing BaseUrl or the credentials calls ResetService, so the next GetService builds a new
 * client. Subclasses wrap each call in ExecuteRestCall, which retries transport failures with
 * exponential back-off and wraps failures as ConnectionException or EvrinorException.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using MvvmCross;
using Newtonsoft.Json;
using Polly;
using Refit;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using QualaDor.Plugins.Logger;
using Version.Plugin.Abstractions;

namespace Evrinor.Service.Refit
{
   public abstract class BaseRestService
   {
      /// <summary>
      /// Static and shared by all subclasses; each constructor resolves it again from Mvx, so the
      /// most recently created instance decides which logger is used.
      /// </summary>
      protected static ILogService LogService { get; private set; }

      /// <summary>
      /// One client for every BaseRestService instance; null means the next GetService must build
      /// it again.
      /// </summary>
      static IRestService _service;
      static ISecureLiveCacheService _secureLiveCache;

      string _baseUrl;

      /// <summary>
      /// Courier stored in the secure cache under "_cachedSelectedUser"; its Username and Password
      /// become the Basic auth header when the client is built.
      /// </summary>
      static Courier _credentials;

      /// <summary>
      /// A new instance's _baseUrl is null, so setting any non-empty address here goes through the
      /// property and clears the shared client, even one built by another instance.
      /// </summary>
      protected BaseRestService(string baseUrl) : this()
      {
         BaseUrl = baseUrl;
      }

      protected BaseRestService()
      {
         LogService = Mvx.Resolve<ILogService>();
      }

      /// <summary>
      /// Builds the client with a TimeoutHandler on first use or after ResetService; later calls
      /// return the same object until it is reset.
      /// </summary>
      internal async Task<IRestService> GetService()
      {
         if (_service == null)
         {
            _service = await CreateRestService(new TimeoutHandler());
         }

         return _service;
      }

      /// <summary>
      /// Resolved from Mvx on first access and then kept in a static field for all instances.
      /// </summary>
      public ISecureLiveCacheService SecureLiveCache
      {
         get
         {
            if (_secureLiveCache == null)
            {
               _secureLiveCache = Mvx.Resolve<ISecureLiveCacheService>();
            }

            return _secureLiveCache;
         }
      }

      /// <summary>
      /// Beware! Resets the cached service so child object needs to be recreated from scratch
      /// </summary>
      public string BaseUrl
      {
         get { return _baseUrl; }
         // The comparison uses this instance's _baseUrl, but ResetService clears the static
         // client, so a change on any instance makes every instance rebuild on its next call.
         set
         {
            if (_baseUrl != value)
            {
               ResetService();
            }

            _baseUrl = value;
         }
      }

      protected Func<int, TimeSpan> SleepDurationProvider
      {
         get
         {
            // The wait before retry n is 2^n seconds: 2, 4 and 8 seconds for the three retries
            // ExecuteRestCall allows, 14 seconds of waiting in all.
            return retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt));
         }
      }

      protected async Task<Courier> GetCachedUser()
      {
         // The cache is read only while nothing is held; if it returns null the field stays null
         // and the next call reads the cache again.
         if (_credentials == null)
         {
            _credentials = await SecureLiveCache.GetObject<Courier>("_cachedSelectedUser");
         }
         return _credentials;
      }

      protected async Task SetCachedUser(Courier value)
      {
         // A null value removes the stored entry instead of saving it.
         if (value != null)
         {
            await SecureLiveCache.InsertObject("_cachedSelectedUser", value);
         }
         else
         {
            await SecureLiveCache.InvalidateObject<Courier>("_cachedSelectedUser");
         }

         // The Basic header is fixed when the client is built, so the client is reset when a user
         // is first set, cleared, or changes Username or Password; saving the same name and
         // password again keeps the current client.
         if (_credentials == null || value == null || (_credentials.Username != value.Username || _credentials.Password != value.Password))
         {
            ResetService();
         }

         _credentials = value;
      }

      protected void ResetService()
      {
         _service = null;
      }

      async Task<IRestService> CreateRestService(HttpMessageHandler messageHandler = null)
      {
         // Checked first, so GetService throws ArgumentException and leaves _service null until
         // BaseUrl is set.
         if (string.IsNullOrEmpty(BaseUrl))
         {
            throw new ArgumentException("No BaseUrl was defined. Set this via the corresponding property", nameof(BaseUrl));
         }

         var client = messageHandler == null ? new HttpClient() : new HttpClient(messageHandler);
         client.BaseAddress = new Uri(BaseUrl);

         var credentials = await GetCachedUser();
         if (credentials != null)
         {
            // For Username "a" and Password "b" the header is "Basic YTpi", the Base64 of the
            // UTF-8 bytes of "a:b".
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
               "Basic", Convert.ToBase64String(
                  new UTF8Encoding().GetBytes(
                     $"{credentials.Username}:{credentials.Password}")));
         }

         var version = Mvx.Resolve<IVersion>().Version;
         // Sent as "EvrinorMvx/<version>". The version must be a valid header token, or
         // ProductInfoHeaderValue throws.
         client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("EvrinorMvx", version));

         // NullValueHandling.Ignore leaves null properties out of request JSON and skips null
         // values when reading responses.
         return RestService.For<IRestService>(client, new RefitSettings
         {
            // A transport failure (no connection, TimeoutHandler's TimeoutException) is thrown as it
            // is, not wrapped by Refit, so the retry policy and the catches below can classify it.
            TransportExceptionFactory = (request, exception, cancellationToken) => exception,
            ContentSerializer = new NewtonsoftJsonContentSerializer(new JsonSerializerSettings
            {
               NullValueHandling = NullValueHandling.Ignore,
               Error = (sender, e) =>
               {
                  // The handler only logs and does not mark the error as handled, so Json.NET
                  // still throws after this message.
                  Mvx.Resolve<ILogService>()
                     .Error("Error during serialization");
               }
            }),
         });
      }

      /// <summary>
      /// Executes a async rest call
      /// </summary>
      protected async Task ExecuteRestCall(Func<Task> asyncTaskToExecute, Action<ApiException> customApiHandeling,
            [CallerMemberName] string memberName = "")
      {
         try
         {
            // Retries at most three times, so up to four attempts, and only for WebException,
            // HttpRequestException and TimeoutException. Any other exception, such as
            // ApiException, ends the run after its first attempt as a failed outcome instead of
            // being thrown. The empty onRetry callback means retries are not logged.
            var policyResult = await Policy.Handle<WebException>()
                                           .Or<HttpRequestException>()
                                           .Or<TimeoutException>()
                                           .WaitAndRetryAsync(
                                              3,
                                              SleepDurationProvider,
                                              (exception, timespan) => { })
                                           .ExecuteAndCaptureAsync(asyncTaskToExecute);

            if (policyResult.Outcome == OutcomeType.Failure)
            {
               // Rethrowing hands the captured exception to the catch blocks below, where its type
               // decides the wrapper.
               throw policyResult.FinalException;
            }
         }
         catch (ApiException e)
         {
            // Runs before logging and wrapping. An exception it throws replaces the
            // EvrinorException.
            customApiHandeling?.Invoke(e);

            string msg = string.Format("An ApiException has occured while performing the {0} command", memberName);
            LogService.Error(msg, e);
            throw new EvrinorException(msg, e);
         }
         catch (Exception e) when (e is HttpRequestException || e is WebException || e is TimeoutException)
         {
            // Reached only after the retries are used up. Logged as Info and wrapped as
            // ConnectionException rather than EvrinorException.
            string msg = string.Format("An WebException has occured while performing the {0} command", memberName);
            LogService.Info(msg);
            throw new ConnectionException(msg, e);
         }
         catch (TaskCanceledException e)
         {
            // Cancellation is not in the retry list, so it fails on the first attempt and is
            // wrapped without being logged.
            string msg = string.Format("Task cancelled for: {0}", memberName);
            throw new EvrinorException(msg, e);
         }
         catch (Exception e)
         {
            // Catches whatever is left, such as exceptions the policy does not handle apart from
            // ApiException and cancellation.
            string msg = string.Format("An Exception has occured while performing the {0} command", memberName);
            LogService.Error(msg, e);
            throw new EvrinorException(msg, e);
         }
      }

      /// <summary>
      /// Executes a async rest call
      /// </summary>
      protected async Task<T> ExecuteRestCall<T>(Func<Task<T>> asyncTaskToExecute, Action<ApiException> customApiHandeling,
            [CallerMemberName] string memberName = "")
      {
         try
         {
            // Same policy and exception classification as the non-generic overload; only the
            // returned value differs.
            var policyResult = await Policy.Handle<WebException>()
                                           .Or<HttpRequestException>()
                                           .Or<TimeoutException>()
                                           .WaitAndRetryAsync(
                                              3,
                                              SleepDurationProvider,
                                              (exception, timespan) => { })
                                           .ExecuteAndCaptureAsync(asyncTaskToExecute);

            if (policyResult.Outcome == OutcomeType.Failure)
            {
               throw policyResult.FinalException;
            }

            // Result is read only after a successful outcome; a failed outcome never reaches this
            // return.
            return policyResult.Result;
         }
         catch (ApiException e)
         {
            customApiHandeling?.Invoke(e);

            string msg = string.Format("An ApiException has occured while performing the {0} command", memberName);
            LogService.Error(msg, e);
            throw new EvrinorException(msg, e);
         }
         catch (Exception e) when (e is HttpRequestException || e is WebException || e is TimeoutException)
         {
            string msg = string.Format("An WebException has occured while performing the {0} command", memberName);
            LogService.Info(msg);
            throw new ConnectionException(msg, e);
         }
         catch (TaskCanceledException e)
         {
            string msg = string.Format("Task cancelled for: {0}", memberName);
            throw new EvrinorException(msg, e);
         }
         catch (Exception e)
         {
            string msg = string.Format("An Exception has occured while performing the {0} command", memberName);
            LogService.Error(msg, e);
            throw new EvrinorException(msg, e);
         }
      }
   }
}
