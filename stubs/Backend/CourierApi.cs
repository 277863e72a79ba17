// Stand-in for Courier's REST API (Courier.IEvrinorApi, under /api/v1) and its route updates stream
// (Courier.Services.Rest.ServerSentEventsService), answering from Data/courier.json: the companies,
// the couriers (uids) working for each, and each company's tours as TourWorkloadDto objects. Every
// call needs the signed-in courier's Firebase ID token; a route is found by its id within the company
// of the X-COMPANY-CODE header. Starting, stopping and completing change the tours (a tour whose stops
// and end are all completed is done); everything posted is kept under "posted".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;

namespace Backend
{
    /// <summary>
    /// Every endpoint sits behind a group filter that finds the caller's uid and keeps it in
    /// HttpContext.Items, and each handler reads and changes the shared JSON tree only while
    /// holding the store's lock, reading any request body before taking it. Changes to a route go
    /// through Changed, which saves the store and then completes that route's Update task, waking
    /// the route's open streams. A stream takes the pending task before it reads the workload, so a
    /// change made between that read and the wait still wakes it at once.
    /// </summary>
    internal static class CourierApi
    {
        private const string CompanyHeader = "X-COMPANY-CODE";
        private const string UidItem = "uid";

        private static readonly JsonNodeOptions CaseInsensitive = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        public static void Map(WebApplication app, Store store, Users users)
        {
            var updates = new ConcurrentDictionary<string, Update>();
            void Changed(string routeId)
            {
                store.Save();
                updates.GetOrAdd(routeId, _ => new Update()).Fire();
            }

            var api = app.MapGroup("/api/v1").AddEndpointFilter(async (context, next) =>
            {
                var uid = users.UidOf(context.HttpContext.Request);
                if (uid == null)
                {
                    return Results.Unauthorized();
                }

                context.HttpContext.Items[UidItem] = uid;
                return await next(context);
            });

            api.MapGet("/tours/available", (HttpContext http, string from, string to) =>
            {
                if (!DateOnly.TryParseExact(from, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var first)
                    || !DateOnly.TryParseExact(to, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var last))
                {
                    return Results.BadRequest();
                }

                lock (store)
                {
                    var companies = CompaniesOf(store, Uid(http)).ToList();
                    if (companies.Count == 0)
                    {
                        return Results.StatusCode(StatusCodes.Status403Forbidden);
                    }

                    return Json(new JsonArray(companies.Select(company => (JsonNode)new JsonObject
                    {
                        ["companyContext"] = company["companyContext"].DeepClone(),
                        ["tours"] = new JsonArray(company["tours"].AsArray()
                            .Select(tour => tour["summary"])
                            .Where(summary => Store.DayOf((string)summary["plannedStartTime"]) is var day && day >= first && day <= last)
                            .Select(summary => summary.DeepClone())
                            .ToArray())
                    }).ToArray()));
                }
            });

            api.MapGet("/tour/workload/{routeId}", (HttpContext http, string routeId, [FromHeader(Name = CompanyHeader)] string company) =>
            {
                lock (store)
                {
                    return Tour(store, http, company, routeId) is { } tour ? Json(tour) : Results.NotFound();
                }
            });

            // Server-sent events: the route's workload now, and again after every change to it.
            api.MapGet("/tour/workload/updates/{routeId}", async (HttpContext http, string routeId, [FromHeader(Name = CompanyHeader)] string company) =>
            {
                lock (store)
                {
                    if (Tour(store, http, company, routeId) == null)
                    {
                        return Results.NotFound();
                    }
                }

                http.Response.ContentType = "text/event-stream";
                var update = updates.GetOrAdd(routeId, _ => new Update());
                try
                {
                    while (true)
                    {
                        var next = update.Next;
                        string workload;
                        lock (store)
                        {
                            workload = Tour(store, http, company, routeId).ToJsonString();
                        }

                        await http.Response.WriteAsync("data:" + workload + "\n\n", http.RequestAborted);
                        await http.Response.Body.FlushAsync(http.RequestAborted);
                        await next.WaitAsync(http.RequestAborted);
                    }
                }
                catch (OperationCanceledException)
                {
                    return Results.Empty;
                }
            });

            // Starting completes the start location's assignment with the start survey's answers.
            api.MapPost("/tour/{routeId}/start", async (HttpContext http, string routeId, [FromHeader(Name = CompanyHeader)] string company) =>
            {
                var start = await Body(http);
                lock (store)
                {
                    if (Tour(store, http, company, routeId) is not { } tour)
                    {
                        return Results.NotFound();
                    }

                    if ((string)tour["summary"]["status"] == "Done")
                    {
                        return Results.BadRequest();
                    }

                    tour["summary"]["status"] = "InProgress";
                    if (Assignments(tour["startLocation"]).FirstOrDefault(a => (string)a["identifier"] == (string)start["identifier"]) is { } assignment)
                    {
                        assignment["completed"] = true;
                    }

                    KeepAnswers(store, routeId, (string)start["identifier"], start);
                    store.Posted("starts").Add(Posted(http, routeId, company, start));
                    Changed(routeId);
                    return Results.Ok();
                }
            });

            // Stopping a route that is not in progress is a bad request, which the app takes as done.
            api.MapPost("/tour/{routeId}/stop", async (HttpContext http, string routeId, [FromHeader(Name = CompanyHeader)] string company) =>
            {
                var stop = await Body(http);
                lock (store)
                {
                    if (Tour(store, http, company, routeId) is not { } tour)
                    {
                        return Results.NotFound();
                    }

                    if ((string)tour["summary"]["status"] != "InProgress")
                    {
                        return Results.BadRequest();
                    }

                    tour["summary"]["status"] = "Done";
                    store.Posted("stops").Add(Posted(http, routeId, company, stop));
                    Changed(routeId);
                    return Results.Ok();
                }
            });

            // A stop whose assignments are all completed gets the latest done time as its completion time.
            api.MapPost("/tour/{routeId}/assignments/completed", async (HttpContext http, string routeId, [FromHeader(Name = CompanyHeader)] string company) =>
            {
                var completedStops = (await Body(http)).AsArray();
                lock (store)
                {
                    if (Tour(store, http, company, routeId) is not { } tour)
                    {
                        return Results.NotFound();
                    }

                    var stops = completedStops.Select(completed => Stop(tour, (string)completed["identifier"])).ToList();
                    if (stops.Contains(null))
                    {
                        return Results.BadRequest();
                    }

                    foreach (var (stop, completed) in stops.Zip(completedStops))
                    {
                        foreach (var done in completed["completedAssignments"]?.AsArray() ?? new JsonArray())
                        {
                            if (Assignments(stop).FirstOrDefault(a => (string)a["identifier"] == (string)done["identifier"]) is { } assignment)
                            {
                                assignment["completed"] = true;
                            }

                            KeepAnswers(store, routeId, (string)done["identifier"], done);
                        }

                        var doneTimes = (completed["completedAssignments"]?.AsArray() ?? new JsonArray())
                            .Select(done => (string)done["doneTime"])
                            .Where(time => time != null)
                            .Select(time => DateTimeOffset.Parse(time, CultureInfo.InvariantCulture))
                            .ToList();
                        if (doneTimes.Count > 0 && Assignments(stop).All(a => (bool)a["completed"]))
                        {
                            stop["completionTime"] = doneTimes.Max().ToString("o", CultureInfo.InvariantCulture);
                        }
                    }

                    // A tour is done once all its stops, the end location included, are completed.
                    if (tour["tour"].AsArray().Append(tour["endLocation"]).All(stop => stop?["completionTime"] != null))
                    {
                        tour["summary"]["status"] = "Done";
                    }

                    store.Posted("completions").Add(Posted(http, routeId, company, completedStops));
                    Changed(routeId);
                    return Results.Ok();
                }
            });

            api.MapPut("/tour/{routeId}/assignments/answers", async (HttpContext http, string routeId, [FromHeader(Name = CompanyHeader)] string company) =>
            {
                var changedStops = (await Body(http)).AsArray();
                lock (store)
                {
                    if (Tour(store, http, company, routeId) is not { } tour)
                    {
                        return Results.NotFound();
                    }

                    if (changedStops.Any(changed => Stop(tour, (string)changed["identifier"]) == null))
                    {
                        return Results.BadRequest();
                    }

                    foreach (var changed in changedStops.SelectMany(stop => stop["completedAssignments"]?.AsArray() ?? new JsonArray()))
                    {
                        KeepAnswers(store, routeId, (string)changed["identifier"], changed);
                    }

                    store.Save();
                    return Results.Ok();
                }
            });

            api.MapPost("/tour/{routeId}/arrivals", (HttpContext http, string routeId, [FromHeader(Name = CompanyHeader)] string company) =>
                Keep(http, store, routeId, company, "arrivals", (tour, arrival) => Stop(tour, (string)arrival["identifier"]) != null));

            api.MapPost("/tour/{routeId}/locations", (HttpContext http, string routeId, [FromHeader(Name = CompanyHeader)] string company) =>
                Keep(http, store, routeId, company, "locations", (tour, location) => location["latitude"] != null && location["longitude"] != null));

            api.MapPost("/tour/{routeId}/feedback", async (HttpContext http, string routeId, [FromHeader(Name = CompanyHeader)] string company) =>
            {
                var feedback = await Body(http);
                lock (store)
                {
                    if (Tour(store, http, company, routeId) == null)
                    {
                        return Results.NotFound();
                    }

                    store.Posted("feedback").Add(Posted(http, routeId, company, feedback));
                    store.Save();
                    return Results.Ok();
                }
            });

            // Stores an uploaded file and answers the id that answers refer to it by.
            api.MapPost("/resources", async (HttpContext http, [FromHeader(Name = CompanyHeader)] string company) =>
            {
                var form = await http.Request.ReadFormAsync();
                if (form.Files["file"] is not { } file)
                {
                    return Results.BadRequest();
                }

                var content = new byte[file.Length];
                await using (var stream = file.OpenReadStream())
                {
                    await stream.ReadExactlyAsync(content);
                }

                var id = Guid.NewGuid().ToString("N");
                lock (store)
                {
                    if (!CompaniesOf(store, Uid(http)).Any(c => (string)c["companyContext"]["companyCode"] == company))
                    {
                        return Results.NotFound();
                    }

                    store.SaveResource(id, content);
                    store.Posted("resources").Add(new JsonObject
                    {
                        ["resourceId"] = id, ["company"] = company, ["uid"] = Uid(http), ["filename"] = file.FileName, ["length"] = content.Length
                    });
                    store.Save();
                }

                return Json(new JsonObject { ["resourceId"] = id });
            }).DisableAntiforgery();
        }

