/*
 * Builds the surveys of several customer logic implementations and checks how a Navigator moves
 * through their questions once an answer is chosen, plus the profile lookup that registers a
 * customer logic in the MvvmCross container. Each survey test calls UpdateParcel with a parcel and
 * null for the other arguments, then sets a multiple-choice value through Choose before asking the
 * Navigator for the next question.
 */
using System.Collections.Generic;
using System.Linq;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models;
using Evrinor.Service.Customerlogic.Cloud;
using Evrinor.Service.Customerlogic.Cloud.CalroTra;
using Evrinor.Service.Customerlogic.Cloud.DraneTix;
using Evrinor.Service.Customerlogic.DorvaBex;
using Evrinor.Service.Customerlogic.Ixtetor;
using Evrinor.Service.Customerlogic.Lordetro;
using MvvmCross;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Navigation;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evrinor.Tests
{
    public class CustomerLogicTests
    {
        [Fact]
        public void IxtetorSurveyFollowsTheChosenOutcomeAndSkipsThePickUpCountWhenNotHome()
        {
            IEvrinorCustomerLogic logic = new IxtetorCustomerLogic();
            // An empty parcel is enough to get this logic's survey.
            var survey = logic.UpdateParcel(new Parcel(), null, null).Survey;
            var status = (MultipleChoiceQuestion)survey.FirstQuestion;
            var delivered = survey.Questions.Single(q => q.QuestionId == "Afgeleverd");
            var received = survey.Questions.Single(q => q.QuestionId == "Opgehaald");
            var navigator = new Navigator(survey);

            // Crates swapped leads to the delivered question and then to the pick-up count.
            Choose(status, "Kratten gewisseld");
            Assert.Same(delivered, navigator.GetNextQuestion(status));
            Assert.Same(received, navigator.GetNextQuestion(delivered));

            // When the participant has stopped, the delivered question is skipped and the pick-up
            // count follows the status at once.
            Choose(status, "Deelneemster gestopt");
            Assert.Same(received, navigator.GetNextQuestion(status));

            // When the participant is not home, the delivered question follows the status and the
            // survey then ends with no pick-up count.
            Choose(status, "Deelneemster niet thuis");
            Assert.Same(delivered, navigator.GetNextQuestion(status));
            Assert.Null(navigator.GetNextQuestion(delivered));
        }

        [Fact]
        public void LordetroFlexSwapScansTheLoadedContainersAfterAShortfallReason()
        {
            IEvrinorCustomerLogic logic = new LordetroCustomerLogic();
            // This logic builds its survey from the parcel, so the parcel needs an id and a
            // container unit.
            var parcel = new Parcel { ParcelId = "FL-1001", Units = new List<Unit> { new Unit("Container", 2, 1) } };
            var survey = logic.UpdateParcel(parcel, null, null).Survey;
            var reason = (MultipleChoiceQuestion)survey.Questions.Single(q => q.QuestionId == "stop_reason4");

            Choose(reason, "Minder Aangeboden");
            // The shortfall reason leads to the question that scans the loaded containers.
            Assert.Equal("gescande_containers_geladen", new Navigator(survey).GetNextQuestion(reason).QuestionId);
        }

        [Fact]
        public void CalroTraSurveyAsksWhatWasDeliveredAfterTheCustomerFeedback()
        {
            IEvrinorCustomerLogic logic = new CalroTraLogic();
            var survey = logic.UpdateParcel(new Parcel(), null, null).Survey;
            var feedback = survey.Questions.Single(q => q.QuestionId == "feedback_klant");

            Assert.Same(survey.Questions.Single(q => q.QuestionId == "iets_bezorgd"), new Navigator(survey).GetNextQuestion(feedback));
        }

        [Fact]
        public void AParcelWithoutRemarkGetsItsSurvey()
        {
            // Both logics get a parcel without a remark and must still return a survey.
            IEvrinorCustomerLogic crisp = new DraneTixLogic(crisp: true);
            IEvrinorCustomerLogic dorvaBex = new DorvaBexCustomerLogic();

            Assert.NotNull(crisp.UpdateParcel(new Parcel(), null, null).Survey);
            Assert.NotNull(dorvaBex.UpdateParcel(new Parcel(), null, null).Survey);
        }

        [Fact]
        public void TheDomainPicksTheProfileThatRegistersItsCustomerLogic()
        {
            // Each call registers its logic in the shared container, so the resolve that follows
            // sees the latest registration.
            ProfileFactory.Create("IXTETOR").RegisterCustomerServiceImplementations();
            Assert.IsType<IxtetorCustomerLogic>(Mvx.Resolve<IEvrinorCustomerLogic>());

            // An unknown domain falls back to the cloud customer logic.
            ProfileFactory.Create("unknown-domain").RegisterCustomerServiceImplementations();
            Assert.IsType<CloudCustomerLogic>(Mvx.Resolve<IEvrinorCustomerLogic>());
        }

        private static void Choose(MultipleChoiceQuestion question, string optionId)
        {
            // Single throws when no option, or more than one, has that id, so a renamed option
            // fails the test here.
            question.Value = new List<SingleChoiceOption> { question.PossibleOptions.Single(o => o.QuestionId == optionId) };
        }
    }
}
