using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Question
{
    /// <summary>
    /// Holds the id and filename of a file.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class FileResult
    {
        public string Id { get; set; }

        public string Filename { get; set; }
    }
}
