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
        /// Points the app's own resources at a culture.
        /// </summary>
        public static Action<CultureInfo> CultureSetupHandler { get; set; }
    }
}
