using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using Courier.Factory.Interfaces;
using Courier.Services.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;

namespace Courier.Factory
{
    /// <summary>
    /// Makes the clients for the back-end. The COURIER_API_URL environment variable, when set,
    /// replaces the back-end's address (e.g. to use a test server). Every request carries the
    /// signed-in user's token as a bearer token, and the app's user agent where the platform
    /// gives one.
    /// </summary>
    public class HttpClientFactory : IHttpClientFactory
    {
        public const string ApiUrlVariable = "COURIER_API_URL";
        public const string DefaultApiUrl = "https://api.routes.example/api";

        private readonly IAuthTokenService _authTokenService;
        private readonly IUserAgentService _userAgentService;

        public HttpClientFactory(IAuthTokenService authTokenService = null, IUserAgentService userAgentService = null)
        {
            _authTokenService = authTokenService ?? Locator.Current.GetService<IAuthTokenService>();
            _userAgentService = userAgentService ?? Locator.Current.GetService<IUserAgentService>();
        }

        public HttpClient Create(string baseAddress = null)
        {
            var configured = Environment.GetEnvironmentVariable(ApiUrlVariable);
            var address = !string.IsNullOrWhiteSpace(configured) ? configured : baseAddress ?? DefaultApiUrl;
            var client = new HttpClient(new AuthenticatingHandler(_authTokenService) { InnerHandler = new HttpClientHandler() })
            {
                BaseAddress = new Uri(address)
            };
            if (_userAgentService != null)
            {
                client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue("Courier", _userAgentService.ProductVersion));
                if (!string.IsNullOrWhiteSpace(_userAgentService.Comment))
                {
                    client.DefaultRequestHeaders.UserAgent.Add(new ProductInfoHeaderValue($"({_userAgentService.Comment})"));
                }
            }

            return client;
        }

        /// <summary>
        /// Asks for the token on every request, so a renewed token is always the one sent.
        /// </summary>
        private class AuthenticatingHandler : DelegatingHandler
        {
            private readonly IAuthTokenService _authTokenService;

            public AuthenticatingHandler(IAuthTokenService authTokenService)
            {
                _authTokenService = authTokenService;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var token = _authTokenService == null
                    ? null
                    : await _authTokenService.GetToken().Take(1).DefaultIfEmpty().ToTask(cancellationToken).ConfigureAwait(false);
                if (!string.IsNullOrEmpty(token))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }

                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
        }
    }
}
