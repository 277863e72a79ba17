/*
 * Defines the two kinds of rows in a grouped-arrival RecyclerView list, a header that carries a
 * count and an entry that wraps a GroupArrivalItemViewModel, plus a view holder for each. Each
 * holder inflates its layout, wires its controls, then watches its ViewModel property and redraws
 * its views whenever a non-null item is assigned. The header builds a label that mixes two fonts.
 * The entry shows or hides its optional fields and binds the call command while activated.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using AndroidX.RecyclerView.Widget;
using Courier.Droid.Views;
using Courier.Resources;
using Courier.ViewModels.RouteItemDetails;
using ReactiveUI;

using ReactiveUI.AndroidX;
using ReactiveUI.Fody.Helpers;
using Splat;
using Android.Views;
using View = Android.Views.View;
using Android.Text;
using AndroidX.Core.Content.Resources;
using Courier.Droid.Extensions;
using Courier.ViewModels.RouteItemDetails.GroupArrivalDetails;
using Android.Widget;
using Courier.ViewModels.FinishRouteItem;
using Android.Telephony;

namespace Courier.Droid.Views.RouteItemDetails.GroupArrival
{
    /// <summary>
    /// Wraps one item view model so that entries and the header can sit in one list under the
    /// shared GroupArrivalListItem base.
    /// </summary>
    public class ArrivalGroup : GroupArrivalListItem
    {
        public ArrivalGroup(GroupArrivalItemViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public GroupArrivalItemViewModel ViewModel { get; }
    }

    /// <summary>
    /// Carries only the count passed at construction, which is fixed for the life of this item.
    /// </summary>
    public class ArrivalGroupHeader : GroupArrivalListItem
    {
        public ArrivalGroupHeader(int countItems)
        {
            CountItems = countItems;
        }

        public int CountItems { get; }
    }

    public class ArrivalGroupHeaderViewHolder : BaseViewHolder<ArrivalGroupHeader>
    {

        public ArrivalGroupHeaderViewHolder(ViewGroup parent)
            : base(parent, Resource.Layout.card_route_going_headers)
        {
            // ExplicitOptIn wires only the properties marked with WireUpResource, so Counter must
            // be resolved here before the subscription below uses it.
            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            // Holders are reused for different items, so the label is rebuilt on every assignment
            // of ViewModel. A null assignment is skipped, which leaves the last text in place.
            this.WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Do(viewModel =>
                {
                    var totalCount = viewModel.CountItems.ToString(System.Globalization.CultureInfo.CurrentCulture);

                    SpannableStringBuilder stringBuilder = new SpannableStringBuilder();
                    // Each Append has its own span with ExclusiveExclusive, so the title stays in
                    // the medium font and the count in bold, and neither span spreads onto the
                    // other's text. For a count of 3, the label is the title followed by a bold
                    // "3".
                    stringBuilder.Append(AppResources.GroupArrivalCounterTitle, new CustomTypefaceSpan(ResourcesCompat.GetFont(parent.Context, Resource.Font.satoshi_medium)), SpanTypes.ExclusiveExclusive);
                    stringBuilder.Append(totalCount, new CustomTypefaceSpan(ResourcesCompat.GetFont(parent.Context, Resource.Font.satoshi_bold)), SpanTypes.ExclusiveExclusive);
                    Counter.SetText(stringBuilder, TextView.BufferType.Spannable);
                })
                .Subscribe();
        }

        [WireUpResource]
        private TextView Counter { get; set; }
       
    }

    public class ArrivalGroupViewHolder : BaseViewHolder<ArrivalGroup>
    {
        public ArrivalGroupViewHolder(ViewGroup parent) : base(parent, Resource.Layout.card_arrival_from_group_list)
        {
            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            // The wrapper is unwrapped to its inner view model. A null wrapper or a null inner
            // view model both skip the update.
            this.WhenAnyValue(x => x.ViewModel)
                .Select(viewModel => viewModel?.ViewModel)
                .Where(viewModel => viewModel != null)
                .Do(viewModel =>
                {
                    // A blank or whitespace-only name sets the field to Gone, so it takes no
                    // layout space.
                    if (!string.IsNullOrWhiteSpace(viewModel!.ReceiverName))
                    {
                        Receiver.Text = viewModel.ReceiverName;
                        Receiver.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        Receiver.Visibility = ViewStates.Gone;
                    }

                    // Address is only checked for null, unlike the name, so an empty address stays
                    // visible.
                    if (viewModel.Address is { } address)
                    {
                        Address.Text = address;
                        Address.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        Address.Visibility = ViewStates.Gone;
                    }

                    Identifier.Text = viewModel.Id;
                    AgeCheckImage.Visibility = viewModel.HasAlcohol
                        ? ViewStates.Visible
                        : ViewStates.Gone;
                    CallButton.Visibility = !string.IsNullOrWhiteSpace(viewModel.PhoneNumber)
                        ? ViewStates.Visible
                        : ViewStates.Gone;
                })
                .Subscribe();

            this.WhenActivated(disposables =>
            {
                // The binding is disposed when the holder deactivates, so it does not outlive the
                // activation that created it.
                this.BindCommand(ViewModel, x => x.ViewModel.CallCommand, x => x.CallButton)
                    .DisposeWith(disposables);
            });
        }

        /// <summary>
        /// WireUpControls resolves this from the inflated layout by matching the property name.
        /// </summary>
        [WireUpResource]
        private TextView Receiver { get; set; }

        [WireUpResource]
        private TextView Address { get; set; }

        [WireUpResource]
        private ImageButton CallButton { get; set; }

        [WireUpResource]
        private TextView Identifier { get; set; }

        [WireUpResource]
        private ImageView AgeCheckImage { get; set; }
    }
}
