/*
 * Lists the routes a user can claim, narrowed by free-text search, and opens one when it is
 * selected. Start caches localized labels that GetAvailableRoutes passes into every
 * PresentableRouteOverview, so Start should run before any load. Changing SearchQuery starts a new
 * load. LoadData asks the service for its available routes and ReloadData for the latest ones;
 * both go through LoadDataErrorHandling and assign AvailableRoutes, which in turn recomputes
 * HasAvailableRoutes. The SelectRoute command hands the selected route to RouteViewModelOpener,
 * along with a claim callback and a navigation callback.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Linq;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Evrinor.Core.Interfaces;
using QualaDor.Plugins.Logger;
using Evrinor.Core.Models.Utils;
using Evrinor.Core.PresentableModels;
using Evrinor.Core.Models;
using System.Reactive.Linq;
using Evrinor.Core.Models;
using Evrinor.Core.Interfaces.SelfRegistration;
using Evrinor.Core.ViewModels.SelfRegistration.Models;
using QualaDor.Reporter.Lib.Core.Domain;
using Acr.UserDialogs;
using MvvmCross.Commands;

namespace Evrinor.Core.ViewModels
{
    public class AvailableRoutesViewModel : UserStateBaseViewModel<IRouteService>
    {

        private string _searchQuery;
        private ObservableCollection<PresentableRouteOverview> _availableRoutes;
        private bool _hasAvailableRoutes;
        private PresentableRouteOverview _selectedRoute;

        private string _stopRouteOverviewText = string.Empty;

        private string _pieceText = string.Empty;

        public const string locStopText = "StopsLabelAvailableRoutes";
        public const string locLoadingMessage = "LoadingMessage";
        public const string locEmptyUserName = "EmptyUsername";
        public const string locRouteClaimFail = "RouteClaimFail";
        internal const string locPiecesText = "PiecesText";
        internal const string locRouteDetails = "GetRouteDetails";




        public override void Start()
        {
            base.Start();
            // These labels are read once here and reused for every route row; rows built before
            // Start get the empty-string defaults.
            _stopRouteOverviewText = TerminologySource.GetText(locStopText);
            _pieceText = TextSource.GetText(locPiecesText);
            LoadingMessage = TextSource.GetText(locLoadingMessage);
        }

        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                // An unchanged value does not trigger a reload, so setting the same text again
                // does not fetch again.
                if (value != _searchQuery)
                {
                    _searchQuery = value;
                    RaisePropertyChanged(() => SearchQuery);
                    // UpdateSearch is not awaited, so the setter returns before the filtered list
                    // arrives.
                    UpdateSearch();
                }
            }
        }

        public async void UpdateSearch()
        {
            await LoadData();
        }

        public ObservableCollection<PresentableRouteOverview> AvailableRoutes
        {
            get => _availableRoutes;
            set
            {
                this.RaiseAndSetIfChanged(ref _availableRoutes, value);
                // Recomputed on every assignment, so assigning an empty collection sets
                // HasAvailableRoutes to false.
                HasAvailableRoutes = _availableRoutes.Count > 0;
            }
        }

        public bool HasAvailableRoutes
        {
            get => _hasAvailableRoutes;
            set => this.RaiseAndSetIfChanged(ref _hasAvailableRoutes, value);
        }

        public PresentableRouteOverview SelectedRoute
        {
            get => _selectedRoute;
            set => this.RaiseAndSetIfChanged(ref _selectedRoute, value);
        }

        /// <summary>
        /// Returns null when no pre-claim survey is configured. Otherwise it shows a text prompt
        /// titled with the survey title and returns what was typed. Cancelling throws instead of
        /// returning.
        /// </summary>
        public async Task<string> GetExtraPayLoadFromPreClaimSurveyUnSafe()
        {
            if (ProfileService.PreClaimSurvey == null)
            {
                return null;
            }
            var installPrompt = await DialogService.PromptAsync(new PromptConfig
            {
                InputType = InputType.Default,
                Title = ProfileService.PreClaimSurvey.Title
            });
            if (installPrompt.Ok == false)
            {
                throw new Exception("user canceled");
            }
            return installPrompt.Value;
        }

        public virtual ICommand SelectRoute
        {
            get
            {
                // A new command is built on each get, and it reads SelectedRoute only when it
                // runs. The first callback claims the route under a busy indicator, passing null
                // as the last argument. The second callback navigates to RouteViewModel with the
                // same route identity and the profile's AskChangeStartLocation flag.
                return new MvxAsyncCommand(() => RouteViewModelOpener.Open(
                    SelectedRoute.Name,
                    SelectedRoute.Code,
                    SelectedRoute.RouteDateCode,
                    () =>
                    {
                        return RunWithBusyIndicator(() => Service.ClaimRoute(SelectedRoute.Name, SelectedRoute.Code, SelectedRoute.RouteDateCode, null), BaseTextSource.GetText(locRouteDetails));
                    },
                    _ =>
                    {
                        ShowViewModel<RouteViewModel, RouteViewModel.RouteViewModelInitParams>(new RouteViewModel.RouteViewModelInitParams(SelectedRoute.Name, SelectedRoute.Code, SelectedRoute.RouteDateCode, ProfileService.AskChangeStartLocation));
                    }));
            }
        }

        public override async Task LoadData()
        {
            await LoadDataErrorHandling(async () =>
            {
                // Passing false makes GetAvailableRoutes call Service.GetAvailableRoutes.
                AvailableRoutes = await GetAvailableRoutes(false);
            });
        }

        public override async Task ReloadData()
        {
            await LoadDataErrorHandling(async () =>
            {
                // Passing true makes GetAvailableRoutes call Service.GetLatestAvailableRoutes
                // instead.
                AvailableRoutes = await GetAvailableRoutes(true);
            });
        }
        
        /// <summary>
        /// An ArgumentException from the action is handled here: the service centre cached under
        /// "_cachedSelectedSvc" is read back and passed to SetServiceCentreAndNavigate under the
        /// loading message. Any other exception is rethrown to RunWithGenericErrorHandeling.
        /// </summary>
        public async Task LoadDataErrorHandling(Func<Task> actionToRun)
        {
            await RunWithGenericErrorHandeling(async () =>
            {
                try
                {
                    await actionToRun();
                }
                catch (ArgumentException)
                {
                    var sc = await Mvx.Resolve<ILocalLiveCacheService>().GetObject<ServiceCentre>("_cachedSelectedSvc");
                    await RunWithBusyIndicator(async () => await SetServiceCentreAndNavigate(sc), LoadingMessage);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            });
        }

    private async Task<ObservableCollection<PresentableRouteOverview>> GetAvailableRoutes(bool forceRefresh = false)
    {
            // The current time in Unix milliseconds is the reference time sent to both service
            // queries.
            var now = (ulong)Utils.ConvertToUnixTimeInMillisecondsUtc(DateTime.Now);
            var routeFinderResults = forceRefresh ? await Service.GetLatestAvailableRoutes(now) : await Service.GetAvailableRoutes(now);
            // A blank or whitespace query keeps every route. Otherwise the trimmed query must
            // appear, case-insensitively, in the trimmed description; for example, " nor " matches
            // "North Loop".
            var availableRoutes = new ObservableCollection<PresentableRouteOverview>(
                routeFinderResults.Where(x => string.IsNullOrWhiteSpace(SearchQuery) || x.RouteDescription.Trim().ToLower().Contains(SearchQuery.Trim().ToLower()))
                                  .Select(x => new PresentableRouteOverview(x, _stopRouteOverviewText, _pieceText))
            );
            // The logged count is taken before filtering, so it can be larger than the number of
            // rows shown.
            Mvx.Resolve<ILogService>().InfoFormat("Retrieving available routes {0} with filter {1}", routeFinderResults.Count, _searchQuery);
            return availableRoutes;
        }



    }
}
