using QualaDor.Reporter.Lib.Core.Exceptions;
using QualaDor.Reporter.Lib.Core.Interfaces;
using QualaDor.Reporter.Lib.Core.Navigation;
using QualaDor.Reporter.Lib.Core.Validation;

namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// Quick questionary holding only the general questionary information
    /// </summary>
    public class SimpleQuestionary : QuestionaryBase
    {
    }
}
