/*
 * Drives the app through scripted commands that tap, type, draw or wait with "until". The scripts
 * are built as growing prefixes: log in and claim a route, then open the first stop, then pick the
 * first reporter choice and reach the text question. Each test appends its own steps and checks
 * the text the app wrote once the awaited text shows.
 */
using System.Linq;
using Xunit;

namespace EvrinorDroid.Tests
{
    /// <summary>
    /// A stop of the demo domain and its parcels' questionnaires, as the driver goes through them.
    /// </summary>
    public partial class AppStartTests
    {
        /// <summary>Logs in on the demo domain and claims a route of Utrecht.</summary>
        private static readonly string[] ToAClaimedRoute =
        {
            "type login_username driver@example.com",
            "type login_password driver123",
            "type login_domain demo",
            "tap login_button",
            "until service_centre_item#2",
            "tap service_centre_item#2",
            "until available_route_item",
            "tap available_route_item"
        };

        /// <summary>
        /// Concat reads ToAClaimedRoute while the statics initialise in textual order, so this
        /// field must stay below the array it extends, or it would read null.
        /// </summary>
        private static readonly string[] ToTheFirstStop = ToAClaimedRoute.Concat(new[]
        {
            "until route_item",
            "tap route_item",
            "until parcel_item"
        }).ToArray();

        /// <summary>
        /// The first reporter choice leads to a text question, and the script waits for its field
        /// before any test types.
        /// </summary>
        private static readonly string[] ToTheReceiversName = ToTheFirstStop.Concat(new[]
        {
            "tap parcel_item",
            "until reporter_choice",
            "tap reporter_choice",
            "tap reporter_next",
            "until stringedittext"
        }).ToArray();

        [Fact]
        public void ARequiredTextAnswerLeftEmptyKeepsNextDisabled()
        {
            // With the field still empty, the first tap is logged as disabled; after typing, the
            // second tap moves on, and the run ends once the "Handtekening" question shows.
            var output = RunAppUntil("reporter_description TextView \"Handtekening\"", ToTheReceiversName.Concat(new[]
            {
                "tap reporter_next#2",
                "type stringedittext Jansen",
                "tap reporter_next#2"
            }).ToArray());

            Assert.Contains("reporter_next#2 is disabled", output);
        }

        [Fact]
        public void TheSummaryListsTheAnswersAndATapOpensItsQuestion()
        {
            // After the signature the summary shows; tapping its first answer reopens that
            // question, and choice five leads on to the return-reason question.
            var output = RunAppUntil("Reden retour?", ToTheReceiversName.Concat(new[]
            {
                "type stringedittext Jansen",
                "tap reporter_next#2",
                "until signaturePad",
                "draw signaturePad",
                "tap reporter_next",
                "until reporter_answer_item#3",
                "tap reporter_answer_item",
                "tap reporter_choice#5",
                "tap reporter_next"
            }).ToArray());

            Assert.Contains("TextView \"Afgeleverd\"", output);
            Assert.Contains("TextView \"Jansen\"", output);
            Assert.Contains("TextView \"Handtekening gezet\"", output);
            Assert.Contains("Reden retour?", output);
        }

        [Fact]
        public void AStopWithUnansweredParcelsIsNotDeliveredByStopDone()
        {
            // Tapping stop_done as soon as the parcels are listed leaves every parcel unanswered.
            var output = RunAppUntil("stop_done is disabled", ToTheFirstStop.Append("tap stop_done").ToArray());

            Assert.Contains("stop_done is disabled", output);
        }
    }
}
