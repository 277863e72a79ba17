/*
 * Interaction flags for an assignment; here only whether an alcohol check is required.
 */
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class InteractionsDto
    {
        public bool AlcoholCheckRequired { get; set; }
    }
}
