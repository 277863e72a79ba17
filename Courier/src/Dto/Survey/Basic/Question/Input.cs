/*
 * Base for survey questions: a component with an id and a mandatory flag.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic.Question
{
    [ExcludeFromCodeCoverage]
    public class Input : Component
    {
        public string Id { get; set; }

        public bool Mandatory { get; set; }
    }
}
