// Stand-in for Evrinor's REST API (the members of Evrinor.Service.Refit.IRestService), answering from
// Data/evrinor.json: the users' preferences, the service centres and who may work at each, and the
// journeys (routes) of each centre with their tour legs (parcels) and tangling (uncleansed) legs.
// Every call but the health check needs the basic authentication of a user of the users file. A
// journey claimed by the user is the one the journeys call continues; claiming, starting (which
// claims a free journey too), releasing (which completes a journey whose legs are all done),
// completing, delivering (every leg at the stop), relocating and adding addresses (planned after the
// last stop, the journey then recalculated) change the journeys; everything posted is kept under "posted".
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Backend
{
    /// <summary>
    /// Every endpoint but the health check sits in a group whose filter finds the caller's email
    /// and keeps it in HttpContext.Items. Most journey calls then go through OnJourney, which
    /// compares a username in the path, when there is one, with that email ignoring case, checks
    /// the centre and the caller's right to work there, and picks the journey by name and code,
    /// taking the one whose start day matches the given day before the others. It runs the action
    /// under the store's lock. Changed appends a record to a posted list, saves and answers 204 No
    /// Content.
    /// </summary>
    internal static class EvrinorApi
    {
        private const string EmailItem = "email";
        private const string Route = "/{countryCode}/{serviceCentre}/{routeName}/{routeCode}";

        private static readonly JsonNodeOptions CaseInsensitive = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        public static void Map(WebApplication app, Store store, Users users)
        {
            app.MapGet("/system/monitor/health", () => Results.Content("{\"status\":\"UP\"}", "application/json"));

            RouteGroupBuilder Group(string prefix) => app.MapGroup(prefix).AddEndpointFilter(async (context, next) =>
            {
                var email = users.EmailOf(context.HttpContext.Request);
                if (email == null)
                {
                    return Results.Unauthorized();
                }

                context.HttpContext.Items[EmailItem] = email;
                return await next(context);
            });

            // Runs an action on one journey of a centre the user may work at, holding the store's lock.
            IResult OnJourney(HttpContext http, string countryCode, string serviceCentre, string routeName, string routeCode,
                ulong? day, string username, Func<JsonObject, string, IResult> action)
            {
                var email = Email(http);
                if (username != null && !Same(username, email))
                {
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
                }

                lock (store)
                {
                    if (Centre(store, countryCode, serviceCentre) is not { } centre)
                    {
                        return Results.NotFound();
                    }

                    if (!MayWorkAt(centre, email))
                    {
                        return Results.StatusCode(StatusCodes.Status403Forbidden);
                    }

                    var entry = Journeys(store, countryCode, serviceCentre)
                        .Where(j => (string)j["journey"]["name"] == routeName && (string)j["journey"]["code"] == routeCode)
                        .OrderByDescending(j => day.HasValue && Day(j) == Store.DayOf((long)day.Value))
                        .FirstOrDefault();
                    return entry == null ? Results.NotFound() : action(entry, email);
                }
            }

            IResult Changed(string posted, JsonObject record)
            {
                store.Posted(posted).Add(record);
                store.Save();
                return Results.NoContent();
            }

            Group("/preferences").MapGet("/applications/{countryCode}", (HttpContext http, string countryCode) =>
            {
                lock (store)
                {
                    var profiles = store.Root["profiles"].AsObject();
                    var profile = profiles.FirstOrDefault(p => Same(p.Key, Email(http))).Value ?? profiles["*"];
                    return Json(profile);
                }
            });

            Group("/svc").MapGet("/serviceCentre/permissions/{username}/Courier", (HttpContext http, string username) =>
            {
                if (!Same(username, Email(http)))
                {
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
                }

                lock (store)
                {
                    return Json(new JsonObject
                    {
                        ["permittedServiceCentres"] = new JsonArray(store.Root["serviceCentres"].AsArray()
                            .Where(centre => MayWorkAt(centre, username))
                            .Select(centre => (JsonNode)new JsonObject
                            {
                                ["serviceCentreCode"] = (string)centre["serviceCentreCode"],
                                ["serviceCentreName"] = (string)centre["serviceCentreName"],
                                ["countryCode"] = (string)centre["countryCode"]
                            }).ToArray())
                    });
                }
            });

            var journey = Group("/journey");

            // The user's claimed journey is continued; otherwise the centre's free journeys of the day
            // (of startMoment, else today) are available.
            journey.MapGet("/available/{countryCode}/{serviceCentre}/{username}", (HttpContext http, string countryCode, string serviceCentre,
                string username, ulong? startMoment) =>
            {
                var email = Email(http);
                if (!Same(username, email))
                {
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
                }

                lock (store)
                {
                    if (Centre(store, countryCode, serviceCentre) is not { } centre)
                    {
                        return Results.NotFound();
                    }

                    if (!MayWorkAt(centre, email))
                    {
                        return Results.StatusCode(StatusCodes.Status403Forbidden);
                    }

                    var journeys = Journeys(store, countryCode, serviceCentre).Where(j => !(bool)j["completed"]).ToList();
                    var claimed = journeys.FirstOrDefault(j => Same((string)j["claimedBy"], email));
                    var day = startMoment.HasValue ? Store.DayOf((long)startMoment.Value) : DateOnly.FromDateTime(DateTime.Today);
                    var payload = claimed != null
                        ? new[] { claimed }
                        : journeys.Where(j => j["claimedBy"] == null && Day(j) == day).ToArray();
                    return Json(new JsonObject
                    {
                        ["actionType"] = claimed != null ? "CONTINUE" : "AVAILABLE",
                        ["action"] = new JsonObject { ["payload"] = new JsonArray(payload.Select(JourneyOf).ToArray()) }
                    });
                }
            });

            journey.MapGet("/tour/legs" + Route + "/{username}", (HttpContext http, string countryCode, string serviceCentre, string routeName,
                    string routeCode, string username, ulong? startMoment) =>
                OnJourney(http, countryCode, serviceCentre, routeName, routeCode, startMoment, username, (entry, _) => Json(entry["legs"])));

            journey.MapGet("/tour" + Route, (HttpContext http, string countryCode, string serviceCentre, string routeName, string routeCode,
                    ulong? startMoment) =>
                OnJourney(http, countryCode, serviceCentre, routeName, routeCode, startMoment, null, (entry, _) => Json(JourneyOf(entry))));

            journey.MapGet("/tour/tanglinglegs" + Route, (HttpContext http, string countryCode, string serviceCentre, string routeName,
                    string routeCode) =>
                OnJourney(http, countryCode, serviceCentre, routeName, routeCode, null, null, (entry, _) => Json(entry["tanglingLegs"])));

            journey.MapPut("/tour/claim" + Route, (HttpContext http, string countryCode, string serviceCentre, string routeName,
                    string routeCode, ulong? routeDateCode, string extrapayload) =>
                OnJourney(http, countryCode, serviceCentre, routeName, routeCode, routeDateCode, null, (entry, email) =>
                {
                    if ((bool)entry["completed"] || (entry["claimedBy"] != null && !Same((string)entry["claimedBy"], email)))
                    {
                        return Results.Conflict();
                    }

                    entry["claimedBy"] = email;
                    entry["journey"]["lastClaimTime"] = Store.Now;
                    return Changed("claims", Record(entry, email, extrapayload));
                }));

            journey.MapPut("/tour/start" + Route, (HttpContext http, string countryCode, string serviceCentre, string routeName,
                    string routeCode, ulong? routeDateCode, string extrapayload) =>
                OnJourney(http, countryCode, serviceCentre, routeName, routeCode, routeDateCode, null, (entry, email) =>
                {
                    if (entry["claimedBy"] == null && !(bool)entry["completed"])
                    {
                        entry["claimedBy"] = email;
                        entry["journey"]["lastClaimTime"] = Store.Now;
                    }

                    if (!Same((string)entry["claimedBy"], email))
                    {
                        return Results.Conflict();
                    }

                    entry["started"] = true;
                    return Changed("starts", Record(entry, email, extrapayload));
                }));

            foreach (var step in new[] { "accept", "confirm" })
            {
                journey.MapPut($"/tour/{step}" + Route, (HttpContext http, string countryCode, string serviceCentre, string routeName,
                        string routeCode) =>
                    OnJourney(http, countryCode, serviceCentre, routeName, routeCode, null, null, (entry, email) =>
                    {
                        entry[step + "ed"] = true;
                        return Changed(step + "s", Record(entry, email, null));
                    }));
            }

            journey.MapDelete("/tour/release" + Route + "/{username}", (HttpContext http, string countryCode, string serviceCentre,
                    string routeName, string routeCode, string username, ulong? startMoment, string extrapayload) =>
                OnJourney(http, countryCode, serviceCentre, routeName, routeCode, startMoment, username, (entry, email) =>
                {
                    if (!Same((string)entry["claimedBy"], email))
                    {
                        return Results.StatusCode(StatusCodes.Status403Forbidden);
                    }

                    entry["claimedBy"] = null;
                    entry["started"] = false;
                    entry["completed"] = entry["legs"]["tourLegs"].AsArray().All(leg => (bool)leg["done"]);
                    return Changed("releases", Record(entry, email, extrapayload));
                }));

            journey.MapPut("/tour/complete" + Route + "/{username}", (HttpContext http, string countryCode, string serviceCentre,
                    string routeName, string routeCode, string username, ulong? routeDateCode) =>
                OnJourney(http, countryCode, serviceCentre, routeName, routeCode, routeDateCode, username, (entry, email) =>
                {
                    if (!Same((string)entry["claimedBy"], email))
                    {
                        return Results.StatusCode(StatusCodes.Status403Forbidden);
                    }

                    entry["completed"] = true;
                    return Changed("completions", Record(entry, email, null));
                }));

            // A parcel delivered (or not) on the claimed journey, reported for its whole stop: every leg
            // at the parcel's stop is marked. The day in the path is not needed to find it.
            journey.MapPost("/tour/leg/deliveredOnDay" + Route + "/{username}/{parcelId}/{planDate}", async (HttpContext http,
                string countryCode, string serviceCentre, string routeName, string routeCode, string username, string parcelId, string planDate) =>
            {
                var delivered = await Body(http);
                return OnJourney(http, countryCode, serviceCentre, routeName, routeCode, null, username, (entry, email) =>
                {
                    if (entry["legs"]["tourLegs"].AsArray().FirstOrDefault(leg => (string)leg["parcelId"] == parcelId) is not JsonObject parcel)
                    {
                        return Results.NotFound();
                    }

                    if (!Same((string)entry["claimedBy"], email))
                    {
                        return Results.StatusCode(StatusCodes.Status403Forbidden);
                    }

                    foreach (var leg in entry["legs"]["tourLegs"].AsArray().Where(leg => Stop(leg) == Stop(parcel)))
                    {
                        leg["done"] = (bool)delivered["delivered"];
                        leg["clientDoneTime"] = (bool)delivered["delivered"] ? delivered["clientMoment"]?.DeepClone() : null;
                    }

                    var record = Record(entry, email, null);
                    record["parcelId"] = parcelId;
                    record["body"] = delivered.DeepClone();
                    return Changed("deliveries", record);
                });
            });

            foreach (var (path, location) in new[] { ("/tour/relocate", "startLocation"), ("/tour/relocate/endpoint", "endpointLocation") })
            {
                journey.MapPost(path + Route + "/{username}", async (HttpContext http, string countryCode, string serviceCentre,
                    string routeName, string routeCode, string username, ulong? routeDateCode) =>
                {
                    var relocation = await Body(http);
                    return OnJourney(http, countryCode, serviceCentre, routeName, routeCode, routeDateCode, username, (entry, email) =>
                    {
                        if (!Same((string)entry["claimedBy"], email))
                        {
                            return Results.StatusCode(StatusCodes.Status403Forbidden);
                        }

                        entry["legs"][location] = new JsonObject
                        {
                            ["latitude"] = relocation["latitude"]?.DeepClone(),
                            ["longitude"] = relocation["longitude"]?.DeepClone(),
                            ["address"] = relocation["address"]?.DeepClone()
                        };
                        return Changed("relocations", Record(entry, email, (string)relocation["address"]));
                    });
                });
            }

            // A new address for the claimed journey: a pickup (the geocoder's answer) or a manual
            // delivery or pickup with its delivery window.
            foreach (var kind in new[] { "pickup", "manual" })
            {
                journey.MapPut("/tour/leg/" + kind + Route + "/{username}", async (HttpContext http, string countryCode, string serviceCentre,
                    string routeName, string routeCode, string username) =>
                {
                    var body = await Body(http);
                    var geocode = kind == "pickup" ? body : body["googleGeocode"];
                    if (geocode?["results"]?.AsArray().FirstOrDefault() is not { } result)
                    {
                        return Results.BadRequest();
                    }

                    return OnJourney(http, countryCode, serviceCentre, routeName, routeCode, null, username, (entry, email) =>
                    {
                        if (!Same((string)entry["claimedBy"], email))
                        {
                            return Results.StatusCode(StatusCodes.Status403Forbidden);
                        }

                        var legs = entry["legs"]["tourLegs"].AsArray();
                        var leg = NewLeg(legs, $"{routeCode}-A{legs.Count + 1}", result, kind == "pickup" || (bool?)body["isPickup"] == true);
                        if (body["deliveryBefore"] != null || body["deliveryAfter"] != null)
                        {
                            leg["deliveryBefore"] = (long?)(double?)body["deliveryBefore"];
                            leg["deliveryAfter"] = (long?)(double?)body["deliveryAfter"];
                            leg["timeConstraints"] = new JsonArray(new JsonObject
                            {
                                ["deliverAfter"] = Iso((long?)(double?)body["deliveryAfter"]),
                                ["deliverBefore"] = Iso((long?)(double?)body["deliveryBefore"]),
                                ["timeConstraintType"] = "CONTRACT"
                            });
                        }

                        legs.Add(leg);
                        // The journey is recalculated with the new stop, later than its last calculation.
                        var status = entry["journey"]["recalculationStatus"];
                        status["lastCalculation"] = Math.Max(Store.Now, (long)status["lastCalculation"] + 1000);
                        var record = Record(entry, email, null);
                        record["parcelId"] = (string)leg["parcelId"];
                        return Changed("addresses", record);
                    });
                });
            }

            // An uncleansed leg gets the chosen coordinates and joins its journey's tour legs.
            journey.MapPost("/tour/leg/coordinates/{countryCode}/{parcelid}", async (HttpContext http, string countryCode, string parcelid) =>
            {
                var geocode = await Body(http);
                if (geocode["results"]?.AsArray().FirstOrDefault() is not { } result)
                {
                    return Results.BadRequest();
                }

                lock (store)
                {
                    var entry = store.Root["journeys"].AsArray()
                        .FirstOrDefault(j => (string)j["countryCode"] == countryCode
                                             && j["tanglingLegs"].AsArray().Any(leg => (string)leg["parcelId"] == parcelid));
                    if (entry == null)
                    {
                        return Results.NotFound();
                    }

                    if (!MayWorkAt(Centre(store, countryCode, (string)entry["serviceCentre"]), Email(http)))
                    {
                        return Results.StatusCode(StatusCodes.Status403Forbidden);
                    }

                    var tangling = entry["tanglingLegs"].AsArray();
                    var uncleansed = tangling.First(leg => (string)leg["parcelId"] == parcelid).AsObject();
                    tangling.Remove(uncleansed);
                    var legs = entry["legs"]["tourLegs"].AsArray();
                    var leg = NewLeg(legs, parcelid, result, (bool?)uncleansed["pickup"] == true);
                    leg["unresolvable"] = false;
                    foreach (var property in uncleansed.Where(p => leg[p.Key] == null && p.Key != "rawAddressDetails").ToList())
                    {
                        leg[property.Key] = property.Value?.DeepClone();
                    }

                    leg["rawAddress"] = (string)uncleansed["rawAddress"];
                    legs.Add(leg);
                    var record = Record(entry.AsObject(), Email(http), null);
                    record["parcelId"] = parcelid;
                    return Changed("cleansings", record);
                }
            });

            Group("/tracking").MapPost("/location", async (HttpContext http) =>
            {
                var locations = await Body(http);
                lock (store)
                {
                    var record = new JsonObject { ["username"] = Email(http), ["body"] = locations.DeepClone() };
                    return Changed("locations", record);
                }
            });
        }

        private static IResult Json(JsonNode node) => Results.Content(node?.ToJsonString() ?? "null", "application/json");

        private static string Email(HttpContext http) => (string)http.Items[EmailItem];

        private static bool Same(string username, string email) => string.Equals(username, email, StringComparison.OrdinalIgnoreCase);

        private static async Task<JsonNode> Body(HttpContext http) =>
            await JsonNode.ParseAsync(http.Request.Body, CaseInsensitive) ?? new JsonObject();

        private static JsonNode Centre(Store store, string countryCode, string serviceCentre) =>
            store.Root["serviceCentres"].AsArray()
                .FirstOrDefault(c => (string)c["countryCode"] == countryCode && (string)c["serviceCentreCode"] == serviceCentre);

        private static bool MayWorkAt(JsonNode centre, string email) =>
            centre != null && centre["users"].AsArray().Any(user => Same((string)user, email));

        private static System.Collections.Generic.IEnumerable<JsonObject> Journeys(Store store, string countryCode, string serviceCentre) =>
            store.Root["journeys"].AsArray().Select(j => j.AsObject())
                .Where(j => (string)j["countryCode"] == countryCode && (string)j["serviceCentre"] == serviceCentre);

        private static DateOnly Day(JsonObject entry) => Store.DayOf((long)entry["journey"]["startMoment"]);

        /// <summary>
        /// The journey as the journeys calls give it, with its counts taken from its legs.
        /// </summary>
        private static JsonNode JourneyOf(JsonObject entry)
        {
            var journey = entry["journey"].DeepClone().AsObject();
            var legs = entry["legs"]["tourLegs"].AsArray();
            var units = legs.SelectMany(leg => leg["units"]?.AsArray() ?? new JsonArray()).ToList();
            journey["numberOfPackages"] = legs.Count;
            journey["numberOfArrivals"] = legs.Select(Stop).Distinct().Count();
            journey["piecesToDeliver"] = (int)units.Sum(unit => (double?)unit["deliver"] ?? 0);
            journey["piecesToRetrieve"] = (int)units.Sum(unit => (double?)unit["retrieve"] ?? 0);
            journey["amountOfTanglingLegs"] = entry["tanglingLegs"].AsArray().Count;
            return journey;
        }

        /// <summary>
        /// The stop a leg belongs to: its number in the journey, else its coordinates.
        /// </summary>
        private static string Stop(JsonNode leg) => leg["geocodeLocation"]?["groupedAs"]?.ToJsonString()
                                                    ?? $"{leg["geocodeLocation"]?["latitude"]},{leg["geocodeLocation"]?["longitude"]}";

        /// <summary>
        /// A tour leg at the first result of a geocoder's answer, after the journey's other legs
        /// (its stop numbered after theirs and reached five minutes' drive after the last one).
        /// </summary>
        private static JsonObject NewLeg(JsonArray legs, string parcelId, JsonNode result, bool pickup)
        {
            string Component(string type) => (string)result["address_components"]?.AsArray()
                .FirstOrDefault(c => c["types"]?.AsArray().Any(t => string.Equals((string)t, type, StringComparison.OrdinalIgnoreCase)) == true)?["long_name"];

            return new JsonObject
            {
                ["parcelId"] = parcelId,
                ["rawAddress"] = (string)result["formatted_address"],
                ["done"] = false,
                ["pickup"] = pickup,
                ["distance"] = legs.Select(leg => (int?)leg["distance"] ?? 0).DefaultIfEmpty(0).Max(),
                ["arrivalTime"] = legs.Select(leg => ((int?)leg["arrivalTime"] ?? 0) + ((int?)leg["serviceDuration"] ?? 0)).DefaultIfEmpty(0).Max() + 300,
                ["expectedArrivalTime"] = legs.Select(leg => ((long?)leg["expectedArrivalTime"] ?? 0) + ((int?)leg["serviceDuration"] ?? 0) * 1000L).DefaultIfEmpty(0).Max() + 300000,
                ["drivingTime"] = legs.Select(leg => (int?)leg["drivingTime"] ?? 0).DefaultIfEmpty(0).Max() + 300,
                ["serviceDuration"] = 120,
                ["geocodeLocation"] = new JsonObject
                {
                    ["latitude"] = result["geometry"]?["location"]?["lat"]?.DeepClone(),
                    ["longitude"] = result["geometry"]?["location"]?["lng"]?.DeepClone(),
                    ["address"] = (string)result["formatted_address"],
                    ["streetName"] = Component("route"),
                    ["streetNumber"] = Component("street_number"),
                    ["postalCode"] = Component("postal_code"),
                    ["locationName"] = Component("locality"),
                    ["groupedAs"] = legs.Select(leg => (int?)leg["geocodeLocation"]?["groupedAs"] ?? 0).DefaultIfEmpty(0).Max() + 1
                },
                ["timeConstraints"] = new JsonArray(),
                ["units"] = new JsonArray()
            };
        }

        private static string Iso(long? milliseconds) =>
            milliseconds.HasValue ? DateTimeOffset.FromUnixTimeMilliseconds(milliseconds.Value).ToString("o") : null;

        private static JsonObject Record(JsonObject entry, string email, string extraPayload) => new JsonObject
        {
            ["routeName"] = (string)entry["journey"]["name"],
            ["routeCode"] = (string)entry["journey"]["code"],
            ["startMoment"] = entry["journey"]["startMoment"]?.DeepClone(),
            ["username"] = email,
            ["at"] = Store.Now,
            ["extrapayload"] = extraPayload
        };
    }
}
