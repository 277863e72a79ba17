/*
 * Builds an embedded-resource path for an image, using the first part of the current culture name
 * that matches a supported culture, and the default culture when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using Courier.Services.Localization.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using Splat;

namespace Courier.Services.Localization
{
    public class LocalizedImageService : ILocalizedImageService
    {
        private const string LocalizedImagePathFormat = "Courier.Resources.Images.{0}.{1}";
        private const string DefaultCulture = "en";

        /// <summary>
        /// Matching is done on lowercased culture name parts against these entries.
        /// </summary>
        private static readonly HashSet<string> SupportedCultures = new HashSet<string> { "nl", "de", "uk" };

        private readonly ILocalizeService _localizeService;

        public LocalizedImageService(ILocalizeService localizeService = null)
        {
            _localizeService = localizeService ?? Locator.Current.GetService<ILocalizeService>();
        }

        #region ILocalizedImageService

        public string GetLocalizedImagePath(string imageName)
        {
            // The name is split on hyphens and every part is tested, so a region part can match
            // too. Example: "de-DE" gives "Courier.Resources.Images.de.name"; "fr-FR", or an empty
            // name, falls back to "en".
            string[] cultureParts = _localizeService.GetCurrentCultureInfo().Name.Split('-');
            return string.Format(LocalizedImagePathFormat,
                cultureParts.FirstOrDefault(culturePart =>
                    SupportedCultures.Contains(culturePart.ToLowerInvariant())) ?? DefaultCulture,
                imageName
            );
        }
        #endregion
    }
}
