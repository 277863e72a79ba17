using QualaDor.Reporter.Lib.Core.Domain;

namespace QualaDor.Reporter.Lib.Core.Interfaces
{
    /// <summary>
    /// Server-side counterpart to the provider. Both the result of a save and the save location are
    /// generic.
    /// </summary>
    public interface IQuestionaryProviderServer<TReturnType, TSaveLocation>
    {
        void CreateNewQuestionary();
        TReturnType SaveQuestionary(TSaveLocation saveLocation);
        /// <summary>
        /// The load location has its own type parameter, separate from the save location.
        /// </summary>
        Questionary LoadQuestionary<TLocationType>(TLocationType loadLocation);
        Questionary Questionary { get; }
    }
}
