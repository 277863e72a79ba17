/*
 * Reporter navigator for one route, identified by name, code and date code, that moves through
 * questions and lists the filled-in ones. Answers can target a single parcel id or, through a
 * mapper, several parcels. Each show method returns a boolean task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Interfaces;
using Evrinor.Core.Models.ReporterExtensions;

namespace Evrinor.Core.Interfaces
{
    public interface IReporterNavigationService : INavigator
    {
        string SingleParcelId { get; }
        QuestionToParcelMapper MultipleParcelMapping { get; }

        string RouteName { get; }
        string RouteCode { get; }
        ulong RouteDateCode { get; }

        Task<bool> ShowFirstQuestion();
        Task<bool> ShowNextQuestion();
        Task<bool> ShowNextQuestion(IQuestion currentQuestion);
        /// <summary>
        /// Shows a question of the route taken again, as the current question.
        /// </summary>
        Task<bool> ShowQuestion(IQuestion question);

        IList<IQuestion> GetFilledinQuestions();
    }
}
