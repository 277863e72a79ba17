using System.Collections.Generic;
using System.Linq;
using QualaDor.Reporter.Lib.Core;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Evaluator;
using QualaDor.Reporter.Lib.Core.Hiding;
using QualaDor.Reporter.Lib.Core.Interfaces;
using QualaDor.Reporter.Lib.Core.Navigation;
using QualaDor.Reporter.Lib.Core.Skipping;
using QualaDor.Reporter.Lib.Core.Validation;
using QualaDor.Reporter.Plugins.MultiMedia.Domain;
using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;
using Xunit;

namespace Reporter.Tests
{
    public class QuestionaryTests
    {
        private readonly SingleChoiceOption _delivered = new SingleChoiceOption { Text = "Delivered" };
        private readonly SingleChoiceOption _refused = new SingleChoiceOption { Text = "Refused" };
        private readonly MultipleChoiceQuestion _status = new MultipleChoiceQuestion { Description = "Status" };
        private readonly IntegerQuestion _crates = new IntegerQuestion { Description = "Crates", Obligatory = true, MinValue = 1 };
        private readonly StringQuestion _reason = new StringQuestion { Description = "Reason", Obligatory = true };
        private readonly SignaturePadQuestion _signature = new SignaturePadQuestion { Description = "Signature", Obligatory = true };
        private readonly Questionary _questionary;

        public QuestionaryTests()
        {
            var controller = new BusinessController();
            controller.RegisterValidatorFor<SignaturePadQuestion, SignaturePadQuestionValidator>();
            _status.PossibleOptions.Add(_delivered);
            _status.PossibleOptions.Add(_refused);
            _status.AddLink(_delivered, EqualityEnum.Equal, _crates);
            _status.AddLink(_refused, EqualityEnum.Equal, _reason);
            _crates.DefaultNextQuestion = _signature;
            _reason.DefaultNextQuestion = _signature;
            _questionary = new Questionary { FirstQuestion = _status };
            foreach (var question in new IQuestion[] { _status, _crates, _reason, _signature })
                _questionary.Questions.Add(question);
        }

        [Fact]
        public void AnsweredLinkLeadsTheWayAndBack()
        {
            var navigator = new Navigator(_questionary);
            _status.Value = new List<SingleChoiceOption> { _refused };

            Assert.Same(_status, navigator.CurrentQuestion);
            Assert.Same(_reason, navigator.GetNextQuestion(_status, true));
            Assert.Same(_reason, navigator.CurrentQuestion);
            Assert.Same(_signature, navigator.GetNextQuestion());
            Assert.Same(_status, navigator.GetPreviousQuestion());
            Assert.Null(navigator.GetNextQuestion(_signature));
        }

        [Fact]
        public void SkippedAndHiddenQuestionsArePassedOver()
        {
            _status.Value = new List<SingleChoiceOption> { _delivered };
            _crates.SkippingPredicates.Add(new QuestionSkipping<int?> { QuestionToValidateAnswerAgainst = _crates, AnswerValueToEvaluate = 5, EqualityMode = EqualityEnum.Equal });
            var navigator = new Navigator(_questionary);
            Assert.Same(_crates, navigator.GetNextQuestion(_status));

            _crates.Value = 5;
            Assert.Same(_signature, navigator.GetNextQuestion(_status));

            _signature.HidingPredicates.Add(new HideAlways());
            Assert.Null(navigator.GetNextQuestion(_status));
            Assert.DoesNotContain(_signature, navigator.GetQuestions(QuestionFilterMode.NoHiddenQuestions));
        }

        [Fact]
        public void ValidationRefusesMissingOrOutOfRangeAnswersUntilTheQuestionaryIsFinished()
        {
            _status.Value = new List<SingleChoiceOption> { _delivered };
            Assert.False(_questionary.Finished);

            Assert.False(_crates.Validate(out var brokenRules));
            Assert.Single(brokenRules);
            _crates.Value = 0;
            Assert.False(_crates.Validate(out _));
            _crates.Value = 3;
            Assert.True(_crates.Validate(out _));

            Assert.False(_signature.Validate(out _));
            _signature.Value = new[] { new PointFR(1, 2) };
            Assert.True(_questionary.Finished);

            Assert.False(_reason.Validate(out _));
            Assert.False(new TimeQuestion { Obligatory = true }.Validate(out _));
            Assert.Equal(new[] { _crates }, new Navigator(_questionary).GetQuestions(QuestionFilterMode.Answered).OfType<IntegerQuestion>());
        }

        private class HideAlways : IHiding
        {
            public EqualityEnum EqualityMode { get; set; }
            public IQuestion UntypedQuestionToValidateAnswerAgainst => null;
            public bool Hide() => true;
        }
    }
}
