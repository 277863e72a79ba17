/*
 * This adapter shows each unit in a RecyclerView row as one plain text line built from its amount
 * and name. The row's text follows its view model and is rewritten whenever a new one is set.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reactive.Linq;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Courier.ViewModels;
using ReactiveUI;

namespace Courier.Droid.Views.RouteItemDetails
{
    /// <summary>
    /// The units to hand over at a stop, one row each: amount and name.
    /// </summary>
    public class UnitsAdapter : BaseReactiveViewAdapter<UnitViewModel>
    {
        public UnitsAdapter(ObservableCollection<UnitViewModel> units) : base(units)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) => new UnitViewHolder(parent);

        private class UnitViewHolder : BaseViewHolder<UnitViewModel>
        {
            /// <summary>
            /// The row is a bare TextView made in code, with no layout inflated.
            /// </summary>
            public UnitViewHolder(ViewGroup parent) : base(new TextView(parent.Context))
            {
                // Until a view model is set, none is shown. For an amount of 2.5 the row reads
                // "2.5 x Box", for 3 it reads "3 x Box", and for 1.234 it reads "1.23 x Box", with
                // the current culture's decimal sign.
                this.WhenAnyValue(x => x.ViewModel)
                    .Where(viewModel => viewModel != null)
                    .Subscribe(viewModel => ((TextView) ItemView).Text = string.Format(CultureInfo.CurrentCulture, "{0:0.##} x {1}", viewModel.Amount, viewModel.Name));
            }
        }
    }
}
