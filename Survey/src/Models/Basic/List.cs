/*
 * Component grouping child components. Page's multiple-choice lookup scans only its own top-level
 * components, not these children.
 */
using System.Collections.Generic;

namespace Survey.Models.Basic
{
    public class List : Component
    {
        public List(IReadOnlyCollection<Component> children)
        {
            Children = children;
        }

        public IReadOnlyCollection<Component> Children { get; }
    }
}
