/*
 * A named unit with an amount held as a double, plus its tags.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class UnitsDto
    {
        public string Name { get; set; }

        public double Amount { get; set; }

        public List<TagDto> Tags { get; set; }
    }
}
