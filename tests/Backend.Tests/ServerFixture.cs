using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Backend;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    /// <summary>
    /// Starts the back-end stand-in on a free port of 127.0.0.1, keeping what is posted in a folder of
    /// its own, and points both apps' settings at it.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly string _stateFolder = Path.Combine(Path.GetTempPath(), "Backend.Tests." + Guid.NewGuid().ToString("N"));
        private readonly WebApplication _server;

        public ServerFixture()
        {
            _server = BackendServer.Create(new[] { "--urls", "http://127.0.0.1:0", $"--{BackendServer.StateSetting}={_stateFolder}" });
            _server.StartAsync().GetAwaiter().GetResult();
            var url = _server.Urls.Single();

            Environment.SetEnvironmentVariable("COURIER_API_URL", url + "/api");
            Environment.SetEnvironmentVariable("COURIER_UPDATES_URL", url + "/api");
            Environment.SetEnvironmentVariable("EVRINOR_API_URL", url);
            Environment.SetEnvironmentVariable("EVRINOR_GEOCODING_URL", url + "/maps/api/geocode/json");
        }

        /// <summary>
        /// What the server has written to its state folder under the given file name.
        /// </summary>
        public JsonNode Kept(string fileName) => JsonNode.Parse(File.ReadAllText(Path.Combine(_stateFolder, fileName)));

        public void Dispose()
        {
            _server.StopAsync().GetAwaiter().GetResult();
            if (Directory.Exists(_stateFolder))
            {
                Directory.Delete(_stateFolder, true);
            }
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
