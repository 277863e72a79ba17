using QualaDor.Plugins.Queue;
using MvvmCross;
using MvvmCross.Plugin;

namespace QualaDor.Plugins.Queue
{
    [MvxPlugin]
    public class Plugin : IMvxPlugin
    {
        /// <summary>
        /// Registers QueueService against IQueueService when the plugin loads, so callers resolve
        /// the queue through Mvx.
        /// </summary>
        public void Load() => Mvx.RegisterType<IQueueService, QueueService>();
    }
}
