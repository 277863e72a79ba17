/*
 * Shows a nested group of survey components as a vertical list inside one row of the outer survey
 * list.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Courier.ViewModels.Survey.Basic;
using ReactiveUI;

namespace Courier.Droid.Views.Survey.Basic
{
    /// <summary>
    /// A group of survey components, shown as a list of its own.
    /// </summary>
    public class ListViewHolder : BaseViewHolder<ListViewModel>
    {
        public ListViewHolder(ViewGroup parent) : base(new RecyclerView(parent.Context))
        {
            var recyclerView = (RecyclerView) ItemView;
            recyclerView.SetLayoutManager(new LinearLayoutManager(parent.Context));
            // Each new non-null view model gets a fresh adapter built from a snapshot of its
            // components, so later changes to that collection show only once the view model is set
            // again.
            this.WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Subscribe(viewModel => recyclerView.SetAdapter(new SurveyPageAdapter(viewModel.Components.ToList())));
        }
    }
}
