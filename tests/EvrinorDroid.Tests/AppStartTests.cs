using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Backend;
using Xunit;

namespace EvrinorDroid.Tests
{
    /// <summary>
    /// Evrinor Cloud started through the host runner as the README starts it, against the back-end
    /// stand-in, with its data in a folder of its own.
    /// </summary>
    public partial class AppStartTests
    {
        private static readonly string Root = FindRoot();

        [Fact]
        public void AFreshStartLogsInThroughTheLoginView()
        {
            var output = RunAppUntil("[Evrinor.Ui.Droid.Cloud.Views.ServiceCentresView]",
                "tap login_button",
                "type login_username driver@example.com",
                "type login_password driver123",
                "type login_domain acme",
                "tap login_button");

            // The first attempt, with nothing filled in, shows each field's error.
            Assert.Contains("login_username_error TextView \"Vul een gebruikersnaam in.\"", output);
            Assert.Contains("[Evrinor.Ui.Droid.Cloud.Views.ServiceCentresView]", output);
            Assert.Contains("service_centre_item TextView \"Amsterdam\"", output);
            Assert.Contains("service_centre_item#2 TextView \"Utrecht\"", output);
        }

        /// <summary>
        /// The sat-nav plug-in that nothing in the app references is loaded from the app's package,
        /// so Navigate on a claimed route opens the navigation app at the current stop.
        /// </summary>
        [Fact]
        public void NavigatingFromAClaimedRouteOpensTheNavigationAppAtTheCurrentStop()
        {
            var output = RunAppUntil("another app opens Intent",
                ToAClaimedRoute.Concat(new[] { "until route_navigate", "tap route_navigate" }).ToArray());

            Assert.Contains("dat=google.navigation:q=52.0894,5.1202", output);
        }

        /// <summary>
        /// Runs the app in the host runner, against a back-end stand-in of its own, until its login
        /// view shows (unless the first command waits itself), gives it the commands (each followed by a dump; "until TEXT" dumps until the
        /// text is shown), then dumps its screen until the given text is shown (each wait at most
        /// half a minute) and quits; the answer is all the app wrote.
        /// </summary>
        private static string RunAppUntil(string shows, params string[] commands)
        {
            var folder = Path.Combine(Path.GetTempPath(), "EvrinorDroid.Tests." + Guid.NewGuid().ToString("N"));
            var server = BackendServer.Create(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().GetAwaiter().GetResult();
            try
            {
                return RunApp(folder, server.Urls.Single(), shows, commands);
            }
            finally
            {
                server.StopAsync().GetAwaiter().GetResult();
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        private static string RunApp(string folder, string apiUrl, string shows, string[] commands)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Root
            };
            start.ArgumentList.Add(Path.Combine(Root, "stubs", "Android", "Host", "bin", Configuration, "net10.0", "AndroidHost.dll"));
            start.ArgumentList.Add(Path.Combine(Root, "Evrinor.Ui.Droid.Cloud", "bin", Configuration, "net10.0", "Evrinor.Ui.Droid.Cloud.dll"));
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

            void DumpUntil(string shown)
            {
                for (var waited = 0; waited < 30000 && !Text().Contains(shown) && !process.HasExited; waited += 500)
                {
                    process.StandardInput.WriteLine("dump");
                    Thread.Sleep(500);
                }
            }

            if (commands.Length > 0 && !commands[0].StartsWith("until ", StringComparison.Ordinal))
                DumpUntil("[Evrinor.Ui.Droid.Cloud.Views.LoginView]");
            foreach (var command in commands)
            {
                if (command.StartsWith("until ", StringComparison.Ordinal))
                {
                    DumpUntil(command.Substring("until ".Length));
                    continue;
                }

                process.StandardInput.WriteLine(command);
                process.StandardInput.WriteLine("dump");
            }

            DumpUntil(shows);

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
