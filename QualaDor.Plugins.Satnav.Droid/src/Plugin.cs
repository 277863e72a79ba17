/*
 * MvvmCross plugin entry point that registers one shared Android sat-nav service instance.
 */
using MvvmCross;
using MvvmCross.Plugin;

namespace QualaDor.Plugins.Satnav.Droid
{
	[MvxPlugin]
	public class Plugin : IMvxPlugin
	{
		public void Load()
		{
			Mvx.RegisterSingleton<ISatNavService>(new DroidSatNavService());
		}
	}
}
