/*
 * Provides the base view models for a screen that shows one questionnaire question. The
 * non-generic base resolves the reporter navigator from the Mvx container and stores the
 * navigator's current question as a snapshot when it is constructed. It also supplies the shared
 * text and a command that moves to the next question. The generic subclass casts that snapshot to
 * its concrete question type and throws if the cast fails. It then runs the Convert hook and
 * computes AnswerValid, and it validates again on every Value change. The base constructor runs
 * first, so the navigator must already point at the right question when a screen is created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Interfaces;
using QualaDor.Reporter.Lib.Core.Validation;
using MvvmCross.Commands;
using MvvmCross.Localization;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Evrinor.Core.Interfaces;
using MvvmCross;
using System.Linq;

namespace Evrinor.Core.ViewModels
{
    public abstract class BaseReporterQuestionViewModel : BaseViewModel, IReporterQuestionViewModel
    {
        private IReporterNavigationService _reporterNavigator;
        private MvxLanguageBinder _textSource;
        /// <summary>
        /// Fixed at construction. The navigator may later move to another question, but this field
        /// keeps the question this screen was built for.
        /// </summary>
        protected readonly IQuestion _currentReporterQuestion;
        private bool _answerValid;
        private string _subDescription = string.Empty;

        /// <summary>
        /// Reading ReporterNavigator here resolves and caches the navigation service. Its
        /// CurrentQuestion must already be set by the time the view model is created.
        /// </summary>
        protected BaseReporterQuestionViewModel()
        {
            //Set the question object to the NavigationService-current question
            _currentReporterQuestion = ReporterNavigator.CurrentQuestion;
        }

        /// <summary>
        /// Resolved from the Mvx container on first access and cached for the rest of the view
        /// model's lifetime.
        /// </summary>
        public IReporterNavigationService ReporterNavigator
        {
            get
            {
                if (_reporterNavigator == null)
                {
                    _reporterNavigator = Mvx.Resolve<IReporterNavigationService>();
                }

                return _reporterNavigator;
            }
        }

        /// <summary>
        /// Created once, with "Evrinor" and the name of this base class as the lookup keys. Every
        /// derived question screen therefore reads the same texts, such as "NextQuestion".
        /// </summary>
        public IMvxLanguageBinder BaseReporterTextSource
        {
            get
            {
                if (_textSource == null)
                {
                    _textSource = new MvxLanguageBinder("Evrinor", nameof(BaseReporterQuestionViewModel));
                }

                return _textSource;
            }
        }

        /// <summary>
        /// Each read returns a new command. When the navigator has lost its current question but
        /// this screen still holds its snapshot, the command searches the unfiltered question list
        /// for the same QuestionId and advances from that question. If nothing matches, it logs an
        /// error and advances without naming a question.
        /// </summary>
        public virtual ICommand NextQuestion
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (ReporterNavigator.CurrentQuestion == null && _currentReporterQuestion != null)
                    {
                        LogService.Debug("CurrentQuestion in the reporter navigator is null.");
                        var fallbackQuestion = ReporterNavigator.GetQuestions(QuestionFilterMode.None).FirstOrDefault(x => x.QuestionId == _currentReporterQuestion.QuestionId);
                        if (fallbackQuestion == null)
                        {
                            LogService.Error("Could not find question in fallback mode");
                            ReporterNavigator.ShowNextQuestion();
                            return;
                        }
                        ReporterNavigator.ShowNextQuestion(fallbackQuestion);
                    }
                    else
                    {
                        ReporterNavigator.ShowNextQuestion(); 
                    }

                });
            }
        }

        /// <summary>
        /// Reads the navigator's live question, not the snapshot. This is so even when a subclass
        /// hides CurrentQuestion, because this non-virtual base property is the one used here.
        /// </summary>
        public virtual string Description
        {
            get { return CurrentQuestion.Description; }
        }

        /// <summary>
        /// A value set explicitly takes priority. While the field is empty, the question's own
        /// SubDescription is shown instead. For example, setting it to "" makes the getter show the
        /// question's text again.
        /// </summary>
        public virtual string SubDescription
        {
            get
            {
                if (string.IsNullOrEmpty(_subDescription) && !string.IsNullOrEmpty(CurrentQuestion.SubDescription))
                {
                    return CurrentQuestion.SubDescription;
                }
                else
                {
                    return _subDescription;
                }
            }
            set
            {
                _subDescription = value;
                RaisePropertyChanged(() => SubDescription);
            }
        }

        public virtual string ButtonRightText => BaseReporterTextSource.GetText("NextQuestion");

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool AnswerValid
        {
            get { return _answerValid; }
            set
            {
                _answerValid = value;
                RaisePropertyChanged(() => AnswerValid);
            }
        }

        /// <summary>
        /// Live view of the navigator, unlike the _currentReporterQuestion snapshot.
        /// </summary>
        public IQuestion CurrentQuestion
        {
            get { return ReporterNavigator.CurrentQuestion; }
        }
    }

    public abstract class BaseReporterQuestionViewModel<TQuestion, TInnerType> : BaseReporterQuestionViewModel, IReporterQuestionViewModel<TQuestion, TInnerType>
        where TQuestion : class, IQuestion<TInnerType>
    {
        /// <summary>
        /// The base constructor has already stored the snapshot. CurrentQuestion is null here when
        /// the snapshot is not a TQuestion. Convert runs before the first validation, so derived
        /// types can seed values or defaults that the validation will then see.
        /// </summary>
        protected BaseReporterQuestionViewModel()
            : base()
        {
            if (CurrentQuestion == null)
            {
                throw new ArgumentException($"An error occured while casting the current question type: ({ReporterNavigator.CurrentQuestion.GetType()}) to this ViewModel's question type ({typeof(TQuestion)}). ");
            }
            this.Convert(CurrentQuestion);

            this.AnswerValid = this.ValidateAnswer();
        }

        /// <summary>
        /// The setter writes the value through to the question, marks it as filled in, and
        /// recomputes AnswerValid, all before raising the change notification.
        /// </summary>
        public virtual TInnerType Value
        {
            get
            {
                return CurrentQuestion.Value;
            }
            set
            {
                CurrentQuestion.Value = value;
                CurrentQuestion.IsFilledIn = true;
                this.AnswerValid = this.ValidateAnswer();
                RaisePropertyChanged(() => Value);
            }
        }

        /// <summary>
        /// Hides the base property and returns the construction-time snapshot cast with 'as'. The
        /// result is null on a type mismatch, and it does not follow later navigator changes.
        /// </summary>
        public new TQuestion CurrentQuestion
        {
            get { return _currentReporterQuestion as TQuestion; }
        }

        public override ICommand NextQuestion
        {
            get
            {
                return new MvxCommand(() =>
                {
                    if (CurrentQuestion != null)
                    {                    
                        // Runs the question's Value setter once more with its current value before
                        // navigating.
                        CurrentQuestion.Value = CurrentQuestion.Value;
                    }
                    // Passes the snapshot explicitly, so navigation continues from this screen's
                    // question rather than from whatever the navigator currently holds.
                    ReporterNavigator.ShowNextQuestion(CurrentQuestion);
                });
            }
        }

        /// <summary>
        /// Called once from the generic constructor. The default does nothing.
        /// </summary>
        protected virtual void Convert(TQuestion typeToConvert)
        {
        }

        /// <summary>
        /// The check uses the static type TQuestion. A question type that does not implement
        /// IValidatable is treated as valid. Otherwise Validator decides, and its error messages
        /// are discarded.
        /// </summary>
        public virtual bool ValidateAnswer()
        {
            if (!typeof(IValidatable).IsAssignableFrom(typeof(TQuestion)))
            {
                return true;
            }

            IEnumerable<string> validationErrorMessages;
            return (Validator.Validate(this._currentReporterQuestion as IValidatable, out validationErrorMessages));
        }
    }
}
