/*
 * Condition tied to one survey input through that input's id.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Courier.Dto.Survey.Basic.Condition.Input
{
    [ExcludeFromCodeCoverage]
    public class InputCondition : Condition
    {
        public string InputId { get; set; }
    }
}
