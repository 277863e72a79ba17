/*
 * Binds one available-route list row to its view model: each time the holder gets a non-null view
 * model, the row's time range, name, vehicle icon, day header, buttons and status are filled in.
 * Three buttons are bound to the overview, stop and continue commands. While the holder is
 * activated, results of the overview command navigate to route preparation. Controls are wired
 * first because the constructor sets button texts and bindings on them.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.Versioning;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Courier.Droid.Services.Interfaces;
using Courier.Droid.Services.Navigation;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Resources;
using Courier.ViewModels;
using ReactiveUI;
using ReactiveUI.AndroidX;
using Splat;
using AndroidX.ConstraintLayout.Widget;

namespace Courier.Droid.Views.AvailableRoutes
{
    public class AvailableRoutesViewHolder : BaseViewHolder<AvailableRouteViewModel>
    {
        private readonly IVehicleImageService _vehicleImageService;
        private readonly AvailableRoutesHeaderStyler _availableRoutesHeaderStyler;

        public AvailableRoutesViewHolder(View view) : base(view)
        {
            _vehicleImageService = Locator.Current.GetService<IVehicleImageService>();

            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.ExplicitOptIn);

            _availableRoutesHeaderStyler = new AvailableRoutesHeaderStyler(view.Context);

            CloseButton.Text = AppResources.AvailableRoutesCloseButtonText;
            ContinueButton.Text = AppResources.AvailableRoutesContinueButtonText;

            // This subscription is not tied to activation, so every later view model assignment
            // repopulates the row.
            this
                .WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Do(PopulateFromViewModel)
                .Subscribe();

            // BindCommand follows the ViewModel property, so the buttons switch to the new view
            // model's commands on rebinding.
            this.BindCommand(ViewModel, x => x.ShowRouteOverviewCommand, x => x.ShowDetailsButton);
            this.BindCommand(ViewModel, x => x.StopRouteCommand, x => x.CloseButton);
            this.BindCommand(ViewModel, x => x.ContinueRouteCommand, x => x.ContinueButton);

            this.WhenActivated(OnActivated);
        }

        [WireUpResource]
        private TextView Duration { get; set; }

        [WireUpResource]
        private TextView RouteName { get; set; }

        [WireUpResource]
        private Button ShowDetailsButton { get; set; }

        [WireUpResource]
        private ImageView RouteIcon { get; set; }

        [WireUpResource]
        private LinearLayout HeaderContainer { get; set; }

        [WireUpResource]
        private TextView HeaderWeekDay { get; set; }

        [WireUpResource]
        private TextView HeaderDay { get; set; }

        [WireUpResource]
        private View StatusIcon { get; set; }

        [WireUpResource]
        private TextView StatusText { get; set; }

        [WireUpResource]
        private Group ButtonsGroup { get; set; }
        
        [WireUpResource]
        private Button CloseButton { get; set; }

        [WireUpResource]
        private Button ContinueButton { get; set; }

        private void PopulateFromViewModel(AvailableRouteViewModel viewModel)
        {
            // Times are shown in the device's local zone as a 24-hour range, for example
            // 06:30-14:15.
            Duration.Text = string.Format("{0:HH:mm}-{1:HH:mm}", viewModel.StartTimeUtc.ToLocalTime(), viewModel.EndTimeUtc.ToLocalTime());
            var resources = View.Context.Resources;
            var name = viewModel.Name;
            RouteName.Text = name;
            // Names longer than 16 characters use the long-text size, so a 20-character name gets
            // route_name_long_text_size; GetDimension gives pixels, hence the Px unit.
            RouteName.SetTextSize(ComplexUnitType.Px, name.Length > 16 ? resources.GetDimension(Resource.Dimension.route_name_long_text_size) : resources.GetDimension(Resource.Dimension.route_name_default_text_size));
            RouteIcon.SetImageResource(_vehicleImageService.GetVehicleResourceId(viewModel.VehicleType));
            // Invisible keeps the header's space in the row when GroupHead is false.
            HeaderContainer.Visibility = viewModel.GroupHead ? ViewStates.Visible : ViewStates.Invisible;
            _availableRoutesHeaderStyler.Style(HeaderContainer, HeaderWeekDay, HeaderDay, viewModel.Today);
            HeaderWeekDay.Text = viewModel.HeaderViewModel.WeekDay;
            HeaderDay.Text = viewModel.HeaderViewModel.Day;

            // Gone removes the buttons' space entirely when not driving.
            ButtonsGroup.Visibility = viewModel.IsDriving ? ViewStates.Visible : ViewStates.Gone;
            StatusText.Text = viewModel.StatusText;
            // Requests a new layout pass so the row is measured again for the new status text.
            StatusText.RequestLayout();
            // IsDriving wins with level 1, then a Driving status gives 2, Completed gives 3, and
            // anything else gives 0; for example, IsDriving false with status Completed gives 3.
            StatusIcon.Background.SetLevel(viewModel.IsDriving
                ? 1
                : viewModel.RouteStatus == RouteStatus.Driving
                    ? 2
                    : viewModel.RouteStatus == RouteStatus.Completed
                        ? 3
                        : 0);
        }


        /// <summary>
        /// Each view model maps to its overview command's results, tapped to navigate; Switch drops
        /// the previous view model's stream, so only the current one navigates, and deactivation
        /// disposes it.
        /// </summary>
        private void OnActivated(CompositeDisposable disposables)
        {
            this
                .WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Select(viewModel => Observable.Do(viewModel.ShowRouteOverviewCommand, routePreparationArgs => AndroidX.Navigation.Navigation.FindNavController(View).NavigateToRoutePreparation(routePreparationArgs)))
                .Switch()
                .Subscribe()
                .DisposeWith(disposables);
        }
    }
}
