using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Lib.Core.Interfaces
{
    /// <summary>
    /// Loads, lists, stores and pauses questionnaires for the client.
    /// </summary>
    public interface IQuestionaryProvider
    {
        /// <summary>
        /// Kept only for older callers. Load questionaries through the GetQuestionaryByIdASync
        /// overloads instead.
        /// </summary>
        [Obsolete("This will be removed in the next version")]
        Questionary Questionary { get; }
        #region LOADING

        Task<Questionary> GetQuestionaryByIdASync(string questionaryId);
        /// <summary>
        /// Besides the questionary, this also returns a string through stringOutput.
        /// </summary>
        Task<Questionary> GetQuestionaryByIdASync(string questionaryId, out string stringOutput);
        Task<Questionary> GetQuestionaryByIdASync(SimpleQuestionary simpleQuestionary);

        IList<SimpleQuestionary> Questionnaires { get; }
        /// <summary>
        /// Questionnaires paused through PauseQuestionaryASync are listed separately from
        /// Questionnaires.
        /// </summary>
        IList<SimpleQuestionary> PausedQuestionnaires { get; }
        #endregion

        #region SAVING
        /// <summary>
        /// Storing needs the id of the user it is stored for. Pausing does not.
        /// </summary>
        Task StoreQuestionaryASync(Questionary questionaryToSave, string userId);
        Task PauseQuestionaryASync(Questionary questionaryToPause);
        #endregion
    }
}
