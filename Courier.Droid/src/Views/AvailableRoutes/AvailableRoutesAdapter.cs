/*
 * Feeds the available-routes list from an observable collection and answers the sticky header
 * decoration's questions from that same collection. Each row carries its group's header view model
 * and a flag marking the first row of a group.
 */
using System.Collections.ObjectModel;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Courier.ViewModels;

namespace Courier.Droid.Views.AvailableRoutes {
    public class AvailableRoutesAdapter : BaseReactiveViewAdapter<AvailableRouteViewModel>, AvailableRouteHeaderDecoration.IStickyHeaderInterface {
        private readonly ObservableCollection<AvailableRouteViewModel> _backingList;

        public AvailableRoutesAdapter(ObservableCollection<AvailableRouteViewModel> backingList) : base(backingList) {
            _backingList = backingList;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            // The row is inflated without attaching it, because RecyclerView adds the row itself.
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.availableroutelistelement, parent, false);
            return new AvailableRoutesViewHolder(itemView);
        }

        public AvailableRoutesHeaderViewModel GetHeaderViewModel(int itemPosition) {
            // A position at or past the end yields null, which makes the decoration skip drawing.
            if (_backingList.Count <= itemPosition) { return null; }
            return _backingList[itemPosition].HeaderViewModel;
        }

        public bool IsHeader(int itemPosition) {
            // The count check keeps out-of-range positions from indexing the list; they count as
            // not being a header.
            return _backingList.Count > itemPosition && _backingList[itemPosition].GroupHead;
        }
    }
}
