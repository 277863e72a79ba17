/*
 * Converts a core GeocodingResult into a Google-style geocode response through static AutoMapper
 * maps, or into a one-line address string. Both public methods call RegisterMapping first, so the
 * maps exist before any Mapper.Map call. A static flag makes later RegisterMapping calls return
 * early. A non-null result becomes the only entry in Results, with the given status. The string
 * form picks street, number, postal code and locality out of the address components.
 */
using AutoMapper;
using Evrinor.Core.Models;

namespace Evrinor.Service.Refit.Dtos
{
    using System.Collections.Generic;
    using System.Linq;
    using RestObjects;

    public static class GeocodingResponseDTO
    {
        private static bool _mappingHasBeenCreated;

        public static void RegisterMapping()
        {
            if (_mappingHasBeenCreated)
            {
                return;
            }
            Mapper.CreateMap<GeocodingResult, Result>();
            Mapper.CreateMap<Core.Models.AddressComponent, RestObjects.AddressComponent>()
                .ForMember(dest => dest.Types, opt =>
                    {
                        // Every type name of an address component is lower-cased by
                        // LowerCaseConvert while mapping.
                        opt.ResolveUsing<LowerCaseConvert>().FromMember(x => x.Types);
                    });
            Mapper.CreateMap<Core.Models.Geometry, RestObjects.Geometry>();
            Mapper.CreateMap<Core.Models.Bounds, RestObjects.Bounds>();
            Mapper.CreateMap<Core.Models.Location, LatLongLocation>();
            _mappingHasBeenCreated = true;
        }

        /// <summary>
        /// Converts the <see cref="GeocodingResult"/> to the RestObjects.GoogleGeocodeResponse
        /// </summary>
        /// <param name="geocodingResult">The geocodingResult.</param>
        /// <param name="status">The status.</param>
        /// <param name="onlyConvertFirstResult">if set to <c>true</c> [only convert first result].</param>
        public static GoogleGeocodeResponse ToGoogleResponse(GeocodingResult geocodingResult,
            string status = "OK", bool onlyConvertFirstResult = true)
        {
            RegisterMapping();

            if (geocodingResult == null)
            {
                return null;
            }

            // The single result is wrapped in a list so Results can be built with the same
            // Select-and-map step.
            var list = new List<GeocodingResult>();
            list.Add(geocodingResult);

            var r = new GoogleGeocodeResponse
            {
                Status = status,
                Results = list.Select(item => Mapper.Map<GeocodingResult, Result>(item)).ToList()
            };

            return r;
        }

        /// <summary>
        /// Converts the <see cref="GeocodingResult"/> to a string
        /// </summary>
        public static string ToString(GeocodingResult geocodingResult)
        {
            RegisterMapping();

            if (geocodingResult == null)
            {
                return "";
            }

            var houseNumber = "";
            var city = "";
            var streetName = "";
            var zipcode = "";

            // If several components match the same part, the one seen last wins.
            geocodingResult.AddressComponents.Each(
                obj =>
                {
                    // The literal's Contains is used as the predicate, so a type matches when it
                    // is a case-sensitive substring of "STREET_NUMBER". For example,
                    // "STREET_NUMBER" and "NUMBER" match, but "street_number" does not.
                    if (obj.Types.Any("STREET_NUMBER".Contains))
                    {
                        houseNumber = obj.LongName;
                    }

                    if (obj.Types.Any("ROUTE".Contains))
                    {
                        streetName = obj.LongName;
                    }

                    if (obj.Types.Any("POSTAL_CODE".Contains))
                    {
                        zipcode = obj.LongName;
                    }

                    if (obj.Types.Any("LOCALITY".Contains))
                    {
                        city = obj.LongName;
                    }
                });

            // Empty parts still keep their spaces. For example, a lone city "X" gives three spaces
            // followed by "X".
            return streetName + " " + houseNumber + " " + zipcode + " " + city;
        }
    }
}