        private static IResult Json(JsonNode node) => Results.Content(node.ToJsonString(), "application/json");

        private static string Uid(HttpContext http) => (string)http.Items[UidItem];

        private static async Task<JsonNode> Body(HttpContext http) =>
            await JsonNode.ParseAsync(http.Request.Body, CaseInsensitive) ?? new JsonObject();

        private static IEnumerable<JsonObject> CompaniesOf(Store store, string uid) =>
            store.Root["companies"].AsArray().Select(c => c.AsObject())
                .Where(company => company["couriers"].AsArray().Any(courier => (string)courier == uid));

        /// <summary>
        /// The route of a company the signed-in courier works for, or null.
        /// </summary>
        private static JsonObject Tour(Store store, HttpContext http, string company, string routeId) =>
            CompaniesOf(store, Uid(http))
                .Where(c => (string)c["companyContext"]["companyCode"] == company)
                .SelectMany(c => c["tours"].AsArray())
                .FirstOrDefault(tour => (string)tour["summary"]["identifier"] == routeId)?.AsObject();

        /// <summary>
        /// A stop of the tour, the end location included, by its identifier; or null.
        /// </summary>
        private static JsonObject Stop(JsonObject tour, string identifier) =>
            tour["tour"].AsArray().Append(tour["endLocation"])
                .FirstOrDefault(stop => stop != null && (string)stop["identifier"] == identifier)?.AsObject();

