using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akavache;
using Evrinor.Core.Interfaces;
using Evrinor.Service.Cache.Services;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Plugin;
using QualaDor.Plugins.Logger;
using QualaDor.Plugins.Queue;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evrinor.Tests
{
    /// <summary>
    /// The app's local cache and offline queue, registered as App and Setup register them, on a
    /// cache folder of its own that is removed afterwards.
    /// </summary>
    public class OfflineStorageTests : IDisposable
    {
        private readonly string _applicationName = "Evrinor.Tests." + Guid.NewGuid().ToString("N");

        public OfflineStorageTests()
        {
            MvxIoCProvider.Initialize();
            BlobCache.ApplicationName = _applicationName;
            BlobCache.LocalMachine = null;
            Mvx.RegisterSingleton<IEvrinorSettingsService>(new Settings { Domain = "testdomain", Username = "driver" });
            Mvx.RegisterSingleton<ILocalLiveCacheService>(() => new LocalLiveCacheService());
        }

        public void Dispose()
        {
            BlobCache.LocalMachine = null;
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                Environment.SpecialFolderOption.DoNotVerify), _applicationName);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public async Task CachedObjectSurvivesRestart()
        {
            await new LocalLiveCacheService().InsertObject("routes", new List<string> { "Route2", "Route3" });

            BlobCache.LocalMachine = null;

            Assert.Equal(new[] { "Route2", "Route3" }, await new LocalLiveCacheService().GetObject<List<string>>("routes"));
        }

        [Fact]
        public async Task QueueKeepsFailedTaskUntilItSucceeds()
        {
            new MvxPluginManager().LoadPlugins(new[] { typeof(ILogService).Assembly, typeof(QueueService).Assembly });
            Mvx.LazyConstructAndRegisterSingleton<IQueueStorage, QueueAkavacheStorage<FailsOnceTask, DummyTask>>();
            var storage = Mvx.Resolve<IQueueStorage>();

            await Mvx.Resolve<IQueueService>().Enqueue(new FailsOnceTask());
            Mvx.Resolve<IQueueService>().Start(true, 0, 0);

            for (var i = 0; i < 100 && (FailsOnceTask.Runs < 2 || await storage.AmountOfTasks() > 0); i++)
                await Task.Delay(100);
            Assert.Equal(2, FailsOnceTask.Runs);
            Assert.Equal(0, await storage.AmountOfTasks());
        }

        public class FailsOnceTask : QueuedTask
        {
            public static int Runs;

            public FailsOnceTask()
            {
                Behavior = TaskBehavior.RetryIfFailed;
            }

            public override Task<TaskResult> Start()
            {
                return Task.FromResult(Interlocked.Increment(ref Runs) == 1 ? TaskResult.Failed : TaskResult.Successful);
            }
        }

        private class Settings : IEvrinorSettingsService
        {
            public string Username { get; set; }
            public string Password { get; set; }
            public bool SavePassword { get; set; }
            public string Domain { get; set; }
            public bool AskShowMap { get; set; }
            public bool ShowMap { get; set; }
            public bool GoogleNavigationByDefault { get; set; }
            public string Language { get; set; }
            public bool SendLocationUpdates { get; set; }
            public bool ShowUnformattedAddress { get; set; }
            public void ResetSendLocationUpdates() { }
        }
    }
}
