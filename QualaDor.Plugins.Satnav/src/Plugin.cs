/*
 * Marks the satnav plugin for MvvmCross discovery through the MvxPlugin attribute.
 */
using MvvmCross.Plugin;

namespace qualador.plugins.satnav
{
    [MvxPlugin]
    public class Plugin : IMvxPlugin
    {
        public void Load()
        {
        }
    }
}
