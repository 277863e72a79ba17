/*
 * Binds one row of the route stop list to a StopViewModel and navigates to that stop's details
 * when its button is pressed. The constructor reads four text colours from the theme and wires up
 * the [WireUpResource] views. It then subscribes so that each non-null view model assigned to the
 * holder fills the row through PopulateFromViewModel. The StopViewType is fixed when the holder is
 * built and drives the route line and marker helpers in Utils.
 */
using System;
using Android.Graphics;
using AndroidX.Navigation;
using Android.Views;
using Android.Widget;
using Courier.Droid.Services.Navigation;
using Courier.Models.Util;
using Courier.ViewModels;
using Courier.ViewModels.Interfaces;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Courier.Models;
using ReactiveUI;
using Splat;

namespace Courier.Droid.Views.RouteManagement;

public class StopViewHolder : BaseViewHolder<StopViewModel>
{
    public StopViewHolder(
        ViewGroup parent,
        StopViewType type) : base(parent, Resource.Layout.StopsListItem)
    {
        var context = parent.Context;

        // Colours are resolved once per holder against the current theme, so rebinding a recycled
        // row only picks one of the stored values.
        _receiverNameTextColor = context.Resources.GetColor(Resource.Color.stops_receiver_name_color, context.Theme);
        _receiverNameTextColorCompleted =
            context.Resources.GetColor(Resource.Color.stops_receiver_name_color_completed, context.Theme);
        _addressTextColor = context.Resources.GetColor(Resource.Color.stops_address_color, context.Theme);
        _addressTextColorCompleted =
            context.Resources.GetColor(Resource.Color.stops_address_color_completed, context.Theme);
        
        // ExplicitOptIn fills only the properties marked [WireUpResource]. This must run before
        // the view model subscription below, because PopulateFromViewModel writes to those views.
        this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

        // Fires again whenever the adapter hands a recycled holder a new view model, so every
        // field written in PopulateFromViewModel has to be set on each pass.
        this.WhenAnyValue(x => x.ViewModel)
            .Where(viewModel => viewModel != null)
            .Do(viewModel => PopulateFromViewModel(viewModel!, type))
            .Subscribe();

       this.BindCommand(ViewModel,
           vm => vm.ShowDetailsCommand,
           x => x.ShowDetailsButton);

       this.WhenActivated(disposables =>
       {
           // Switch drops the previous view model's command stream when the view model changes. As
           // a result, only the current stop's ShowDetailsCommand output triggers navigation, and
           // the subscription ends with the activation scope.
           this.WhenAnyValue(x => x.ViewModel)
               .Where(viewModel => viewModel != null)
               .Select(viewModel =>
                   viewModel!.ShowDetailsCommand.Do(args => AndroidX.Navigation.Navigation.FindNavController(View).NavigateToRouteItemDetails(args)))
               .Switch()
               .Subscribe()
               .DisposeWith(disposables);
       });
    }

    [WireUpResource]
    private RoutePathView TopRoutePath { get; set; } = null!;

    [WireUpResource]
    private FrameLayout StopImageContainer { get; set; } = null!;

    [WireUpResource]
    private ImageView StopImage { get; set; } = null!;

    [WireUpResource]
    private RoutePathView BottomRoutePath { get; set; } = null!;

    [WireUpResource]
    private EtaView EtaView { get; set; } = null!;

    [WireUpResource]
    private TextView ReceiverName { get; set; } = null!;

    [WireUpResource]
    private TextView Address { get; set; } = null!;

    [WireUpResource]
    private Button ShowDetailsButton { get; set; } = null!;

    private void PopulateFromViewModel(
        StopViewModel viewModel,
        StopViewType type)
    {
        // A completed stop shows its actual completion time rather than the predicted arrival.
        var etaUtc = viewModel.StopParameters.Completed
            ? viewModel.StopParameters.CompletionTimeUtc
            : viewModel.EtaUtc;

        EtaView.EtaUtc = etaUtc;
        EtaView.AfterUtc = viewModel.ArriveAfterUtc;
        EtaView.BeforeUtc = viewModel.ArriveBeforeUtc;
        EtaView.Completed = viewModel.Completed;

        // Whitespace-only names count as missing. Gone removes the line from layout, so the
        // address moves up instead of leaving a blank gap.
        if (string.IsNullOrWhiteSpace(viewModel.ReceiverName))
        {
            ReceiverName.Visibility = ViewStates.Gone;
        }
        else
        {
            ReceiverName.Visibility = ViewStates.Visible;
            ReceiverName.Text = viewModel.ReceiverName;
            ReceiverName.SetTextColor(viewModel.Completed
                ? _receiverNameTextColorCompleted
                : _receiverNameTextColor);
        }

        // Same rule as the receiver name: a missing or blank address collapses the line.
        if (string.IsNullOrWhiteSpace(viewModel.Address))
        {
            Address.Visibility = ViewStates.Gone;
        }
        else
        {
            Address.Visibility = ViewStates.Visible;
            Address.Text = viewModel.Address;
            Address.SetTextColor(viewModel.Completed
                ? _addressTextColorCompleted
                : _addressTextColor);
        }
        

        TopRoutePath.Visibility = Utils.GetTopRoutePathVisibility(type);
        BottomRoutePath.Visibility = Utils.GetBottomRoutePathVisibility(type);
        StopImage.Visibility = Utils.GetStopImageVisibility(viewModel.Completed);

        // Completed gives 2, otherwise next gives 1, otherwise 0. For example, a pending stop that
        // is next gets level 1.
        var stopImageBackgroundLevel = Utils.GetStopImageBackgroundLevel(viewModel.Completed, viewModel.IsNext);

        // The level selects a state of the container's background drawable. The null-conditional
        // leaves things unchanged when the container has no background.
        StopImageContainer.Background?.SetLevel(stopImageBackgroundLevel);
    }
    
    private readonly Color _receiverNameTextColor;
    private readonly Color _receiverNameTextColorCompleted;
    private readonly Color _addressTextColor;
    private readonly Color _addressTextColorCompleted;
}
