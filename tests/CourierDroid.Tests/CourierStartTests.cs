/*
 * Runs the courier app as a separate process under the host runner, pointed at a back-end server
 * started in-process for each test. The constructor starts the server on a free local port; Launch
 * starts the app with environment variables that send its API calls to that server and its data
 * into this test's temporary folder. The app's standard output and error are gathered in one
 * buffer under a lock, and Send writes commands to its input. WaitForScreen pairs a dump command
 * with the output that follows it. Dispose quits or kills the app, stops the server and deletes
 * the folder, so each test begins with no kept state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Backend;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace CourierDroid.Tests
{
    /// <summary>
    /// Courier as a person starts it: the Android stand-in's host runner launches the app against the
    /// back-end stand-in, the courier signs in and sees the routes of the day.
    /// </summary>
    public sealed partial class CourierStartTests : IDisposable
    {
        /// <summary>
        /// Shared by WaitForScreen, WaitForOutput and Posted as their limit.
        /// </summary>
        private static readonly TimeSpan ScreenTimeout = TimeSpan.FromSeconds(60);

        /// <summary>
        /// xUnit builds one instance per test, so the GUID gives each test its own folder for app
        /// data and server state.
        /// </summary>
        private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "CourierDroid.Tests." + Guid.NewGuid().ToString("N"));
        private readonly WebApplication _server;
        /// <summary>
        /// Filled from the output and error events, which run on other threads, so every access
        /// locks it.
        /// </summary>
        private readonly StringBuilder _output = new StringBuilder();
        /// <summary>
        /// Set by Launch and replaced on Restart; Dispose handles the last one.
        /// </summary>
        private Process _app;

        public CourierStartTests()
        {
            // Port 0 lets the system pick a free port; the bound address is read later from the
            // server's Urls, which must hold exactly one entry.
            _server = BackendServer.Create(new[] { "--urls", "http://127.0.0.1:0", $"--{BackendServer.StateSetting}={Path.Combine(_dataFolder, "server")}" });
            _server.StartAsync().GetAwaiter().GetResult();
        }

        [Fact]
        public void SignInListsTheAvailableRoutes()
        {
            // Launch does not wait for the app, so the login screen is awaited before typing.
            Launch();
            WaitForScreen("Courier.Droid.Views.LoginActivity", "Username EditText");

            Send("type Username courier@example.com");
            Send("type Password courier123");
            Send("tap LoginButton");

            var screen = WaitForScreen("Courier.Droid.Views.MainActivity", "RouteName TextView");
            Assert.Contains("RouteName TextView \"Utrecht Centrum\"", screen);
            // The second route in the list carries the #2 suffix in the dump.
            Assert.Contains("RouteName#2 TextView \"Utrecht Oost\"", screen);
        }

        [Fact]
        public void EachPullOnTheRouteListFetchesTheRoutesAgain()
        {
            SignIn();

            ChangeTheSecondRoute("start");
            // Each pull must show the status that the back-end change just made, which only a new
            // fetch can bring.
            Step("swipe SwipeRefreshLayout", "StatusText TextView \"Assigned\"");
            ChangeTheSecondRoute("stop");
            Step("swipe SwipeRefreshLayout", "StatusText#2 TextView \"Completed\"");
        }

        /// <summary>
        /// Starts or stops the route Utrecht Oost on the back-end; the route list shows it once it fetches again.
        /// </summary>
        private void ChangeTheSecondRoute(string action)
        {
            // Calls the server directly, as another client would, so the app only learns of the
            // change by fetching again.
            using var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Authorization", "Bearer courier-1");
            client.DefaultRequestHeaders.Add("X-COMPANY-CODE", "ACME");
            // EnsureSuccessStatusCode throws on a non-success status, so a refused change fails
            // the test here.
            client.PostAsync($"{_server.Urls.Single()}/api/v1/tour/T-101/{action}", new StringContent("{}", Encoding.UTF8, "application/json"))
                .GetAwaiter().GetResult().EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Starts the app built beside its project in the host runner, with the app's data, settings
        /// and caches in a folder of this test.
        /// </summary>
        private void Launch()
        {
            var root = RepositoryRoot();
            // The test's output folder sits inside a folder named after the build configuration;
            // that name picks the matching builds of the host runner and the app.
            var build = Path.Combine("bin", new DirectoryInfo(AppContext.BaseDirectory).Parent!.Name, "net10.0");
            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            // The runner is the program that dotnet starts, and the app's assembly is its
            // argument.
            info.ArgumentList.Add(Path.Combine(root, "stubs", "Android", "Host", build, "AndroidHost.dll"));
            info.ArgumentList.Add(Path.Combine(root, "Courier.Droid", build, "Courier.Droid.dll"));
            var url = _server.Urls.Single();
            // Both the API and the update URL point at this test's server.
            info.Environment["COURIER_API_URL"] = url + "/api";
            info.Environment["COURIER_UPDATES_URL"] = url + "/api";
            info.Environment["COURIER_USERS_FILE"] = Path.Combine(AppContext.BaseDirectory, "Data", "users.json");
            // App data and user data go under the test's folder, so nothing is left behind after
            // Dispose and tests do not share state.
            info.Environment["ANDROID_DATA"] = Path.Combine(_dataFolder, "android");
            info.Environment["XDG_DATA_HOME"] = _dataFolder;

            _app = Process.Start(info)!;
            // Handlers are attached before reading begins, so no line is missed.
            _app.OutputDataReceived += (sender, args) => Append(args.Data);
            _app.ErrorDataReceived += (sender, args) => Append(args.Data);
            _app.BeginOutputReadLine();
            _app.BeginErrorReadLine();
        }

        private void Append(string line)
        {
            // A null line is what the process events pass when a stream ends; it is not added.
            if (line == null)
            {
                return;
            }

            lock (_output)
            {
                _output.AppendLine(line);
            }
        }

        private string Output()
        {
            lock (_output)
            {
                return _output.ToString();
            }
        }

        private void Send(string command)
        {
            _app.StandardInput.WriteLine(command);
            // Flushing sends the command at once rather than leaving it in the writer's buffer.
            _app.StandardInput.Flush();
        }

        /// <summary>
        /// Dumps the screen until the activity shows one of the texts; the last dump is returned.
        /// </summary>
        private string WaitForScreen(string activity, params string[] texts)
        {
            var deadline = DateTime.UtcNow + ScreenTimeout;
            while (DateTime.UtcNow < deadline && !_app.HasExited)
            {
                // Only output after this point belongs to the dump requested next.
                var start = Output().Length;
                Send("dump");
                // One second for the dump to be written; each pass of the loop takes about that
                // long, so 60 seconds allow about 60 dumps.
                Thread.Sleep(1000);
                var dump = Output().Substring(start);
                // Both the activity's bracketed name and at least one of the texts must be in the
                // same dump.
                if (dump.Contains("[" + activity + "]") && texts.Any(dump.Contains))
                {
                    return dump;
                }
            }

            // The loop also ends if the app has exited; the exception then carries all the output
            // for diagnosis.
            throw new TimeoutException($"{activity} did not show {string.Join(" or ", texts)}:{Environment.NewLine}{Output()}");
        }

        private static string RepositoryRoot()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test's output folder until a folder holds the solution file.
            while (folder != null && !File.Exists(Path.Combine(folder.FullName, "Apps.slnx")))
            {
                folder = folder.Parent;
            }

            return folder?.FullName ?? throw new DirectoryNotFoundException("Apps.slnx not found above " + AppContext.BaseDirectory);
        }

        public void Dispose()
        {
            if (_app != null)
            {
                // A running app is first asked to quit; after 10 seconds it is killed together
                // with any child processes.
                if (!_app.HasExited)
                {
                    Send("quit");
                    if (!_app.WaitForExit(10000))
                    {
                        _app.Kill(true);
                    }
                }

                _app.Dispose();
            }

            // The server stops only after the app is gone, so the app makes no further calls to
            // it.
            _server.StopAsync().GetAwaiter().GetResult();
            // Deleting the folder removes the app's data and the server's state together.
            if (Directory.Exists(_dataFolder))
            {
                Directory.Delete(_dataFolder, true);
            }
        }
    }
}
