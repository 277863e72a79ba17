using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Backend;
using Xunit;

namespace EvrinorDroid.Tests
{
    public partial class AppStartTests
    {
        /// <summary>
        /// The app is closed on a claimed route and started again: it continues on the route screen,
        /// and its current stop opens with the stop's details.
        /// </summary>
        [Fact]
        public async Task AStartWithAClaimedRouteContinuesOnTheRouteScreen()
        {
            var folder = Path.Combine(Path.GetTempPath(), "EvrinorDroid.Tests." + Guid.NewGuid().ToString("N"));
            // Port 0 lets the system choose a free port, and server.Urls then gives the real
            // address to both runs.
            var server = BackendServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            await server.StartAsync();
            try
            {
                // This run ends once the route screen lists its stops, leaving the claim stored
                // under the folder.
                RunApp(folder, server.Urls.Single(), "route_item", ToAClaimedRoute);

                // The commands start with "until", so RunApp skips waiting for a login view that
                // should not appear.
                var output = RunApp(folder, server.Urls.Single(), "stop_receiver TextView \"Bakkerij de Gracht\"",
                    new[] { "until route_item", "tap route_item" });

                Assert.Contains("[Evrinor.Ui.Droid.Cloud.Views.RouteView]", output);
                Assert.Contains("route_title TextView \"UTR-Noord-R01\"", output);
                Assert.DoesNotContain("[Evrinor.Ui.Droid.Cloud.Views.LoginView]", output);
                Assert.Contains("stop_receiver TextView \"Bakkerij de Gracht\"", output);
            }
            finally
            {
                // The server is stopped first, and the folder is deleted whether or not the
                // asserts passed.
                await server.StopAsync();
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
