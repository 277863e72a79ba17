using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Question
{
    /// <summary>
    /// Get-only with no setter or constructor, so both values stay null here.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class FileResult
    {
        public string Id { get; }

        public string Filename { get; }
    }
}
