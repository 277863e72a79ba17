/*
 * Walks a three-page delivery survey through SurveyService with answers fed in by Presentations. A
 * submit on the start page moves to "adult" or "minor" by the age condition, and a second submit
 * finishes the survey and publishes its answers on Finished. Further tests cover first-page
 * decisions read from the context, a page answer winning over a context value, and a mandatory
 * question that blocks the page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Survey.Exception;
using Survey.Models.Basic;
using Survey.Models.Basic.Condition;
using Survey.Models.Basic.Condition.Factory;
using Survey.Models.Basic.Question;
using Survey.Services;
using Xunit;

namespace Survey.Tests
{
    public class SurveyTests
    {
        /// <summary>
        /// Passes the id as both of the first two Page arguments and null as the fourth.
        /// </summary>
        private static Page Page(string id, IReadOnlyCollection<NavigationDecision> decisions, string next,
            params Component[] components) => new(id, id, components, null, decisions, next);

        // start asks the age; 18 and over goes to "adult", else to the default "minor". Both end
        // the survey; "adult" holds its question inside a list.
        private static Models.Basic.Survey Survey(IReadOnlyCollection<NavigationDecision> firstPageDecisions = null) =>
            new("delivery", new[]
            {
                Page("start", new[]
                {
                    new NavigationDecision(
                        ConstantConditionFactory.CreateNumberCondition("age", ComparableOperator.GreaterOrEqual, 18), "adult")
                }, "minor", new Label("How old?"), new Number("age", true, null, null, 0, 130, null)),
                Page("adult", null, null, new List(new Component[] { new Text("id", true, null, null, null, null) })),
                Page("minor", null, null, new Text("guardian", false, null, null, null, null))
            }.ToDictionary(page => page.Id), "start", firstPageDecisions);

        /// <summary>
        /// The last presentation is taken as the page now shown. The cast only works with the
        /// Presentations factory.
        /// </summary>
        private static PagePresentation Last(SurveyService service) =>
            (PagePresentation)service.GetPresentations().Last();

        [Theory]
        [InlineData(20.0, "adult")]
        [InlineData(12.0, "minor")]
        public async Task Pages_are_walked_by_their_conditions_until_the_survey_is_finished(double age, string next)
        {
            // "id" is only read when the adult page is shown.
            var answers = new Dictionary<string, object> { ["age"] = age, ["id"] = "AB12" };
            using var service = new SurveyService(Survey(), new Presentations(answers), new Dictionary<string, object>());
            // Subscribed before any Submit so a completion raised during the second Submit is not
            // missed.
            var finished = service.Finished.FirstAsync().ToTask();

            // Age 20.0 meets GreaterOrEqual 18 and goes to "adult"; 12.0 falls through to the
            // default "minor".
            await Last(service).Service.Submit();
            Assert.Equal(new[] { "start", next }, service.GetPageIds());

            // Neither target page has decisions or a next id, and this submit is expected to
            // finish the survey.
            await Last(service).Service.Submit();
            var result = await finished;
            Assert.Equal("delivery", result.Id);
            Assert.Equal(age, result.Answers.Single(answer => answer.Id == "age").Value);
            if (next == "adult")
                Assert.Equal("AB12", result.Answers.Single(answer => answer.Id == "id").Value);

            // Discard after finishing is expected to reset the page history to the start page
            // alone.
            await Last(service).Service.Discard();
            Assert.Equal(new[] { "start" }, service.GetPageIds());
        }

        [Fact]
        public void First_page_decisions_choose_the_opening_page_from_the_context()
        {
            var decisions = new[]
            {
                new NavigationDecision(ConstantConditionFactory.CreateBooleanCondition("known", BinaryOperator.Equal, true), "adult")
            };
            // The page answers are empty. Only the context sets "known", which makes the decision
            // send the survey straight to "adult".
            using var service = new SurveyService(Survey(decisions), new Presentations(new Dictionary<string, object>()),
                new Dictionary<string, object> { ["known"] = true });

            Assert.Equal(new[] { "adult" }, service.GetPageIds());
        }

        [Fact]
        public async Task An_answer_to_a_question_the_context_prefills_takes_precedence_on_the_next_page()
        {
            // The page says 20.0 while the context says 12.0. Reaching "adult" shows the page
            // answer is the one the condition reads.
            using var service = new SurveyService(Survey(), new Presentations(new Dictionary<string, object> { ["age"] = 20.0 }),
                new Dictionary<string, object> { ["age"] = 12.0 });

            await Last(service).Service.Submit();

            Assert.Equal(new[] { "start", "adult" }, service.GetPageIds());
        }

        [Fact]
        public async Task A_mandatory_question_left_empty_is_refused_and_the_page_stays()
        {
            // Only age is answered, so the adult page's mandatory "id" stays empty.
            using var service = new SurveyService(Survey(), new Presentations(new Dictionary<string, object> { ["age"] = 30.0 }),
                new Dictionary<string, object>());
            await Last(service).Service.Submit();

            // The first Submit left the service on "adult". This Submit must throw
            // InputNotSetException for "id".
            var refused = await Assert.ThrowsAsync<InputNotSetException>(async () => await Last(service).Service.Submit());

            Assert.Equal("id", refused.InputId);
            Assert.Equal(new[] { "start", "adult" }, service.GetPageIds());
        }
    }
}
