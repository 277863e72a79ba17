/*
 * Contract for a question screen: its navigator, a next-question command, the question description
 * and whether the answer is valid. The generic form adds the typed current question and its value,
 * with TQuestion a class implementing IQuestion of TInnerType.
 */
using System.Windows.Input;
using QualaDor.Reporter.Lib.Core.Domain;
using MvvmCross.ViewModels;

namespace Evrinor.Core.Interfaces
{
    public interface IReporterQuestionViewModel : IMvxViewModel
    {
        IReporterNavigationService ReporterNavigator { get; }

        ICommand NextQuestion { get; }

        /// <summary>
        /// Gets the description of the question.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; }

        bool AnswerValid { get; }
    }
}

namespace Evrinor.Core.Interfaces
{
    public interface IReporterQuestionViewModel<TQuestion, TInnerType> : IReporterQuestionViewModel
        where TQuestion : class, IQuestion<TInnerType>
    {
        TInnerType Value { get; set; }

        TQuestion CurrentQuestion { get; }
    }
}
