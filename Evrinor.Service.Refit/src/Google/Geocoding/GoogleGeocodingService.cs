using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AutoMapper;
using Newtonsoft.Json;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using GoogleGeocodeResponse = Evrinor.Service.Refit.RestObjects.GoogleGeocodeResponse;
using Rest = Evrinor.Service.Refit.RestObjects;

namespace Evrinor.Service.Google.Geocoding
{
    /// <summary>
    /// Looks addresses up with the Google geocoding web service. The address of the service is
    /// taken from the EVRINOR_GEOCODING_URL environment variable, or else Google's own.
    /// "ZERO_RESULTS" gives an empty list; any other status than "OK" is an EvrinorException and a
    /// network failure a ConnectionException.
    /// </summary>
    public class GoogleGeocodingService : IEvrinorGeocodingService
    {
        public const string UrlSetting = "EVRINOR_GEOCODING_URL";
        public const string DefaultUrl = "https://maps.googleapis.com/maps/api/geocode/json";

        private static readonly HttpClient Client = new HttpClient();
        private static bool _mappingHasBeenCreated;

        private readonly string _apiKey;

        /// <summary>
        /// Without an API key the request is sent without one.
        /// </summary>
        public GoogleGeocodingService(string apiKey = null)
        {
            _apiKey = apiKey;
        }

        private string ServiceUrl
        {
            get
            {
                var url = Environment.GetEnvironmentVariable(UrlSetting);
                return string.IsNullOrWhiteSpace(url) ? DefaultUrl : url;
            }
        }

        public Task<IEnumerable<GeocodingResult>> GetAddressesAsync(string address)
        {
            return Geocode(address, null);
        }

        /// <summary>
        /// The search is limited to the given country (a name or a two-letter code).
        /// </summary>
        public Task<IEnumerable<GeocodingResult>> GetAddressesAsync(ReadableAddress address, string Country)
        {
            var street = string.Join(" ", new[] { address.StreetName, address.HouseNumber + address.HouseNumberAddition }
                .Where(part => !string.IsNullOrWhiteSpace(part)));
            var place = string.Join(" ", new[] { address.Zipcode, address.City }.Where(part => !string.IsNullOrWhiteSpace(part)));

            return Geocode(string.Join(", ", new[] { street, place }.Where(part => part.Length > 0)), Country);
        }

        private async Task<IEnumerable<GeocodingResult>> Geocode(string address, string country)
        {
            var query = new List<string> { "address=" + Uri.EscapeDataString(address ?? string.Empty) };
            if (!string.IsNullOrWhiteSpace(country))
            {
                query.Add("components=" + Uri.EscapeDataString("country:" + country));
            }
            if (!string.IsNullOrEmpty(_apiKey))
            {
                query.Add("key=" + Uri.EscapeDataString(_apiKey));
            }

            var url = ServiceUrl + (ServiceUrl.Contains("?") ? "&" : "?") + string.Join("&", query);

            string json;
            try
            {
                using (var response = await Client.GetAsync(url).ConfigureAwait(false))
                {
                    response.EnsureSuccessStatusCode();
                    json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                throw new ConnectionException($"The geocoding service at {ServiceUrl} could not be reached", e);
            }

            var googleResponse = JsonConvert.DeserializeObject<GoogleGeocodeResponse>(json);

            switch (googleResponse?.Status)
            {
                case "OK":
                    return ToGeocodingResults(googleResponse);
                case "ZERO_RESULTS":
                    return new List<GeocodingResult>();
                default:
                    throw new EvrinorException($"Geocoding failed with status {googleResponse?.Status}");
            }
        }

        private static IEnumerable<GeocodingResult> ToGeocodingResults(GoogleGeocodeResponse googleResponse)
        {
            if (!_mappingHasBeenCreated)
            {
                // The reverse of GeocodingResponseDTO's maps: from the web service's objects to the
                // core models.
                Mapper.CreateMap<Rest.Result, GeocodingResult>();
                Mapper.CreateMap<Rest.AddressComponent, AddressComponent>();
                Mapper.CreateMap<Rest.Geometry, Geometry>();
                Mapper.CreateMap<Rest.Bounds, Bounds>();
                Mapper.CreateMap<Rest.LatLongLocation, Location>();
                _mappingHasBeenCreated = true;
            }

            var results = (googleResponse.Results ?? new List<Rest.Result>())
                .Select(result => Mapper.Map<Rest.Result, GeocodingResult>(result))
                .ToList();

            // The app reads the address component types in upper case ("ROUTE"), as
            // GeocodingResponseDTO does, and lower-cases them again for the back-end.
            foreach (var component in results.SelectMany(result => result.AddressComponents ?? new List<AddressComponent>()))
            {
                component.Types = component.Types?.Select(type => type.ToUpperInvariant()).ToList();
            }

            return results;
        }
    }
}
