/*
 * Shows a list of arrival groups under a single header row. The constructor wraps each group view
 * model as a list item and puts a header carrying the group count in front; for example, three
 * view models give four rows, with the header at position 0. View types tell the two row kinds
 * apart, and any type other than TypeItem builds a header holder.
 */
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Courier.ViewModels.RouteItemDetails;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using static Courier.Droid.Views.RouteItemDetails.GroupArrival.GroupArrivalItemAdapter;

namespace Courier.Droid.Views.RouteItemDetails.GroupArrival
{
    public class GroupArrivalItemAdapter : BaseReactiveViewAdapter<GroupArrivalListItem>
    {
        /// <summary>
        /// The items are copied into a new collection at construction, so later changes to the
        /// passed collection do not reach the list.
        /// </summary>
        public GroupArrivalItemAdapter(IReadOnlyCollection<GroupArrivalItemViewModel> backingList) : base(
            new ObservableCollection<GroupArrivalListItem>(
                backingList.Select(viewModel => (GroupArrivalListItem) new ArrivalGroup(viewModel))
                    .Prepend(new ArrivalGroupHeader(backingList.Count)))) {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            return viewType switch {
                GroupArrivalListItem.TypeItem => new ArrivalGroupViewHolder(parent),
                _ => new ArrivalGroupHeaderViewHolder(parent)
            };
        }

        public override int GetItemViewType(int position, GroupArrivalListItem viewModel) {
            return viewModel switch {
                ArrivalGroup _ => GroupArrivalListItem.TypeItem,
                _ => GroupArrivalListItem.TypeHeader,
            };
        }
    }

    /// <summary>
    /// Shared base for both row kinds, holding the view type numbers that GetItemViewType and
    /// OnCreateViewHolder use.
    /// </summary>
    public class GroupArrivalListItem : ReactiveUI.ReactiveObject {
        public const int TypeHeader = 0;
        public const int TypeItem = 1;
    }
}
