/*
 * MvvmCross plugin whose Load registers AppCenterLogService as the ILogService implementation.
 */
using MvvmCross;
using MvvmCross.Plugin;
using QualaDor.Plugins.Logger;

namespace qualador.plugins.logger
{
    [MvxPlugin]
    public class Plugin
        : IMvxPlugin
    {
        public void Load()
        {
            Mvx.RegisterType<ILogService, AppCenterLogService>();
        }
    }
}
