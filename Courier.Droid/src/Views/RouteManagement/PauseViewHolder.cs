/*
 * Renders one pause entry in a route plan list. Each time a new PauseViewModel is assigned, it
 * recolours the title and time and sets the route-path connectors and the stop marker. The
 * constructor resolves all four colours once from the parent's theme, wires up the controls, and
 * installs a ViewModel subscription that lasts as long as the holder. Only while the holder is
 * activated does it also bind the details button and forward that command's results to
 * route-item-details navigation.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Courier.Droid.Services.Navigation;
using Courier.Models.Util;
using Courier.Resources;
using Courier.ViewModels;
using ReactiveUI;
using ReactiveUI.AndroidX;

namespace Courier.Droid.Views.RouteManagement;

public class PauseViewHolder : BaseViewHolder<PauseViewModel>
{
    #region _Colors_

    /// <summary>
    /// Each bind picks from these normal and completed colour pairs by viewModel.Completed, so
    /// resolving them once here avoids a resource lookup on every recycle.
    /// </summary>
    private readonly Color _titleTextColor;
    
    private readonly Color _titleTextColorCompleted;
    
    private readonly Color _timeTextColor;
    
    private readonly Color _timeTextColorCompleted;
    
    #endregion
    
    public PauseViewHolder(ViewGroup parent, StopViewType type)
        : base(parent, Resource.Layout.RoutePlan_Pause)
    {
        var context = parent.Context;
        _titleTextColor = context.Resources.GetColor(Resource.Color.redColorFont, context.Theme);
        _titleTextColorCompleted = context.Resources.GetColor(Resource.Color.redColorFontInactive, context.Theme);
        _timeTextColor = context.Resources.GetColor(Resource.Color.grayColorFont, context.Theme);
        _timeTextColorCompleted = context.Resources.GetColor(Resource.Color.grayColorLightFont, context.Theme);
        
        this.WireUpControls();

        // The title text is fixed, so later bindings change only its colour.
        Title.Text = AppResources.PauseTitle;
        
        // Sets the view when the view model changes
        this.WhenAnyValue(x => x.ViewModel)
            .Where(viewModel => viewModel is not null)
            .Do(viewModel =>
            {
                PopulateFromViewModel(viewModel, type);
            })
            .Subscribe();
        
        this.WhenActivated(disposables =>
        {
            // Switch keeps only the latest view model's command, so a recycled holder does not
            // navigate for an item it no longer shows.
            this.WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Select(viewModel => viewModel.ShowDetailsCommand)
                .Switch()
                .Do(args =>
                {
                    // The NavController is looked up from the item view each time navigation
                    // happens rather than being cached.
                    AndroidX.Navigation.Navigation.FindNavController(View).NavigateToRouteItemDetails(args);
                })
                .Subscribe()
                .DisposeWith(disposables);

            // Show details command
            this.BindCommand(ViewModel, x => x.ShowDetailsCommand, x => x.ShowDetailsButton)
                .DisposeWith(disposables);
        });

        // Local Methods
        
        void PopulateFromViewModel(PauseViewModel viewModel, StopViewType type)
        {
            Title.SetTextColor(viewModel.Completed ? _titleTextColorCompleted : _titleTextColor);
            // A pause with a Time shows that value; otherwise it shows its Duration.
            Time.Text = viewModel.Time ?? viewModel.Duration;
            Time.SetTextColor(viewModel.Completed ? _timeTextColorCompleted : _timeTextColor);
        
            // The connector lines above and below the marker depend only on the StopViewType given
            // to the constructor, not on the view model.
            TopRoutePath.Visibility = Utils.GetTopRoutePathVisibility(type);
            BottomRoutePath.Visibility = Utils.GetBottomRoutePathVisibility(type);
        
            StopImage.Visibility = Utils.GetStopImageVisibility(viewModel.Completed);
            int stopImageBackgroundLevel = Utils.GetStopImageBackgroundLevel(viewModel.Completed, viewModel.IsNext);
            // The level chosen from Completed and IsNext selects the marker background's state,
            // and the call is skipped when the container has no background.
            StopImageContainer.Background?.SetLevel(stopImageBackgroundLevel);
        }
    }
    
    [WireUpResource]
    private RoutePathView TopRoutePath { get; set; }
    
    [WireUpResource]
    private FrameLayout StopImageContainer { get; set; }
    
    [WireUpResource]
    private ImageView StopImage { get; set; }

    [WireUpResource]
    private RoutePathView BottomRoutePath { get; set; }

    [WireUpResource]
    private ImageView PauseImage { get; set; }

    [WireUpResource]
    private TextView Title { get; set; }
    
    [WireUpResource]
    private TextView Time { get; set; }
    
    [WireUpResource]
    private Button ShowDetailsButton { get; set; }
}
