/*
 * Steps through a questionnaire one screen at a time. A reporter Navigator decides which question
 * comes next or before, and this class maps each question's concrete type to the view model that
 * shows it, then asks the MvvmCross navigation service to open that view model. Most members pass
 * straight through to the Navigator, which holds the current question and questionnaire. The
 * constructors chain so that every instance wraps one Navigator and builds the type table once,
 * and optionally records a parcel id, a question-to-parcel mapping, or a route name, code and date
 * code as context.
 */
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Exceptions;
using QualaDor.Reporter.Lib.Core.Interfaces;
using QualaDor.Reporter.Lib.Core.Navigation;
using QualaDor.Reporter.Plugins.MultiMedia.Domain.Questions;
using MvvmCross;
using MvvmCross.Navigation;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models.ReporterExtensions;
using Evrinor.Core.ViewModels;
using evrinor.core.ViewModels.ReporterViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evrinor.Core.Services
{
    public class ReporterNavigationService : IReporterNavigationService, INavigator
    {
        private readonly Navigator _reporterNavigator;
        private IMvxNavigationService mvxNavigation;
        /// <summary>
        /// Keyed by exact runtime type, so a subclass of a registered question type is not found
        /// and makes ShowViewModel throw.
        /// </summary>
        private readonly Dictionary<Type, Type> _questionViewModels = new Dictionary<Type, Type>();

        private IMvxNavigationService MvxNavigation
        {
            get
            {
                mvxNavigation = mvxNavigation ?? Mvx.Resolve<IMvxNavigationService>();
                return mvxNavigation;
            }
        }

        /// <summary>
        /// Builds a fresh Navigator over the questionnaire, then records the parcel id through the
        /// Navigator overload.
        /// </summary>
        public ReporterNavigationService(string parcelId, Questionary reporterQuestionary) 
            : this(parcelId, new Navigator(reporterQuestionary))
        {
        }

        /// <summary>
        /// Route context only; SingleParcelId and MultipleParcelMapping stay null.
        /// </summary>
        public ReporterNavigationService(string routeName, string routeCode, ulong routeDateCode, Questionary reporterQuestionary) 
            : this(new Navigator(reporterQuestionary))
        {
            RouteName = routeName;
            RouteCode = routeCode;
            RouteDateCode = routeDateCode;
        }

        public ReporterNavigationService(QuestionToParcelMapper mapping, Questionary reporterQuestionary) 
            : this(mapping, new Navigator(reporterQuestionary))
        {
        }

        public ReporterNavigationService(Questionary reporterQuestionary) 
            : this(new Navigator(reporterQuestionary))
        {
        }

        public ReporterNavigationService(string parcelId, Navigator reporterNavigator) : this(reporterNavigator)
        {
            SingleParcelId = parcelId;
        }

        public ReporterNavigationService(QuestionToParcelMapper mapping, Navigator reporterNavigator) : this(reporterNavigator)
        {
            MultipleParcelMapping = mapping;
        }

        /// <summary>
        /// Every other constructor ends here, so the table is filled once per instance;
        /// Dictionary.Add would throw if the same type were registered twice.
        /// </summary>
        public ReporterNavigationService(Navigator reporterNavigator)
        {
            _reporterNavigator = reporterNavigator;
            RegisterQuestions();
        }

        public string SingleParcelId { get; private set; }

        public QuestionToParcelMapper MultipleParcelMapping { get; private set; }

        public string RouteName { get; private set; }

        public string RouteCode { get; private set; }

        public ulong RouteDateCode { get; private set; }

        /// <summary>
        /// Starts at the questionnaire's first question.
        /// </summary>
        public Task<bool> ShowFirstQuestion() => ShowViewModel(CurrentQuestionary.FirstQuestion);

        /// <summary>
        /// Relies on the current question the Navigator keeps itself.
        /// </summary>
        public Task<bool> ShowNextQuestion() => ShowViewModel(GetNextQuestion());

        public Task<bool> ShowNextQuestion(IQuestion currentQuestion) => ShowViewModel(GetNextQuestion(currentQuestion, true));

        /// <summary>
        /// The question before the one that follows it is the question itself, the first and the
        /// last too; stepping back to it makes it the current question.
        /// </summary>
        public Task<bool> ShowQuestion(IQuestion question) => ShowViewModel(GetPreviousQuestion(GetNextQuestion(question), true));

        /// <summary>
        /// Copied into a new list, so callers can change it without touching the list the Navigator
        /// returned.
        /// </summary>
        public IList<IQuestion> GetFilledinQuestions() => new List<IQuestion>(GetQuestions(QuestionFilterMode.Answered));

        public IList<IQuestion> GetQuestions(QuestionFilterMode filterMode) => _reporterNavigator.GetQuestions(filterMode);

        public IList<IQuestion> GetQuestions(IQuestion untilThisQuestion, QuestionFilterMode filterMode) => _reporterNavigator.GetQuestions(untilThisQuestion, filterMode);

        [Obsolete("This method will be removed, in favor of persisting the current question in the app.")]
        public IQuestion GetNextQuestion() => _reporterNavigator.GetNextQuestion();

        public IQuestion GetNextQuestion(IQuestion currentQuestion) => _reporterNavigator.GetNextQuestion(currentQuestion);

        public IQuestion GetNextQuestion(IQuestion currentQuestion, bool saveAsCurrentQuestion) => _reporterNavigator.GetNextQuestion(currentQuestion, saveAsCurrentQuestion);

        public IQuestion GetPreviousQuestion() => _reporterNavigator.GetPreviousQuestion();

        public IQuestion GetPreviousQuestion(IQuestion currentQuestion) => _reporterNavigator.GetPreviousQuestion(currentQuestion);

        public IQuestion GetPreviousQuestion(IQuestion currentQuestion, bool saveAsCurrentQuestion) => _reporterNavigator.GetPreviousQuestion(currentQuestion, saveAsCurrentQuestion);

        public QuestionaryProgress GetProgress() => _reporterNavigator.GetProgress();

        public QuestionaryProgress GetProgress(IQuestion questionToUse) => _reporterNavigator.GetProgress(questionToUse);

        public IQuestion CurrentQuestion => _reporterNavigator.CurrentQuestion;

        public Questionary CurrentQuestionary => _reporterNavigator.CurrentQuestionary;

        private void RegisterQuestions()
        {
            // Two multiple-choice types share one view model, and two string types share another;
            // seven question types are registered in all.
            _questionViewModels.Add(typeof(IntegerQuestion), typeof(IntegerQuestionViewModel));
            _questionViewModels.Add(typeof(MultipleChoiceQuestion), typeof(MultipleChoiceQuestionViewModel));
            _questionViewModels.Add(typeof(TimedMultipleChoiceQuestion), typeof(MultipleChoiceQuestionViewModel));
            _questionViewModels.Add(typeof(AlcoholQuestion), typeof(AlcoholCheckQuestionViewModel));
            _questionViewModels.Add(typeof(SignaturePadQuestion), typeof(SignaturePadViewModel));
            _questionViewModels.Add(typeof(StringQuestion), typeof(StringQuestionViewModel));
            _questionViewModels.Add(typeof(EnhancedStringQuestion), typeof(StringQuestionViewModel));
        }

        private async Task<bool> ShowViewModel(IQuestion question)
        {
            if (question is null)
            {
                // A null question, as when the Navigator yields none, opens
                // FilledInQuestionsViewModel instead of a question screen.
                return await MvxNavigation.Navigate<FilledInQuestionsViewModel>();
            }

            if (!_questionViewModels.TryGetValue(question.GetType(), out var viewModelToUse))
            {
                // A question type missing from the table is a programming error and throws rather
                // than navigating nowhere.
                throw new ArgumentException("The given question cannot be found", nameof(question));
            }

            // The result is whatever the navigation service reports for opening the view model.
            return await MvxNavigation.Navigate(viewModelToUse);
        }
    }
}