        private static IEnumerable<JsonNode> Assignments(JsonNode location) =>
            location?["assignments"]?.AsArray() ?? Enumerable.Empty<JsonNode>();

        /// <summary>
        /// The latest answers of an assignment replace the ones it had.
        /// </summary>
        private static void KeepAnswers(Store store, string routeId, string assignmentId, JsonNode completed)
        {
            if (completed["surveyAnswers"] is { } answers)
            {
                var kept = (JsonObject)(store.Root["posted"]["answers"] ??= new JsonObject());
                kept[routeId + "/" + assignmentId] = answers.DeepClone();
            }
        }

        private static JsonObject Posted(HttpContext http, string routeId, string company, JsonNode body) =>
            new JsonObject { ["routeId"] = routeId, ["company"] = company, ["uid"] = Uid(http), ["body"] = body.DeepClone() };

        /// <summary>
        /// Keeps each item of a posted list, once all of them pass the check.
        /// </summary>
        private static async Task<IResult> Keep(HttpContext http, Store store, string routeId, string company, string name,
            Func<JsonObject, JsonNode, bool> isValid)
        {
            var items = (await Body(http)).AsArray();
            lock (store)
            {
                if (Tour(store, http, company, routeId) is not { } tour)
                {
                    return Results.NotFound();
                }

                if (!items.All(item => isValid(tour, item)))
                {
                    return Results.BadRequest();
                }

                foreach (var item in items)
                {
                    store.Posted(name).Add(Posted(http, routeId, company, item));
                }

                store.Save();
                return Results.Ok();
            }
        }

        /// <summary>
        /// Signals the streams of one route that it changed.
        /// </summary>
        private sealed class Update
        {
            private TaskCompletionSource _next = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);

            public Task Next => Volatile.Read(ref _next).Task;

            public void Fire() =>
                Interlocked.Exchange(ref _next, new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously)).TrySetResult();
        }
    }
}
