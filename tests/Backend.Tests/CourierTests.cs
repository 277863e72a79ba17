using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reactive.Linq;
using Courier;
using Courier.Converters.Dto.Interfaces;
using Courier.Dto;
using Courier.Dto.Survey.Basic.Answer;
using Courier.Services.Interfaces;
using Courier.Services.Rest.Interfaces;
using EvriNor.Mobile.Core.Exceptions;
using EvriNor.Mobile.Core.Platforms.Android.Services;
using EvriNor.Mobile.Core.Services.Interfaces;
using Refit;
using Splat;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Courier's REST client, as the app registers it, against the back-end stand-in; the courier
    /// signs in with the Firebase stand-in.
    /// </summary>
    [Collection("server")]
    public class CourierTests
    {
        private static readonly string Today = DateTimeOffset.Now.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(10);
        private static bool _appStarted;

        private readonly ServerFixture _server;

        public CourierTests(ServerFixture server)
        {
            _server = server;
            if (!_appStarted)
            {
                // What the Android application registers from the shared core before it creates the app.
                Locator.CurrentMutable.Register<ILocalizeService>(() => new LocalizeService());
                Locator.CurrentMutable.Register<IFirebaseAuthService>(() => new FirebaseAuthService());
                Locator.CurrentMutable.Register<IAuthTokenService>(() => new AuthTokenService());
                new App();
                _appStarted = true;
            }
        }

        private static IEvrinorApi Api => Locator.Current.GetService<IEvrinorApi>();

        private static IFirebaseAuthService Auth => Locator.Current.GetService<IFirebaseAuthService>();

        private static void SignIn() => Auth.Login("courier@example.com", "courier123").Wait();

        private static HttpStatusCode StatusOf(Action call) => Assert.Throws<ApiException>(call).StatusCode;

        [Fact]
        public void OnlyASignedInCourierGetsTheRoutesOfItsCompaniesWithTheirDetails()
        {
            Auth.Logout().Wait();
            Assert.Throws<InvalidCredentialsException>(() => Auth.Login("courier@example.com", "wrong").Wait());
            Assert.Equal(HttpStatusCode.Unauthorized, StatusOf(() => Api.GetAvailableRoutes(Today, Today, default).Wait()));

            SignIn();
            var company = Assert.Single(Api.GetAvailableRoutes(Today, Today, default).Wait());
            Assert.Equal("ACME", company.CompanyContext.CompanyCode);
            Assert.Equal(new[] { "T-100", "T-101" }, company.Tours.Select(tour => tour.Identifier));

            var route = Locator.Current.GetService<ITourWorkloadDtoConverter>()
                .ToRoute("ACME", Api.GetRouteDetails("T-100", "ACME", default).Wait());
            Assert.Equal(5, route.Items.Count);
            Assert.Equal(4, route.Surveys["delivery"].Pages.Count);
            Assert.Equal(HttpStatusCode.NotFound, StatusOf(() => Api.GetRouteDetails("T-200", "NORD", default).Wait()));
        }

        [Fact]
        public void AStartedRouteIsInProgressOnItsUpdatesStreamAndInTheListUntilItIsStopped()
        {
            SignIn();
            var starter = Locator.Current.GetService<IRouteStarterService>();
            var statuses = Locator.Current.GetService<IServerSentEventsService>()
                .GetRouteDetailsStream("T-101", "ACME")
                .Select(workload => workload.Summary.Status)
                .Replay();

            using (statuses.Connect())
            {
                Assert.Equal(RouteStatusDto.Available, statuses.FirstAsync().Timeout(Patience).Wait());
                starter.StartRoute("T-101", "ACME", "T-101-start", null, null, null).Wait();
                Assert.Equal(RouteStatusDto.InProgress, statuses.Skip(1).FirstAsync().Timeout(Patience).Wait());
            }

            RouteStatusDto StatusInList() =>
                Api.GetAvailableRoutes(Today, Today, default).Wait().Single().Tours.Single(tour => tour.Identifier == "T-101").Status;
            Assert.Equal(RouteStatusDto.InProgress, StatusInList());

            starter.StopRoute("T-101", "ACME", null).Wait();
            starter.StopRoute("T-101", "ACME", null).Wait();
            Assert.Equal(RouteStatusDto.Done, StatusInList());
        }

        [Fact]
        public void CompletedAssignmentsAndLocationsArriveAndAreKept()
        {
            SignIn();
            var done = DateTimeOffset.UtcNow;
            var answers = new AnswersDto("delivery", new List<Answer> { new MultipleChoiceAnswer("outcome", new List<string> { "delivered" }) });
            Api.CompleteAssignments("T-100", "ACME", new List<CompletedStopDto>
            {
                new CompletedStopDto { Id = "T-100-S1", CompletedAssignments = new List<CompletedAssignmentDto> { new CompletedAssignmentDto("T-100-S1-D", done, null, answers) } }
            }, default).Wait();
            Api.SendCourierLocations("T-100", "ACME", new List<CapturedGeolocationDto>
            {
                new CapturedGeolocationDto { CaptureMoment = done, Latitude = 52.0894, Longitude = 5.1202 }
            }, default).Wait();

            var stop = Api.GetRouteDetails("T-100", "ACME", default).Wait().Tour.Single(location => location.Identifier == "T-100-S1");
            Assert.True(stop.Assignments.Single().Completed);
            Assert.Equal(done, stop.CompletionTime);
            var kept = _server.Kept("courier.json")["posted"];
            Assert.Equal("delivered", (string)kept["answers"]["T-100/T-100-S1-D"]["answers"][0]["values"][0]);
            Assert.Equal(52.0894, (double)kept["locations"].AsArray().Last()["body"]["latitude"]);
            Assert.Equal(HttpStatusCode.BadRequest, StatusOf(() => Api.Arrive("T-100", "ACME",
                new List<ArrivalDto> { new ArrivalDto { Id = "T-100-nowhere", ArrivalTime = done } }, default).Wait()));
        }
    }
}
