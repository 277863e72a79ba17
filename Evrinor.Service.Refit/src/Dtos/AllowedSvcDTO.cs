/*
 * Extension methods that turn a REST list of permitted service centres into core ServiceCentre
 * objects sorted by name. Each centre gets the list's country code, or its own code when the
 * list's code is null or empty.
 */
using System.Collections.Generic;
using System.Linq;
using Evrinor.Core.Models;

namespace Evrinor.Service.Refit.Dtos
{
    public static class AllowedSvcDTO
    {
        public static IList<ServiceCentre> ToServiceCentreList(this RestObjects.AllowedServiceCenters allowedSvcsToConvert)
        {
            var country = allowedSvcsToConvert.CountryCode;

            // Sorting by Name drops the order the server sent.
            return allowedSvcsToConvert.PermittedServiceCentres.Select(permittedSvc =>
                ConvertAllowedSvcToServiceCentre(country, permittedSvc))
                .OrderBy(x => x.Name)
                .ToList();
        }

        public static ServiceCentre ConvertAllowedSvcToServiceCentre(string countryCode, RestObjects.PermittedServiceCentre permittedServiceCentre)
        {
            var country = string.IsNullOrEmpty(countryCode) ? permittedServiceCentre.CountryCode : countryCode;

            return new ServiceCentre(permittedServiceCentre.ServiceCentreCode, permittedServiceCentre.ServiceCentreName,
                country);
        }
    }
}
