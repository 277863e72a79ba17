using System;
using System.Globalization;

namespace EvriNor.Mobile.Core
{
    /// <summary>
    /// Hooks an app sets on the shared core before it starts.
    /// </summary>
    public static class CoreLib
    {
        /// <summary>
        /// Called with the new culture each time the core switches the app's language, so the
        /// app can point its own resources at it.
        /// </summary>
        public static Action<CultureInfo> CultureSetupHandler { get; set; }
    }
}
