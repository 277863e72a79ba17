using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Hiding;
using QualaDor.Reporter.Lib.Core.Linking;
using QualaDor.Reporter.Lib.Core.Skipping;

namespace QualaDor.Reporter.Lib.Core.Validation
{
    /// <summary>
    /// The full question contract: skippable, hidable and linkable. Obligatory marks an answer as
    /// required.
    /// </summary>
    public interface IValidatable : IQuestion, ISkippable, IHidable, ILinkable
    {
        bool Obligatory { get; set; }
    }
}
