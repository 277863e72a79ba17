/*
 * Drives the courier app end to end through its host runner: each test signs in, starts the first
 * route and then taps, types, sets positions, picks files and draws by sending text commands on
 * the app's standard input. After each command, Step and WaitForScreen ask for screen dumps until
 * one shows the expected text, so a test moves on only once the app has reached that screen. What
 * the app sent to the back-end is read afterwards through Posted, which polls the server's saved
 * JSON until a predicate holds. Uploaded then joins survey answers to their uploaded files through
 * the answers' uid and the resources' resourceId.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

namespace CourierDroid.Tests
{
    /// <summary>
    /// A started route driven on the host as a person and the device drive it: taps, a position fix,
    /// the camera, a picked file and a signature stroke, checked on the screen and in what the back-end
    /// stand-in keeps.
    /// </summary>
    public sealed partial class CourierStartTests
    {
        /// <summary>
        /// The main activity's name; WaitForScreen accepts a dump only when it holds this name in
        /// square brackets, so Step only matches text shown by this activity.
        /// </summary>
        private const string Main = "Courier.Droid.Views.MainActivity";

        [Fact]
        public void DrivingAStopReportsTheArrivalAndUploadsEachFileOfTheSurvey()
        {
            // Leaves the app on the first stop's details, where the navigation and arrival buttons
            // are shown.
            SignInAndStartTheRoute();

            Send("tap NavigationButton");
            // Navigation hands off to another app through a view intent with a geo URI that
            // carries the stop's coordinates; the text ends at the opening bracket so that the
            // label which follows may be anything.
            WaitForOutput("[android] another app opens Intent { act=android.intent.action.VIEW dat=geo:0,0?q=52.0894,5.1202(");

            var arrival = ArriveAtTheFirstStop();
            Assert.Contains("ReceiverName TextView \"Bakkerij de Gracht\"", arrival);
            Assert.Contains("UnitsTitle TextView \"Deliver\"", arrival);
            Assert.Contains("TextView \"Start survey\"", arrival);

            // The survey opens on its first page, which asks for the parcels to be scanned.
            Step("tap CompletionButton", "\"Scan the parcels\"");
            // Confirming the first page with no scan is refused; the dialog's positive button
            // closes the message, and the survey is then filled in properly.
            Step("tap SurveyConfirmationButton#2", "\"Please answer all mandatory questions.\"");
            Send("tap android:button1");
            FillTheDeliverySurvey();

            // Waits until the back-end has kept a completion; the arrival posted earlier is in the
            // same saved document.
            var posted = Posted(kept => kept["completions"] != null);
            var location = posted["arrivals"].AsArray().Single()["body"]["capturedGeolocation"];
            // The tuple comparison checks that the arrival carries the exact coordinates set by
            // the location command in ArriveAtTheFirstStop.
            Assert.Equal((52.0894, 5.1202), ((double)location["latitude"], (double)location["longitude"]));
            // Walks from the single completion to the first assignment of its first body entry,
            // where the survey answers are kept.
            var answers = posted["completions"].AsArray().Single()["body"][0]["completedAssignments"][0]["surveyAnswers"]["answers"].AsArray();
            // The photo answer holds a list of values and the signature answer a single value; in
            // each, the uid names the uploaded resource.
            var photo = Uploaded(posted, (string)answers.Single(answer => (string)answer["id"] == "proof-photo")["values"][0]["uid"]);
            var signature = Uploaded(posted, (string)answers.Single(answer => (string)answer["id"] == "signature")["value"]["uid"]);
            Assert.Equal(("photo.jpeg", "drawing.svg"), ((string)photo["filename"], (string)signature["filename"]));
            // A positive length shows that each file was uploaded with content, not just
            // registered.
            Assert.True((int)photo["length"] > 0 && (int)signature["length"] > 0);
        }

        [Fact]
        public void ChangingTheAnswersOfACompletedStopUpdatesOnlyItsAnswers()
        {
            // The picture lives in this test's data folder, which Dispose deletes.
            var picture = Path.Combine(_dataFolder, "door.jpg");
            Directory.CreateDirectory(_dataFolder);
            // Writes a small file of exactly twelve bytes; that count is checked against the
            // upload at the end of the test.
            File.WriteAllBytes(picture, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46, 0xFF, 0xD9 });
            SignInAndStartTheRoute();
            ArriveAtTheFirstStop();
            Step("tap CompletionButton", "\"Scan the parcels\"");
            FillTheDeliverySurvey();

            // The route menu leads to the list of stops, and from there back to the completed
            // stop, which now offers to change its survey.
            Send("tap RouteDetailsMenuButton");
            Step("tap StopsListButton", "HeaderTitle TextView \"Stops\"");
            Step("tap ShowDetailsButton", "\"Change survey\"");
            Step("tap SurveyChangeButton", "\"Scan the parcels\"");
            // A different barcode from the first pass, so the later wait can tell the changed
            // answers apart from the first ones.
            ScanByHand("PARCEL-2");
            Step("tap SurveyConfirmationButton#2", "\"Nobody at home\"");
            // The third option's label is expected on the previous page, and this tap picks it.
            Send("tap MultipleChoiceOptionButton#3");
            Step("tap SurveyConfirmationButton#3", "SurveyPhotoButton");
            Step("tap SurveyPhotoButton", "LibraryButton");
            // The file must be picked before the library button is tapped, because the app then
            // takes whatever file was picked.
            Send("pick " + picture);
            Step("tap LibraryButton", "ConfirmationButton Button \"Use photo\"");
            Step("tap ConfirmationButton", "\"Photo taken\"");
            Send("tap SurveyConfirmationButton#4");

            // Null-conditional steps make the predicate false, rather than throwing, while the
            // answers for that stop key are not kept yet; it holds once the first answer's value
            // is the new barcode.
            var posted = Posted(kept => (string)kept["answers"]?["T-100/T-100-S1-D"]?["answers"]?[0]?["value"] == "PARCEL-2");
            // A single completion shows that the change updated the answers and did not post a
            // second completion.
            Assert.Single(posted["completions"].AsArray());
            var door = posted["answers"]["T-100/T-100-S1-D"]["answers"].AsArray().Single(answer => (string)answer["id"] == "door-photo");
            // Twelve is the size of the file written at the start, so the uploaded door photo is
            // that picked file.
            Assert.Equal(12, (int)Uploaded(posted, (string)door["values"][0]["uid"])["length"]);
        }

        [Fact]
        public void TheDrivenRouteContinuesAfterARestartWithoutSigningIn()
        {
            SignInAndStartTheRoute();

            // Restart leaves the app's data folder in place, so whatever the app kept about the
            // started route remains.
            Restart();
            // After the restart the app goes straight to the main activity and offers to continue
            // the route; no login field is shown.
            var preparation = WaitForScreen(Main, "StartDrivingButton Button \"Continue driving\"");
            Assert.DoesNotContain("Username", preparation);
            // Continuing leads back to the first stop's details.
            Step("tap StartDrivingButton", "TitleText TextView \"Bakkerij de Gracht\"");
        }

        [Fact]
        public void ASecondRouteIsNotStartedWhileOneIsDriven()
        {
            SignInAndStartTheRoute();

            Send("tap RouteDetailsMenuButton");
            // The second route is listed under its own indexed name, and its details button also
            // carries the index #2.
            Step("tap ViewRoutesButton", "RouteName#2 TextView \"Utrecht Oost\"");
            Step("tap ShowDetailsButton#2", "RouteName TextView \"Utrecht Oost\"");
            // Starting a second route is refused with a dialog titled "Route in progress".
            Step("tap StartDrivingButton", "android:title TextView \"Route in progress\"");
        }

        [Fact]
        public void LoggingOutFromTheDrivingMenuLeadsToTheLogin()
        {
            SignInAndStartTheRoute();

            Send("tap RouteDetailsMenuButton");
            // The logout button is hidden until the menu's collapse button is tapped.
            Send("tap CollapseButton");
            Step("tap LogoutButton", "\"Are you sure you want to log out?\"");
            // Confirms the logout dialog; the app then goes back to the login activity.
            Send("tap android:button1");
            WaitForScreen("Courier.Droid.Views.LoginActivity", "Username EditText");
        }

        [Fact]
        public void ARefusedSurveyPageShowsItsMessageOnceAfterAReturnFromTheScanner()
        {
            // The quoted message as it appears in a dump, so it can be counted.
            const string Refused = "\"The scanned barcode is not valid.\"";
            SignInAndStartTheRoute();
            ArriveAtTheFirstStop();
            Step("tap CompletionButton", "\"Scan the parcels\"");
            // The barcode is typed by hand, so the survey gets back its page after the scanner
            // screen closes.
            ScanByHand("PARCEL-1-WITH-A-TOO-LONG-TAG");

            var refused = Step("tap SurveyConfirmationButton#2", Refused);
            // Splitting on the message and skipping the first part leaves one part per occurrence;
            // for a dump that shows the message once, Split gives two parts and Skip(1) leaves
            // one, so Single holds.
            Assert.Single(refused.Split(Refused).Skip(1));
        }

        [Fact]
        public void ACountStartingWithTheDecimalSeparatorIsCutToItsWholePart()
        {
            SignInAndStartTheRoute();
            Send("tap RouteDetailsMenuButton");
            Step("tap StopsListButton", "HeaderTitle TextView \"Stops\"");
            // Opens the second stop instead of the first, so this test needs no arrival at the
            // first stop.
            Step("tap ShowDetailsButton#2", "TitleText TextView \"Boekhandel Bilt\"");
            // The second stop's position, set before tapping Arrived.
            Send("location 52.0938 5.1336");
            // Step returns when the dump shows either the time-window dialog or the survey; only
            // when the survey is not yet there is the dialog confirmed.
            if (!Step("tap ArrivalButton", "android:button1", "\"Start survey\"").Contains("\"Start survey\""))
            {
                Step("tap android:button1", "\"Start survey\"");
            }

            Step("tap CompletionButton", "\"Collect the returns\"");
            // A plain number is kept as typed.
            Step("type EditText 5", "EditText EditText \"5\"");
            // A value that starts with the decimal separator is expected to read "0", the whole
            // part of .5.
            Step("type EditText .5", "EditText EditText \"0\"");
        }

        [Fact]
        public void AReadingStartingWithTheDecimalSeparatorLeavesNoNumber()
        {
            // Signs in without the shared start helper, so the vehicle check's reading field is
            // still empty.
            SignIn();
            Step("tap ShowDetailsButton", "StartDrivingButton Button \"Start driving\"");
            Step("tap StartDrivingButton", "SurveyNumberEditText");
            // The reading field is expected to stay empty, showing only its km hint.
            Step("type SurveyNumberEditText .5", "SurveyNumberEditText AppCompatEditText \"\" hint=\"km\"");
        }

        [Fact]
        public void StoppingTheDrivenRouteEndsIt()
        {
            SignInAndStartTheRoute();

            Send("tap RouteDetailsMenuButton");
            Step("tap StopRouteButton", "android:title TextView \"Stop driving\"");
            // Confirming the stop dialog ends the route, and its status then reads Completed.
            Step("tap android:button1", "StatusText TextView \"Completed\"");
            // Exactly one stop message is kept for the ended route.
            Assert.Single(Posted(kept => kept["stops"] != null)["stops"].AsArray());
        }

        /// <summary>
        /// Signs in, starts the first route of the day and answers its vehicle check, which shows
        /// once; the first stop's details are then on screen.
        /// </summary>
        private void SignInAndStartTheRoute()
        {
            SignIn();
            Step("tap ShowDetailsButton", "StartDrivingButton Button \"Start driving\"");
            // Starting the route opens the vehicle check first, recognised by its number field.
            var check = Step("tap StartDrivingButton", "SurveyNumberEditText");
            // The title must appear exactly once in the dump (see the split count further on in
            // this file).
            Assert.Single(check.Split("TextView \"Vehicle check\"").Skip(1));
            Send("tap SurveyBooleanButton");
            Send("type SurveyNumberEditText 48211");
            // The arrival button is the sign that the check is done and the first stop's screen is
            // showing.
            Step("tap SurveyConfirmationButton#2", "ArrivalButton ScalingImageButton");
        }

        /// <summary>
        /// At the first stop's position, the courier taps Arrived, confirming an arrival outside the
        /// stop's time window (early or late, by the time of day) when asked; the arrival screen is
        /// returned.
        /// </summary>
        private string ArriveAtTheFirstStop()
        {
            // Text that only the arrival screen shows, used both as the wait target and to tell
            // that screen apart from the dialog.
            const string Arrived = "OnSiteInstructions TextView \"Side entrance\"";
            // Sets the device position to the first stop's coordinates before the arrival is
            // reported.
            Send("location 52.0894 5.1202");
            var screen = Step("tap ArrivalButton", "android:button1", Arrived);
            // When the first wait already found the arrival screen, the dialog never appeared and
            // that dump is returned as is.
            return screen.Contains(Arrived) ? screen : Step("tap android:button1", Arrived);
        }

        /// <summary>
        /// Scans a parcel by hand, delivers it to the recipient, takes the photo with the camera and
        /// signs, from the survey's first page back to the next stop.
        /// </summary>
        private void FillTheDeliverySurvey()
        {
            // Scanning fills the first page, so the confirmation after it moves on to the outcome
            // question.
            ScanByHand("PARCEL-1");
            Step("tap SurveyConfirmationButton#2", "\"Delivered to the recipient\"");
            Send("tap MultipleChoiceOptionButton");
            Step("tap SurveyConfirmationButton#3", "SurveyPhotoButton");
            // The photo page first offers the camera button; the camera screen then asks to
            // confirm the picture.
            Step("tap SurveyPhotoButton", "PhotoButton");
            Step("tap PhotoButton", "ConfirmationButton Button \"Use photo\"");
            Step("tap ConfirmationButton", "\"Photo taken\"");
            // The "Draw again" link only shows once a stroke has been drawn, so it confirms the
            // signature was kept.
            Step("draw SignaturePadCanvasView", "SurveyDrawingResetText TextView \"Draw again\"");
            // After the last page the app moves to the next stop, whose title is the wait target.
            Step("tap SurveyConfirmationButton#4", "TitleText TextView \"Boekhandel Bilt\"");
        }

        private void SignIn()
        {
            Launch();
            // Launch only starts the process, so the helper waits for the login screen before
            // typing into it.
            WaitForScreen("Courier.Droid.Views.LoginActivity", "Username EditText");
            Send("type Username courier@example.com");
            Send("type Password courier123");
            Send("tap LoginButton");
            // The route list has loaded once the first route's name shows.
            WaitForScreen(Main, "RouteName TextView \"Utrecht Centrum\"");
        }

        private void ScanByHand(string barcode)
        {
            // The scanner screen offers manual entry; the code is typed and confirmed there.
            Step("tap SurveyBarcodeButton", "ManualButton");
            Send("tap ManualButton");
            Send("type BarcodeEditText " + barcode);
            // Returns once the survey page shows the entered barcode as its scan message.
            Step("tap ConfirmButton", $"SurveyBarcodeMessage TextView \"{barcode}\"");
        }

        /// <summary>
        /// Sends the command and waits until the main screen shows the text; that screen is returned.
        /// </summary>
        private string Step(string command, params string[] shows)
        {
            Send(command);
            // Dumps until any of the given texts shows on the main activity; it throws
            // TimeoutException after ScreenTimeout.
            return WaitForScreen(Main, shows);
        }

        private void WaitForOutput(string text)
        {
            // Checks the whole output collected so far, not only new lines, every 200 ms until the
            // text shows or ScreenTimeout passes.
            for (var deadline = DateTime.UtcNow + ScreenTimeout; !Output().Contains(text); Thread.Sleep(200))
            {
                if (DateTime.UtcNow > deadline)
                {
                    throw new TimeoutException($"the app did not write {text}:{Environment.NewLine}{Output()}");
                }
            }
        }

        /// <summary>
        /// Quits the app as a person does and starts it again.
        /// </summary>
        private void Restart()
        {
            Send("quit");
            // The app must leave within 20 seconds of quit, or the test fails here before
            // launching again.
            Assert.True(_app.WaitForExit(20000));
            _app.Dispose();
            // The collected output is not cleared; WaitForScreen only reads what arrives after its
            // own dump command, so text from the first run does not satisfy it.
            Launch();
        }

        /// <summary>
        /// What the back-end stand-in keeps of what was posted, once it holds what the check wants.
        /// </summary>
        private JsonNode Posted(Func<JsonNode, bool> holds)
        {
            // The back-end keeps its state under the server folder passed to it in the
            // constructor.
            var file = Path.Combine(_dataFolder, "server", "courier.json");
            // Reads the file again every 200 ms, so each check sees the latest state.
            for (var deadline = DateTime.UtcNow + ScreenTimeout; ; Thread.Sleep(200))
            {
                JsonNode posted = null;
                try
                {
                    // A missing file or a partly written one throws, and that read is then treated
                    // as nothing kept yet.
                    posted = JsonNode.Parse(File.ReadAllText(file))["posted"];
                }
                catch (Exception e) when (e is IOException || e is JsonException)
                {
                    // Not written yet, or being written.
                }

                // The predicate only ever sees a non-null posted node.
                if (posted != null && holds(posted))
                {
                    return posted;
                }

                if (DateTime.UtcNow > deadline)
                {
                    // The message shows the last posted state that was read, or nothing if none
                    // could be parsed.
                    throw new TimeoutException("the back-end did not keep what was expected: " + posted?.ToJsonString());
                }
            }
        }

        /// <summary>
        /// Single throws when no resource or more than one has the id, so a missing or duplicated
        /// upload fails the test.
        /// </summary>
        private static JsonNode Uploaded(JsonNode posted, string resourceId) =>
            posted["resources"].AsArray().Single(resource => (string)resource["resourceId"] == resourceId);
    }
}
