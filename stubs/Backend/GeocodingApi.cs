// Stand-in for Google's geocoding web service as Evrinor.Service.Google.Geocoding.GoogleGeocodingService
// calls it (GET ?address=...&components=country:...): the address is looked up in the gazetteer of
// Data/gazetteer.json. An entry matches when every word of the address is one of its words (street,
// house number, postcode, city, country); "components=country:X" keeps entries of that country (name
// or code). The answer has Google's shape, with status OK, ZERO_RESULTS or INVALID_REQUEST.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Backend
{
    /// <summary>
    /// Unlike Google, the handler reads no key parameter, so a request without a valid key gets
    /// answers rather than REQUEST_DENIED; also, every result is typed street_address with ROOFTOP
    /// precision whatever matched.
    /// </summary>
    internal static class GeocodingApi
    {
        /// <summary>
        /// Every viewport reaches this many degrees to each side of the point, whereas Google sizes
        /// the viewport for each result.
        /// </summary>
        private const double ViewportMargin = 0.0015;

        public static void Map(WebApplication app, string gazetteerFile)
        {
            var places = JsonSerializer.Deserialize<List<Place>>(File.ReadAllText(gazetteerFile),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });

            app.MapGet("/maps/api/geocode/json", (string address, string components) =>
            {
                var words = Words(address);
                if (words.Count == 0)
                {
                    return Answer("INVALID_REQUEST", new JsonArray());
                }

                // Only the country component filters here; Google also honours components such as
                // postal_code or locality, which this stub ignores.
                var country = components?.Split('|')
                    .Select(component => component.Split(':', 2))
                    .FirstOrDefault(pair => pair.Length == 2 && pair[0].Trim() == "country")?[1].Trim();

                var results = places
                    .Select((place, index) => (place, index))
                    .Where(found => country == null
                        || string.Equals(found.place.Country, country, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(found.place.CountryCode, country, StringComparison.OrdinalIgnoreCase))
                    .Where(found => words.All(Words(found.place.Text).Contains))
                    .Select(found => found.place.ToResult(found.index, !words.Contains(found.place.HouseNumber.ToLowerInvariant())))
                    .ToArray();

                return Answer(results.Length == 0 ? "ZERO_RESULTS" : "OK", new JsonArray(results));
            });
        }

        private static IResult Answer(string status, JsonArray results) =>
            Results.Content(new JsonObject { ["results"] = results, ["status"] = status }.ToJsonString(), "application/json");

        private static HashSet<string> Words(string text) =>
            Regex.Split(text?.ToLowerInvariant() ?? string.Empty, @"[^\p{L}\p{Nd}]+")
                .Where(word => word.Length > 0)
                .ToHashSet();

        private sealed class Place
        {
            public string Street { get; set; }

            public string HouseNumber { get; set; }

            public string Postcode { get; set; }

            public string City { get; set; }

            public string Country { get; set; }

            public string CountryCode { get; set; }

            public double Lat { get; set; }

            public double Lng { get; set; }

            public string Text => $"{Street} {HouseNumber} {Postcode} {City} {Country} {CountryCode}";

            /// <summary>
            /// A match without the house number is partial.
            /// </summary>
            public JsonNode ToResult(int index, bool partial) => new JsonObject
            {
                ["address_components"] = new JsonArray(
                    Component(HouseNumber, HouseNumber, "street_number"),
                    Component(Street, Street, "route"),
                    Component(City, City, "locality", "political"),
                    Component(Country, CountryCode, "country", "political"),
                    Component(Postcode, Postcode, "postal_code")),
                ["formatted_address"] = $"{Street} {HouseNumber}, {Postcode} {City}, {Country}",
                ["geometry"] = new JsonObject
                {
                    ["location"] = LatLng(Lat, Lng),
                    ["location_type"] = "ROOFTOP",
                    ["viewport"] = new JsonObject
                    {
                        ["northeast"] = LatLng(Lat + ViewportMargin, Lng + ViewportMargin),
                        ["southwest"] = LatLng(Lat - ViewportMargin, Lng - ViewportMargin)
                    }
                },
                ["partial_match"] = partial,
                ["place_id"] = "gazetteer-" + index,
                ["types"] = new JsonArray("street_address")
            };

            private static JsonNode Component(string longName, string shortName, params string[] types) => new JsonObject
            {
                ["long_name"] = longName,
                ["short_name"] = shortName,
                ["types"] = new JsonArray(types.Select(type => (JsonNode)type).ToArray())
            };

            private static JsonNode LatLng(double lat, double lng) => new JsonObject { ["lat"] = lat, ["lng"] = lng };
        }
    }
}
