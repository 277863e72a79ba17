/*
 * File question with optional limits on allowed extensions, file count and maximum size in
 * megabytes.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto.Survey.Basic.Question
{
    [ExcludeFromCodeCoverage]
    public class FileInput : Input
    {
        /// <summary>
        /// Read from and written to JSON as "extensions".
        /// </summary>
        [JsonProperty(PropertyName = "extensions")]
        public List<string> SupportedExtensions { get; set; }

        public int? AmountMin { get; set; }

        public int? AmountMax { get; set; }
        
        public int? SizeMegabytesMax { get; set; }
    }
}
