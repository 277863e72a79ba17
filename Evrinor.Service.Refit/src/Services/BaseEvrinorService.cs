/*
 * Shared base for the service classes, holding the REST client and lazily resolved MvvmCross
 * dependencies in static fields, so every derived instance sees the same ones. It builds composite
 * cache keys and keeps the selected SimpleRoute both in memory and in the local live cache. It
 * also reads when a route header entry was cached, publishes a CacheValidationMessage saying
 * whether that entry is still fresh, and clears the cache under a shared semaphore. Constructing
 * any subclass drops the resolved dependencies and replaces the static RestService, so the most
 * recently constructed instance sets the client for all.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using QualaDor.Plugins.Logger;
using MvvmCross.Plugin.Messenger;
using Refit;
using Evrinor.Core.Interfaces;
using Evrinor.Core.Models.EntityResults;
using Evrinor.Core.Models.Lookup;
using Evrinor.Core.Models.Mvx.Messages;
using Evrinor.Core.Models.Navigation;
using Evrinor.Core.Models;

namespace Evrinor.Service.Refit.Services
{
    public abstract class BaseEvrinorService : IEvrinorTestService, IEvrinorService
    {
        /// <summary>
        /// Static and assigned by every constructor, so all subclasses share whichever client was
        /// passed last.
        /// </summary>
        protected static IEvrinorRestService RestService { get; private set; }

        /// <summary>
        /// Base names for cache entries; the route-in-progress header key is combined with route
        /// details by createCacheKeyWithRouteCodeAndRouteName before use.
        /// </summary>
        private const string _availableRoutesKey = "AvailableRoutes";
        private const string _continueRouteKey = "ContinueRoute";
        private const string _routeInProgressHeaderKey = "RouteInProgressHeader";
        private const string _routeInProgressBodyKey = "RouteInProgressBody";
        private const string _deliveriesInProgressKey = "DeliveriesInProgress";
        private const string _tanglingLegsKey = "TanglingLegs";
        private const string _serviceCentresKey = "ServiceCentres";
        /// <summary>
        /// Used as-is, not combined with route details, so only one selected route is cached at a
        /// time.
        /// </summary>
        private const string _selectedRouteKey = "CachedSelectedSimpleRoute";

        /// <summary>
        /// One permit; ClearStorage holds it, and being protected and static it lets subclasses
        /// serialize their own cache work with the clear.
        /// </summary>
        protected static SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);
        private static IEvrinorCustomerLogic _customerLogic;
        private static ILogService _logService;
        private static IEvrinorSettingsService _settingsService;
        private static IDeliveryService _deliveryService;
        private static IMvxMessenger _messenger;
        private static IEvrinorProfile _profileService;
        /// <summary>
        /// In-memory copy of the selected route. ResetInternalState does not touch it, and
        /// ClearStorage removes the cache entry but leaves this field as it is.
        /// </summary>
        private static SimpleRoute _route;

        /// <summary>
        /// Joins the parts with underscores, e.g. key "RouteInProgressHeader", name "North", code
        /// "R12", date code 7 gives "RouteInProgressHeader_North_R12_7"; a null name or code
        /// becomes an empty segment.
        /// </summary>
        public string createCacheKeyWithRouteCodeAndRouteName(string key, string routeName, string routeCode, ulong routeDateCode)
        {
            return $"{key}_{routeName}_{routeCode}_{routeDateCode.ToString()}";
        }


        protected IEvrinorCustomerLogic CustomerLogic
        {
            get
            {
                // Resolved on first read and cached; after ResetInternalState the next read
                // resolves again. The other dependency properties follow the same pattern.
                _customerLogic = _customerLogic ?? MvvmCross.Mvx.Resolve<IEvrinorCustomerLogic>();

                return _customerLogic;
            }
        }

        protected ILogService LogService
        {
            get
            {
                _logService = _logService ?? MvvmCross.Mvx.Resolve<ILogService>();

                return _logService;
            }
        }

        public IEvrinorSettingsService SettingsService
        {
            get
            {
                _settingsService = _settingsService ?? MvvmCross.Mvx.Resolve<IEvrinorSettingsService>();

                return _settingsService;
            }
        }

        public IDeliveryService DeliveryService
        {
            get
            {
                _deliveryService = _deliveryService ?? MvvmCross.Mvx.Resolve<IDeliveryService>();

                return _deliveryService;
            }
        }

        protected string AvailableRoutesKey
        {
            get { return _availableRoutesKey; }
        }

        protected string ContinueRouteKey
        {
            get { return _continueRouteKey; }
        }

        protected string RouteInProgressHeaderKey
        {
            get { return _routeInProgressHeaderKey; }
        }

        protected string RouteInProgressBodyKey
        {
            get { return _routeInProgressBodyKey; }
        }

        protected string TanglingLegsKey
        {
            get { return _tanglingLegsKey; }
        }

        protected string DeliveriesInProgressKey
        {
            get { return _deliveriesInProgressKey; }
        }

        protected string ServiceCentresKey
        {
            get { return _serviceCentresKey; }
        }

        protected DateTimeOffset AvailableRoutesExperation
        {
            get { return DefaultExperation; }
        }

        protected DateTimeOffset ContinueRouteExperation
        {
            get { return DefaultExperation; }
        }

        protected DateTimeOffset RouteAndDeliveriesInProgressExperation
        {
            get { return DefaultExperation; }
        }

        /// <summary>
        /// Computed on every read as now plus 12 hours, so each expiration is relative to the
        /// moment the entry is written; every public expiration property returns it.
        /// </summary>
        private DateTimeOffset DefaultExperation
        {
            get { return DateTimeOffset.Now.AddHours(12); }
        }

        protected DateTimeOffset ServiceCentresExperation
        {
            get { return DefaultExperation; }
        }

        protected DateTimeOffset StoreSurveyAnswersExperation
        {
            get { return DefaultExperation; }
        }

        public IMvxMessenger Messenger
        {
            get
            {
                _messenger = _messenger ?? MvvmCross.Mvx.Resolve<IMvxMessenger>();

                return _messenger;
            }
        }

        public IEvrinorProfile ProfileService
        {
            get
            {
                _profileService = _profileService ?? MvvmCross.Mvx.Resolve<IEvrinorProfile>();

                return _profileService;
            }
        }

        protected BaseEvrinorService(IEvrinorRestService restService)
        {
            // Clears the resolved dependencies before storing the client, so the next access
            // resolves them afresh.
            ResetInternalState();
            RestService = restService;
        }

        public void ResetInternalState()
        {
            _customerLogic = null;
            _logService = null;
            _settingsService = null;
            _deliveryService = null;
            _messenger = null;
            _profileService = null;
        }

        /// <summary>
        /// Returns the in-memory route first; otherwise it loads it from the cache. A missing key
        /// yields null without logging, other errors are logged and yield null, and a null result
        /// is kept, so the next call reads the cache again.
        /// </summary>
        public async Task<SimpleRoute> GetCachedSimpleRoute()
        {
            try
            {
                if (_route != null)
                    return _route;
                
                _route = await MvvmCross.Mvx.Resolve<ILocalLiveCacheService>()
                                              .GetObject<SimpleRoute>(_selectedRouteKey);
                return _route;
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
            catch (Exception ex)
            {
                LogService.Error("Error getting cached simple route", ex);
                return null;
            }
        }

        public async Task SetCachedSimpleRoute(SimpleRoute value)
        {
            // The cache write comes before the field update, so if the insert throws, the
            // in-memory route keeps its previous value.
            await MvvmCross.Mvx.Resolve<ILocalLiveCacheService>()
                                .InsertObject(_selectedRouteKey, value, ContinueRouteExperation);
            _route = value;
        }

        #region temporary work around hack
        
        /// <summary>
        /// Publishes invalid with a null timestamp when no creation time is found. Otherwise the
        /// entry's age is compared with the limit, e.g. created 5 hours ago with a 12-hour limit is
        /// valid, while 13 hours ago is not.
        /// </summary>
        protected async Task ValidateCacheValidityAndSendMessage( TimeSpan maxTimeCacheExpiration, string name, string code, ulong routeDateCode)
        {
            var validity = await GetCacheValidity(name, code, routeDateCode);
            if (!validity.HasValue)
            {
                Messenger.Publish(new CacheValidationMessage(
                    this, false, maxTimeCacheExpiration, null));
                return;
            }

            var isValid = (DateTimeOffset.Now - validity.Value) < maxTimeCacheExpiration;
            Messenger.Publish(new CacheValidationMessage(
                this, isValid, maxTimeCacheExpiration, validity.Value));
        }

        protected async Task<DateTimeOffset?> GetCacheValidity(string name, string code, ulong routeDateCode)
        {
            try
            {
                // Takes the first value the observable emits for the header key built from the
                // name, code and date code.
                var validity = await MvvmCross.Mvx.Resolve<ILocalLiveCacheService>()
                    .GetCreatedAt(createCacheKeyWithRouteCodeAndRouteName(RouteInProgressHeaderKey, name, code, routeDateCode))
                    .FirstAsync();
                return validity;
            }
            catch (Exception ex)
            {
                // Any failure, including an observable that completes without a value, ends up
                // here and returns null, which ValidateCacheValidityAndSendMessage reports as
                // invalid.
                LogService.Error($"An error has occured while checking the cache validity", ex);
                return null;
            }
        }
        
        public async Task ClearStorage()
        {
            try
            {
                // Waits for the shared permit so no other holder of it overlaps the clear; the
                // steps run in order: remove the selected route, flush, then vacuum.
                await semaphoreSlim.WaitAsync();
                await MvvmCross.Mvx.Resolve<ILocalLiveCacheService>()
                               .InvalidateObject<SimpleRoute>(_selectedRouteKey);
                await MvvmCross.Mvx.Resolve<ILocalLiveCacheService>()
                               .Flush();
                await MvvmCross.Mvx.Resolve<ILocalLiveCacheService>()
                               .Vacuum();
            }
            finally
            {
                // Runs in finally so the permit is returned even if a cache step throws.
                semaphoreSlim.Release();
            }
        }
        #endregion
    }
}
