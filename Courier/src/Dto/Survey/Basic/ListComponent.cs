/*
 * Component holding child components, which may themselves be lists.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto.Survey.Basic
{
    [ExcludeFromCodeCoverage]
    public class ListComponent : Component
    {
        public List<Component> Children { get; set; }
    }
}
