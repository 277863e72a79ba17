using QualaDor.Plugins.Queue;
using MvvmCross;
using MvvmCross.Plugin;

namespace QualaDor.Plugins.Queue
{
    [MvxPlugin]
    public class Plugin : IMvxPlugin
    {
        /// <summary>
        /// Registers one shared QueueService against IQueueService when the plugin loads, so every
        /// caller that resolves the queue through Mvx starts and feeds the same worker.
        /// </summary>
        public void Load() => Mvx.LazyConstructAndRegisterSingleton<IQueueService, QueueService>();
    }
}
