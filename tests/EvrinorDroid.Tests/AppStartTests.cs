using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Threading;
using Akavache;
using Backend;
using Evrinor.Core.Models;
using Evrinor.Core.Models.Navigation;
using Xunit;

namespace EvrinorDroid.Tests
{
    /// <summary>
    /// Evrinor Cloud started through the host runner as the README starts it, against the back-end
    /// stand-in, with its data in a folder of its own.
    /// </summary>
    public class AppStartTests
    {
        private static readonly string Root = FindRoot();

        [Fact]
        public void AStartWithAClaimedRouteContinuesOnTheRouteScreen()
        {
            var folder = Path.Combine(Path.GetTempPath(), "EvrinorDroid.Tests." + Guid.NewGuid().ToString("N"));
            var dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            var server = BackendServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().GetAwaiter().GetResult();
            try
            {
                // The route the driver had claimed, in the app's local cache, as the app keeps it.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
                BlobCache.ApplicationName = "EvrinorCloud";
                BlobCache.LocalMachine = null;
                BlobCache.LocalMachine.InsertObject("CachedSelectedSimpleRoute",
                    new SimpleRoute("UTR-Noord", "R01", 1736121600000, RecalculationState.Completed, DateTimeOffset.UtcNow)).Wait();

                var output = RunAppUntil(folder, server.Urls.Single(), "[Evrinor.Ui.Droid.Cloud.Views.RouteView]");

                Assert.Contains("[Evrinor.Ui.Droid.Cloud.Views.RouteView]", output);
                Assert.Contains("toolbar Toolbar", output);
                Assert.Contains("tvTopBar TextView", output);
                // The screen's title is bound to the view model, whose text comes from the app's files.
                Assert.Contains("route_title TextView \"Route\"", output);
                // The route update runs in the location foreground service, with its notification.
                Assert.Contains("[notification] EvriNor: ", output);
            }
            finally
            {
                BlobCache.LocalMachine = null;
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
                server.StopAsync().GetAwaiter().GetResult();
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Runs the app in the host runner and dumps its screen until the given screen is shown (or
        /// half a minute has passed), then quits; the answer is all the app wrote.
        /// </summary>
        private static string RunAppUntil(string folder, string apiUrl, string screen)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Root
            };
            start.ArgumentList.Add(Path.Combine(Root, "stubs", "Android", "Host", "bin", Configuration, "net10.0", "AndroidHost.dll"));
            start.ArgumentList.Add(Path.Combine(Root, "009_EvrinorUiDroidCloud", "bin", Configuration, "net10.0", "Evrinor.Ui.Droid.Cloud.dll"));
            start.Environment["EVRINOR_API_URL"] = apiUrl;
            start.Environment["EVRINOR_GEOCODING_URL"] = apiUrl + "/maps/api/geocode/json";
            start.Environment["XDG_DATA_HOME"] = Path.Combine(folder, "data");
            start.Environment["ANDROID_DATA"] = Path.Combine(folder, "android");

            var output = new StringBuilder();
            using var process = new Process { StartInfo = start };
            process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            string Text()
            {
                lock (output)
                    return output.ToString();
            }

            for (var waited = 0; waited < 30000 && !Text().Contains(screen) && !process.HasExited; waited += 500)
            {
                process.StandardInput.WriteLine("dump");
                Thread.Sleep(500);
            }

            if (!process.HasExited)
                process.StandardInput.WriteLine("quit");
            Assert.True(process.WaitForExit(60000), "The app did not end");
            process.WaitForExit();
            return Text();
        }

        private static string Configuration => new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/', '\\')).Parent!.Name;

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Apps.slnx")))
                dir = dir.Parent;
            return dir?.FullName ?? throw new InvalidOperationException("The repository root is not above the tests");
        }
    }
}
