/*
 * Carries cache validity over the MvvmCross messenger, and works out whether a cache is present
 * from its last-update time.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace Evrinor.Core.Models.Mvx.Messages
{
    public partial class CacheValidationMessage : MvxMessage
    {
        public bool CachePresent => LastUpdated.HasValue;
        /// <summary>
        /// For example, a null lastUpdated makes CachePresent false, so no not-valid notice is
        /// shown even when cacheValid is false.
        /// </summary>
        public bool ShowCacheNotValidMessage => CachePresent && !CacheValid;
        public CacheValidationMessage(object sender, bool cacheValid, TimeSpan cacheValidationThreshold, DateTimeOffset? lastUpdated = null) : base(sender)
        {
            CacheValid = cacheValid;
            CacheValidationThreshold = cacheValidationThreshold;
            LastUpdated = lastUpdated;
        }
    }
}
