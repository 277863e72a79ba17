/*
 * Refers to one uploaded file by upload id and filename; it is not an Answer subclass and is
 * nested inside FileAnswers and SingleFileAnswer.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto.Survey.Basic.Answer
{
    [ExcludeFromCodeCoverage]
    public class FileAnswer
    {
        public FileAnswer(string uploadId, string filename)
        {
            UploadId = uploadId;
            Filename = filename;
        }

        [JsonProperty(PropertyName = "uid")]
        public string UploadId { get; set; }

        [JsonProperty(PropertyName = "filename")]
        public string Filename { get; set; }
    }
}
