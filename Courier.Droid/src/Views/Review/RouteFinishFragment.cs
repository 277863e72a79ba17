/*
 * This fragment builds its view model from the route and company ids in its arguments. It binds
 * the rating, the message and the complete button two-way, and shows a progress bar while the view
 * model reports activity. Any result from the complete command moves the app to the available
 * routes.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Navigation;
using Courier.Droid.Services.Navigation;
using Courier.ViewModels;
using EvriNor.Mobile.Core.Initializers.Interfaces;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.Views.Interfaces;
using ReactiveUI;
using ReactiveUI.AndroidX;
using Splat;

namespace Courier.Droid.Views.Review
{
    /// <summary>
    /// The end of a route: the courier may rate it and leave a message, then goes back to the
    /// available routes.
    /// </summary>
    public class RouteFinishFragment : ReactiveFragment<RouteFinishViewModel>, IPageView<RouteFinishViewModel>
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Arguments must hold the route-finish args; they are read before the view exists.
            var args = Arguments.GetRouteFinishArgs();
            ViewModel = new RouteFinishViewModel(args.RouteId, args.CompanyId);
            // The initializer runs on the task pool. Subscribe only starts it, and its result is
            // ignored.
            Locator.Current.GetService<IPageViewInitializer>().InitAsync(this, RxApp.TaskpoolScheduler).Subscribe();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_route_finish, container, false);
            this.WireUpControls(view);

            this.WhenActivated(disposables =>
            {
                // Two-way bindings, so a restored view model fills the controls and user input
                // flows back.
                this.Bind(ViewModel, x => x.Rating, x => x.RatingView.Rating).DisposeWith(disposables);
                this.Bind(ViewModel, x => x.Message, x => x.Message.Text).DisposeWith(disposables);
                this.BindCommand(ViewModel, x => x.CompleteRouteCommand, x => x.CompleteRouteButton).DisposeWith(disposables);
                // Gone rather than Invisible, so the bar takes no space while hidden.
                this.WhenAnyValue(x => x.ViewModel.ShowActivity)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(showActivity => Progress.Visibility = showActivity ? ViewStates.Visible : ViewStates.Gone)
                    .DisposeWith(disposables);
                // Every value the command emits navigates, whatever it is. View is the root
                // returned below, so this runs only after OnCreateView has returned it.
                this.WhenAnyObservable(x => x.ViewModel.CompleteRouteCommand)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(_ => Navigation.FindNavController(View).NavigateToAvailableRoutes())
                    .DisposeWith(disposables);
            });

            return view;
        }

        public ILoggingService LoggingService { get; set; }

        private RatingView RatingView { get; set; }

        private EditText Message { get; set; }

        private Button CompleteRouteButton { get; set; }

        private ProgressBar Progress { get; set; }
    }
}
