/*
 * Starts the back end once for all tests in the "server" collection and stops it when they are
 * done, with test parallelization switched off for the whole assembly.
 */
using System;
using System.Linq;
using Backend;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    /// <summary>
    /// Starts the back-end stand-in on a free port of 127.0.0.1 and points both apps' settings at it.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly WebApplication _server;

        public ServerFixture()
        {
            // Port 0 lets the server pick a free port. The one URL it binds is then read back and
            // exported, with /api for the courier settings and without it for the Evrinor one.
            _server = BackendServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            _server.StartAsync().GetAwaiter().GetResult();
            var url = _server.Urls.Single();

            Environment.SetEnvironmentVariable("COURIER_API_URL", url + "/api");
            Environment.SetEnvironmentVariable("COURIER_UPDATES_URL", url + "/api");
            Environment.SetEnvironmentVariable("EVRINOR_API_URL", url);
        }

        public void Dispose()
        {
            _server.StopAsync().GetAwaiter().GetResult();
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
