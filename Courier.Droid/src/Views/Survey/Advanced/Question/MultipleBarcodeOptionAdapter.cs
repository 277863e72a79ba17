/*
 * Supplies a fixed list of option view models to a RecyclerView and gives each item's holder its
 * view model on bind; ItemCount reads the list directly.
 */
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Courier.ViewModels.Survey.Advanced.Question;

namespace Courier.Droid.Views.Survey.Advanced.Question
{
    public class MultipleBarcodeOptionAdapter : RecyclerView.Adapter
    {
        readonly IReadOnlyList<MultipleBarcodeOptionViewModel> _viewModels;

        public MultipleBarcodeOptionAdapter(IReadOnlyList<MultipleBarcodeOptionViewModel> viewModels)
        {
            _viewModels = viewModels;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (MultipleBarcodeOptionViewHolder)holder;

            viewHolder.ViewModel = _viewModels[position];
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            => new MultipleBarcodeOptionViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.MultipleBarcodeOptionViewHolder, parent, false), parent);

        /// <summary>
        /// Returning the position makes every item its own view type, so a holder is never reused
        /// for a different position.
        /// </summary>
        public override int GetItemViewType(int position) => position;

        public override int ItemCount => _viewModels.Count;
    }
}
