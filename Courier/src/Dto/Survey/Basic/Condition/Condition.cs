/*
 * Base for survey conditions, carrying only a type string.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto.Survey.Basic.Condition
{
    [ExcludeFromCodeCoverage]
    public class Condition
    {
        public string Type { get; set; }
    }
}
