/*
 * Presents a survey list as a container of child presentations that the caller builds beforehand
 * and passes in.
 */
using System.Collections.Generic;
using List = Survey.Models.Basic.List;

namespace Courier.ViewModels.Survey.Basic
{
    public class ListViewModel : 
        BaseViewModel,
        global::Survey.Presentation.Interfaces.IComponentPresentation
    {
        public ListViewModel(
            List list,
            IReadOnlyCollection<global::Survey.Presentation.Interfaces.IComponentPresentation> components)
        {

            Components = components;
        }

        /// <summary>
        /// Holds the collection passed to the constructor as it is, in the caller's order.
        /// </summary>
        public IReadOnlyCollection<global::Survey.Presentation.Interfaces.IComponentPresentation> Components { get; }
    }
}
