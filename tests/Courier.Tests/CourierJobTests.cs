/*
 * Plays a courier's workday through the app's view models on the shared CourierAppFixture, one
 * step per test, run in declaration order by DeclarationOrder. Each test calls First with the step
 * it builds on, and First runs that step only if it is not yet in the static Done set. This way a
 * single test run alone replays the chain before it. Steps hand their results on through static
 * fields, and the static Screens stack mimics the views: Show deactivates the top page and
 * activates the new one, and Back does the reverse. Activation, subscriptions and setup that must
 * be ordered with the app run on the fixture's Main scheduler through OnMain, Await and Next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Courier.Factory.ViewModel.Interfaces;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Survey;
using Courier.Models.Synchronisation;
using Courier.Models.Util;
using Courier.Resources;
using Courier.Services.RouteServices.Interfaces;
using Courier.Storage.Interfaces;
using Courier.ViewModels;
using Courier.ViewModels.RouteItemDetails;
using Courier.ViewModels.Survey;
using Courier.ViewModels.Survey.Advanced.Question;
using Courier.ViewModels.Survey.Basic.Question;
using DynamicData;
using EvriNor.Mobile.Scan.Models;
using EvriNor.Mobile.Scan.Services.Interfaces;
using ReactiveUI;
using Splat;
using Survey.Models.Basic.Question;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace Courier.Tests
{
    /// <summary>
    /// A courier's day, one job a test, driving the view models as the app resolves them and as the
    /// Android views use them (the commands they bind, the navigation args they pass on), against
    /// the back-end stand-in. Each job picks up where the one before it left off, and runs the jobs
    /// before it first when run alone. The driver works for ACME and NORD and takes NORD's short
    /// route T-200: one delivery stop and the end location.
    /// </summary>
    [Collection("app")]
    [TestCaseOrderer("Courier.Tests.DeclarationOrder", "Courier.Tests")]
    public class CourierJobTests
    {
        /// <summary>
        /// The route, company and first stop that the scenario works on. The assertions below
        /// expect the server to list them under these ids.
        /// </summary>
        private const string RouteId = "T-200";
        private const string CompanyId = "NORD";
        private const string StopId = "T-200-S1";

        /// <summary>
        /// The upper bound for each wait. Once it passes, the wait fails with a TimeoutException.
        /// </summary>
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(20);
        /// <summary>
        /// Names of the steps already run in this process. It is static because xUnit creates a new
        /// class instance for each test, and the set has to outlive them.
        /// </summary>
        private static readonly HashSet<string> Done = new HashSet<string>();
        /// <summary>
        /// The pages shown so far, with the top page first, each paired with the handle its
        /// activation returned. Disposing the handle deactivates the page.
        /// </summary>
        private static readonly Stack<(IActivatableViewModel Page, IDisposable Shown)> Screens = new Stack<(IActivatableViewModel, IDisposable)>();

        /// <summary>
        /// Results that one step hands on to a later one. They are static for the same reason as
        /// Done, and stay null until the step that sets them has run.
        /// </summary>
        private static RoutePreparationArgs _preparation;
        private static RouteItemDetailsArgs _stop;
        private static ArrivalArgs _arrival;
        private static ArrivalViewModel _arrivalPage;
        private static SurveyViewModel _survey;
        private static RouteItemDetailsArgs _driving;
        private static SynchronisationArgs _synchronisation;

        private readonly CourierAppFixture _app;

        public CourierJobTests(CourierAppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Resolved on each use, so it always reflects whatever the app has registered at that
        /// moment.
        /// </summary>
        private static IViewModelsFactory Factory => Locator.Current.GetService<IViewModelsFactory>();

        [Fact]
        public void ResetAForgottenPassword()
        {
            // With no argument, this step depends on no step before it.
            First();
            // The page is created on Main and its ForgotPasswordCommand is read there at once.
            // This lets the command present before the page is set up be told apart from the one
            // installed later.
            var (login, placeholder) = OnMain(() =>
            {
                var page = Factory.CreateLoginViewModel();
                return (page, page.ForgotPasswordCommand);
            });
            login.Username = "driver@example.com";
            // Waits until ForgotPasswordCommand differs from that first one, then executes the new
            // command and waits for it to finish.
            Await(Await(login.WhenAnyValue(x => x.ForgotPasswordCommand), command => command != placeholder).Execute());
            // The command has to navigate to a reset page that is prefilled with the username
            // typed on the login page.
            var reset = Assert.IsType<PasswordResetViewModel>(LastShown());
            Assert.Equal("driver@example.com", reset.Username);

            // The view binds the page's command, which is in place once the page is set up.
            Assert.True(Await(reset.WhenAnyValue(x => x.ResetPasswordCommand).SelectMany(command => command.Execute()), sent => sent));
            reset.Username = "nobody@example.com";
            // Next subscribes before the failing execution below, so the error message that
            // execution raises is not missed.
            var error = Next(reset.ExceptionService.ErrorMessages);
            // An unknown user makes the command return false and report the invalid-username
            // message.
            Assert.False(Await(reset.ResetPasswordCommand.Execute()));
            Assert.Equal(AppResources.InvalidUsernameErrorMessage, Await(error));
        }

        [Fact]
        public void SignIn()
        {
            First();
            var login = Factory.CreateLoginViewModel();
            var usernames = new List<string>();
            // Collects every value WhenAnyValue emits, starting with the initial null.
            login.WhenAnyValue(x => x.Username).Subscribe(usernames.Add);
            // The CanExecute of whichever LoginCommand is current. With no username and no
            // password it has to be false.
            var canSignIn = login.WhenAnyObservable(x => x.LoginCommand.CanExecute);
            Await(canSignIn, can => !can);

            login.Username = "driver@example.com";
            // Exactly two values: the initial null and the one change made.
            Assert.Equal(new[] { null, "driver@example.com" }, usernames);
            // Both an empty password and a whitespace-only password have to keep sign-in disabled.
            foreach (var password in new[] { "", "   " })
            {
                login.Password = password;
                Assert.False(Await(canSignIn));
            }

            login.Password = "driver123";
            // Waits for the first true value rather than for the first value, which may still be
            // the old false.
            Await(canSignIn, can => can);
            Await(login.LoginCommand.Execute());
            // Pages replays every navigation, so this wait also succeeds if the main page was
            // asked for before the wait began.
            Await(_app.Navigation.Pages, page => page == typeof(MainViewModel));
            // Sign-in also has to have stored the user, with the name the server returned.
            Assert.Equal("Test Driver", Await(Locator.Current.GetService<IUserStorage>().Get()).Name);
        }

        [Fact]
        public void ListAvailableRoutesAndPickOne()
        {
            First(SignIn);
            var main = new MainViewModel();
            // Answers yes to each confirmation the main page asks for through its interaction.
            main.Interaction.RegisterHandler(confirmation => confirmation.SetOutput(true));
            Assert.IsType<AvailableRoutesArgs>(Await(main.Init()));

            var routes = Show(main.CreateAvailableRoutesViewModel());
            // Waits for the first snapshot of the list that contains T-200, rather than for the
            // first snapshot of any kind.
            var listed = Await(routes.RouteViewModels.ToCollection(), list => list.Any(item => item.Id == RouteId));
            // The server has to offer exactly these three routes. They are sorted because the list
            // order is not what is being checked.
            Assert.Equal(new[] { "T-100", "T-101", RouteId }, listed.Select(route => route.Id).OrderBy(id => id));

            var route = listed.Single(item => item.Id == RouteId);
            Assert.Equal(CompanyId, route.CompanyId);
            // The overview command returns the preparation args, which are kept for
            // PrepareAndStartTheRoute.
            _preparation = Await(route.ShowRouteOverviewCommand.Execute());
            Assert.Equal(RouteId, _preparation.RouteDescription.Id);
            Assert.IsType<RoutePreparationViewModel>(LastShown());
        }

        [Fact]
        public void PrepareAndStartTheRoute()
        {
            First(ListAvailableRoutesAndPickOne);
            var preparation = Show(new RoutePreparationViewModel(_preparation.RouteDescription));
            Assert.Null(Await(preparation.Init()));
            // TotalStops is a string. The value 2 counts the delivery stop and the end location.
            Await(preparation.WhenAnyValue(x => x.TotalStops), stops => stops == "2");
            Assert.Equal(RouteStatus.Available, preparation.Status);

            // The route asks for its start survey first, the vehicle check. It goes on to a service
            // page from a whole 500000 km on (Data/courier.json), so this reading ends it.
            var check = Assert.IsType<SurveyArgs>(Await(preparation.StartContinueDrivingCommand.Execute()));
            Assert.Equal("vehicle-check", check.SurveyId);
            // Built from the returned args, as the survey page does.
            var survey = Show(new SurveyViewModel(check.RouteId, check.CompanyId, check.SurveyId, check.CallerId, check.Context));
            // The check page holds one boolean question and one number question. Question throws
            // unless each type appears exactly once.
            var page = Page(survey, "check");
            Question<BooleanViewModel>(page).Input = true;
            Question<NumberViewModel>(page).InputBinding = 48213;
            // Subscribed before confirming, so the survey's closing navigation is caught.
            var closed = Next(survey.Navigate);
            Await(page.ConfirmCommand.Execute());
            Assert.IsType<NavigateBack>(Await(closed));

            // Back on the preparation, the answers start the route.
            var started = Next(preparation.Navigate);
            // Deactivates the survey and reactivates the preparation page, whose navigation to
            // driving is then caught by started.
            Back();
            var driving = Assert.IsType<RouteItemDetailsArgs>(Await(started));
            // The driving args name the route and no stop.
            Assert.Equal((RouteId, null), (driving.RouteId, driving.StopId));
            Await(preparation.WhenAnyValue(x => x.Status), status => status == RouteStatus.Driving);
            // The driving service has to hold this route now.
            Assert.Equal(RouteId, Await(Locator.Current.GetService<IDrivingService>().Route).RouteDescription.Id);
            // Polls the server's saved state until a start has been recorded. Exactly one start
            // has to exist, for the route's start location.
            var kept = _app.Posted(posted => posted["starts"] != null);
            Assert.Equal("T-200-start", (string)kept["starts"].AsArray().Single()["body"]["identifier"]);
        }

        [Fact]
        public void FinishASurveyAgainAfterItsAnswersWereNotSaved()
        {
            First(PrepareAndStartTheRoute);
            var storage = new FullAnswersStorage();
            // Opens the vehicle-check survey again for the route's start location, with the
            // storage double injected; its first save fails with an IOException.
            var survey = Show(new SurveyViewModel(RouteId, CompanyId, "vehicle-check", RouteId,
                StartLocationContext.FromStartLocation(RouteId, CompanyId, null), answersStorage: storage));
            var page = Page(survey, "check");
            Question<BooleanViewModel>(page).Input = true;
            Question<NumberViewModel>(page).InputBinding = 48213;
            // The failed save has to surface as the generic unknown-error message. The survey
            // stays open, so it can be confirmed again below.
            var error = Next(survey.ExceptionService.ErrorMessages);
            Await(page.ConfirmCommand.Execute());
            Assert.Equal(AppResources.UnknownErrorMessage, Await(error));

            // Once there is room again, finishing saves the answers and closes the survey.
            var closed = Next(survey.Navigate);
            Await(page.ConfirmCommand.Execute());
            Assert.IsType<NavigateBack>(Await(closed));
            // Only the second save got through, so Saved holds these answers.
            Assert.Equal("vehicle-check", storage.Saved.SurveyId);
            Back();
        }

        [Fact]
        public void SeeTheStops()
        {
            First(PrepareAndStartTheRoute);
            var stops = Show(new StopsViewModel(RouteId, CompanyId));
            // Waits for the first non-empty snapshot of the stops.
            var listed = Await(stops.StopViewModels.ToCollection(), list => list.Count > 0);
            // The order matters: the delivery stop comes first, then the end location T-200-E.
            Assert.Equal(new[] { StopId, "T-200-E" }, listed.Select(stop => stop.Id));
            // The first stop, not yet visited, has to be marked as the next one.
            Assert.True(((StopViewModel)listed.First()).IsNext);

            // Its details args are kept for ArriveAtAStop.
            _stop = Await(((StopViewModel)listed.First()).ShowDetailsCommand.Execute());
            Assert.Equal(StopId, _stop.StopId);
            Assert.IsType<RouteItemDetailsViewModel>(LastShown());
        }

        [Fact]
        public void ArriveAtAStop()
        {
            First(SeeTheStops);
            var details = Show(new RouteItemDetailsViewModel(_stop.RouteId, _stop.CompanyId, _stop.StopId));
            Assert.Null(Await(details.Init()).Item2);
            // The details load asynchronously, so this waits until they are the stop kind.
            Await(details.WhenAnyValue(x => x.RouteItemViewModel), item => item is StopDetailsViewModel);

            // Arrival has to be possible before any position is known. After arriving, it has to
            // be no longer possible.
            Await(details.ArrivalCommand.CanExecute, can => can);
            // Reports a position before arriving, the way the device would, so the arrival posted
            // to the server carries it.
            _app.Device.Report(52.5076, 13.3904);
            _arrival = Assert.IsType<ArrivalArgs>(Await(details.ArrivalCommand.Execute()));
            Assert.Equal((StopId, false), (_arrival.StopId, _arrival.Grouped));
            Assert.IsType<ArrivalViewModel>(LastShown());
            Assert.False(Await(details.ArrivalCommand.CanExecute));
            // Exactly one arrival has to be posted, carrying the stop id and the reported
            // latitude.
            var kept = _app.Posted(posted => posted["arrivals"] != null)["arrivals"].AsArray().Single()["body"];
            Assert.Equal((StopId, 52.5076), ((string)kept["identifier"], (double)kept["capturedGeolocation"]["latitude"]));
        }

        [Fact]
        public void ScanABarcodeAnswer()
        {
            First(ArriveAtAStop);
            // Kept in _arrivalPage so that FillTheSurveyPagesOfTheStop can watch its navigation
            // and its completion.
            var arrival = _arrivalPage = Show(new ArrivalViewModel(_arrival.RouteId, _arrival.CompanyId, _arrival.StopId, _arrival.IsForDriving));
            Await(arrival.WhenAnyObservable(x => x.CompleteStopCommand.CanExecute), can => can);
            // Completing the stop first asks for the delivery survey, with the stop as its caller.
            var delivery = Assert.IsType<SurveyArgs>(Await(arrival.CompleteStopCommand.Execute()));
            Assert.Equal(("delivery", StopId), (delivery.SurveyId, delivery.CallerId));
            _survey = Show(new SurveyViewModel(delivery.RouteId, delivery.CompanyId, delivery.SurveyId, delivery.CallerId, delivery.Context));
            // The survey opens on its scan page, which holds exactly one barcode question.
            var barcode = Question<BarcodeViewModel>(Page(_survey, "scan"));

            var scanning = barcode.ScanningViewModel;
            // ScanCommand shows the question's own scanning page and returns args that name the
            // question as the caller.
            Assert.Equal(barcode.Id, Await(barcode.ScanCommand.Execute()).CallerId);
            Assert.Same(scanning, LastShown());
            var scanner = new Scanner();
            // Registered before the scanning page is activated.
            Locator.CurrentMutable.RegisterConstant<IScanService>(scanner);
            Show(scanning);
            // The survey's barcode question takes codes of 1 to 20 characters (Data/courier.json).
            scanner.Tags.OnNext(new PhysicalTag("NF901", PhysicalTagType.Barcode));
            // The scanned code has to reach both the question's input and the scanning page's list
            // of scanned codes.
            Await(barcode.WhenAnyValue(x => x.Input), input => input == "NF901");
            Assert.Equal(new[] { "NF901" }, scanning.Scanned);
            Back();
        }

        [Fact]
        public void FillTheSurveyPagesOfTheStop()
        {
            First(ScanABarcodeAnswer);
            // Confirms the scan page that ScanABarcodeAnswer left filled in. The survey then shows
            // the outcome page on top.
            Await(Page(_survey, "scan").ConfirmCommand.Execute());
            var outcome = Page(_survey, "outcome");
            // Qualified by namespace to pick the basic question's view model.
            var choice = Question<Courier.ViewModels.Survey.Basic.Question.MultipleChoiceViewModel>(outcome);
            // Input takes the list of chosen options, here only the one with the id delivered.
            choice.Input = choice.Options.Where(option => option.Id == "delivered").ToList();
            Await(outcome.ConfirmCommand.Execute());

            // The camera screen hands its photo to the question as the survey page does.
            var proof = Page(_survey, "proof");
            // These four bytes are the whole photo, which is why the server is later expected to
            // keep a resource of length 4.
            Question<PhotoViewModel>(proof).Input = new[] { new FileResult(PhotoViewModel.DefaultPhotoName, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }) };
            var closed = Next(_survey.Navigate);
            Await(proof.ConfirmCommand.Execute());
            Assert.IsType<NavigateBack>(Await(closed));

            // Back on the arrival, the answers complete the stop and the driving goes on.
            var next = Next(_arrivalPage.Navigate);
            Back();
            _driving = Assert.IsType<RouteItemDetailsArgs>(Await(next));
            // The next driving args name no stop.
            Assert.Null(_driving.StopId);
            // The arrival page also has to mark the stop as completed.
            Await(_arrivalPage.WhenAnyValue(x => x.Completed), completed => completed);
        }

        [Fact]
        public void FinishTheRoute()
        {
            First(FillTheSurveyPagesOfTheStop);
            var driving = Show(new RouteItemDetailsViewModel(_driving.RouteId, _driving.CompanyId, _driving.StopId));
            // Waits until the details resolve to the end location.
            Await(driving.WhenAnyValue(x => x.Parameters), parameters => parameters?.Id == "T-200-E");
            Await(driving.CompleteStopCommand.CanExecute, can => can);

            // Completing the end location finishes the route and leads to synchronising the
            // finished route.
            _synchronisation = Assert.IsType<SynchronisationArgs>(Await(driving.CompleteStopCommand.Execute()));
            var finished = Assert.IsType<RouteFinishSyncParams>(_synchronisation.Parameters);
            Assert.Equal((RouteId, CompanyId), (finished.RouteId, finished.CompanyId));
            // The driving service has to hold no route any more.
            Assert.Null(Await(Locator.Current.GetService<IDrivingService>().Route));
            Assert.IsType<SynchronisationViewModel>(LastShown());
        }

        [Fact]
        public void SynchroniseWhatWasCompleted()
        {
            First(FinishTheRoute);
            var synchronisation = Show(new SynchronisationViewModel(_synchronisation.Parameters));
            // Subscribed before synchronisation succeeds, because the page then navigates on to
            // the route finish.
            var routeFinish = Next(synchronisation.Navigate);
            Await(synchronisation.SynchronisationService.WhenAnyValue(x => x.State), state => state == SynchronisationState.SyncSucceeded);
            var finished = Assert.IsType<RouteFinishArgs>(Await(routeFinish));
            Assert.IsType<RouteFinishViewModel>(LastShown());

            // Reads the route back through the app's API client. The delivery stop's single
            // assignment has to be completed, and the route done.
            var route = Await(Locator.Current.GetService<Courier.IEvrinorApi>().GetRouteDetails(RouteId, CompanyId, default));
            Assert.True(route.Tour.Single(stop => stop.Identifier == StopId).Assignments.Single().Completed);
            Assert.Equal(Courier.Dto.RouteStatusDto.Done, route.Summary.Status);
            // Waits until both the photo resource and the location have been posted.
            var kept = _app.Posted(posted => posted["resources"] != null && posted["locations"] != null);
            Assert.Equal(13.3904, (double)kept["locations"].AsArray().Single()["body"]["longitude"]);
            // The stop's answers are kept under a key made of the route id and T-200-S1-D.
            var answers = kept["answers"][RouteId + "/T-200-S1-D"]["answers"].AsArray();
            Assert.Equal("NF901", (string)answers.Single(answer => (string)answer["id"] == "parcel-barcode")["value"]);
            var photo = kept["resources"].AsArray().Single();
            Assert.Equal(4, (int)photo["length"]);
            // The photo answer refers to the uploaded resource by its id.
            Assert.Equal((string)photo["resourceId"], (string)answers.Single(answer => (string)answer["id"] == "proof-photo")["values"][0]["uid"]);

            // The route finish screen takes the courier's rating, once it is set up, and returns to
            // the main screen.
            var (finish, placeholder) = OnMain(() =>
            {
                var page = new RouteFinishViewModel(finished.RouteId, finished.CompanyId);
                return (page, page.CompleteRouteCommand);
            });
            Show(finish);
            finish.Rating = 4;
            // The posted feedback has to carry this message without its surrounding spaces.
            finish.Message = " Smooth ";
            Await(finish.WhenAnyValue(x => x.CompleteRouteCommand), command => command != placeholder);
            Await(finish.CompleteRouteCommand.Execute());
            // The app counts stars from 0, the server from 1.
            var feedback = _app.Posted(posted => posted["feedback"] != null)["feedback"].AsArray().Single()["body"];
            Assert.Equal((5, "Smooth"), ((int)feedback["rating"], (string)feedback["text"]));
            // Finishing has to navigate back to the main page.
            Assert.Equal(typeof(MainViewModel), _app.Navigation.Last.Page);
        }

        [Fact]
        public void LogOut()
        {
            First(SignIn);
            // Builds the routes page from a new main page, without calling Init.
            var routes = Show(new MainViewModel().CreateAvailableRoutesViewModel());
            // The routes screen answers the logout confirmation, here with yes.
            routes.LogoutInteraction.RegisterHandler(confirmation => confirmation.SetOutput(true));
            // Waits for the menu to be created.
            var menu = Await(routes.WhenAnyValue(x => x.MenuViewModel), page => page != null);
            // Subscribed before logging out, so the OnLogout signal is caught.
            var loggedOut = Next(routes.OnLogout);

            Await(menu.LogoutCommand.Execute());
            Await(loggedOut);
            Await(_app.Navigation.Pages, page => page == typeof(LoginViewModel));
            // The stored user is gone, so reading it throws KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => Await(Locator.Current.GetService<IUserStorage>().Get()));
            // The auth service has to report no current email.
            Assert.Null(Locator.Current.GetService<EvriNor.Mobile.Core.Services.Interfaces.IFirebaseAuthService>().CurrentUserEmail);
        }

        /// <summary>
        /// Marks the calling job done, after running the job it follows if that has not run yet.
        /// </summary>
        private void First(Action previous = null, [CallerMemberName] string job = null)
        {
            // Checks Done by the previous step's method name, which is the name CallerMemberName
            // records for that step. For example, SeeTheStops run alone calls
            // PrepareAndStartTheRoute, then ListAvailableRoutesAndPickOne, then SignIn. SignIn's
            // body runs first and the others follow in chain order, while steps already in Done
            // are skipped.
            if (previous != null && !Done.Contains(previous.Method.Name))
            {
                previous();
            }

            Done.Add(job);
        }

        /// <summary>
        /// Shows a page as the views do: the one it covers is deactivated, it is activated.
        /// </summary>
        private static T Show<T>(T page)
            where T : IActivatableViewModel
        {
            // Deactivates the current top page on Main before the new page is activated there, and
            // keeps the new page's handle for its later deactivation.
            if (Screens.Count > 0)
            {
                OnMain(Screens.Peek().Shown.Dispose);
            }

            Screens.Push((page, OnMain(page.Activator.Activate)));
            return page;
        }

        private static void Back()
        {
            // Deactivates and drops the top page, then pushes the page under it back with a new
            // activation handle. It throws if fewer than two pages are on the stack.
            OnMain(Screens.Pop().Shown.Dispose);
            var (page, _) = Screens.Pop();
            Screens.Push((page, OnMain(page.Activator.Activate)));
        }

        /// <summary>
        /// The view model passed with the last navigation, or null if none was passed.
        /// </summary>
        private object LastShown() => _app.Navigation.Last.ViewModel;

        /// <summary>
        /// The survey's page on top, which must be the one named.
        /// </summary>
        private static SurveyPageViewModel Page(SurveyViewModel survey, string pageId)
        {
            // Waits for the survey service, then takes its last presentation as the page on top.
            // The cast throws if that presentation is not a survey page.
            var page = (SurveyPageViewModel)Await(survey.WhenAnyValue(x => x.SurveyService), service => service != null)
                .GetPresentations().Last();
            Assert.Equal(pageId, page.SurveyPageService.Page.Id);
            return page;
        }

        /// <summary>
        /// Single throws unless exactly one component of type T is on the page.
        /// </summary>
        private static T Question<T>(SurveyPageViewModel page) => page.SurveyPageService.Components.OfType<T>().Single();

        /// <summary>
        /// Listens on the main thread, as the views do, so that no change made there slips by.
        /// </summary>
        private static T Await<T>(IObservable<T> source, Func<T, bool> until = null) =>
            source.SubscribeOn(CourierAppFixture.Main).FirstAsync(until ?? (_ => true)).Timeout(Patience).Wait();

        /// <summary>
        /// Runs the work on Main and blocks the calling thread until it is done, so it has to be
        /// called from outside Main.
        /// </summary>
        private static T OnMain<T>(Func<T> work) => Observable.Start(work, CourierAppFixture.Main).Wait();

        private static void OnMain(Action work) => Observable.Start(work, CourierAppFixture.Main).Wait();

        /// <summary>
        /// The next value of a stream that does not replay, listened to from now on.
        /// </summary>
        private static IObservable<T> Next<T>(IObservable<T> source)
        {
            // Replay keeps the single value for a later subscriber. Connecting on Main starts
            // listening now, before the action that raises the value.
            var next = source.FirstAsync().Replay();
            OnMain(() => next.Connect());
            return next;
        }
    }

    /// <summary>
    /// Runs a class's tests in the order they are written.
    /// </summary>
    public class DeclarationOrder : ITestCaseOrderer
    {
        /// <summary>
        /// Sorts by each test method's metadata token, which follows the order the methods appear
        /// in the class.
        /// </summary>
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases)
            where TTestCase : ITestCase =>
            testCases.OrderBy(testCase => testCase.TestMethod.TestClass.Class.ToRuntimeType()
                .GetMethod(testCase.TestMethod.Method.Name).MetadataToken);
    }
}
