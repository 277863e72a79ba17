/*
 * Base view model that can start a cache validity check on Start and reloads data under a busy
 * indicator each time the view becomes visible. Both tasks are exposed as INotifyTaskCompletion
 * properties so the UI can observe them. Subclasses override LoadData, and the generic variants
 * add an injected service.
 */
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using Nito.AsyncEx;
using Evrinor.Core.Interfaces;

namespace Evrinor.Core.ViewModels
{
    public abstract class BaseAsyncViewModel : BaseViewModel, IAsyncLoadedViewModel
    {
        protected BaseAsyncViewModel() 
        {
            LoadingMessage = TextSource.GetText("LoadingMessage");
        }

        protected string LoadingMessage { get; set; }

        public INotifyTaskCompletion Initialization { get; private set; }

        public INotifyTaskCompletion Resuming { get; private set; }

        public override void Start()
        {
            base.Start();

            // The check starts only when a health service exists, the view model allows it, and no
            // other check is already running. It passes the profile's maximum cache age, 30000 and
            // the shared cancellation token.
            if (HealthService != null && AllowCacheCheck && !HealthService.IsCacheAlreadyBeingChecked)
            {
                Initialization = NotifyTaskCompletion.Create(Task.Factory.StartNew(async () =>
                {
                    await HealthService.ValidateCacheValidity(ProfileService.MaxTimeCacheExpiration, 30000, HealthCheckCancellationTokenSource.Token);
                }));
            }
        }

        public override void OnMadeVisible()
        {
            base.OnMadeVisible();

            // Each time the view is shown, a new load starts and replaces the previous Resuming
            // task.
            Resuming = NotifyTaskCompletion.Create(LoadDataWithBusyIndicator());
        }

        public virtual async Task LoadDataWithBusyIndicator()
        {
            await RunWithBusyIndicator(async () => await LoadData(), LoadingMessage);    
        }

        /// <summary>
        /// The default completes immediately, so subclasses without data to load show the indicator
        /// only briefly.
        /// </summary>
        public virtual async Task LoadData() => await Task.FromResult(0);

    }

    public abstract class BaseAsyncViewModel<TEvrinorService>
        : BaseAsyncViewModel
        where TEvrinorService : class, IEvrinorService
    {
        /// <summary>
        /// Filled by MvvmCross property injection after construction, so it is not available inside
        /// constructors.
        /// </summary>
        [MvxInject]
        public TEvrinorService Service { get; set; }
    }

    public abstract class BaseAsyncViewModel<TEvrinorService, TBaseTextSource>
        : BaseAsyncViewModel
        where TEvrinorService : class, IEvrinorService
        where TBaseTextSource : class, IMvxViewModel
    {
        [MvxInject]
        public TEvrinorService Service { get; set; }
    }
}
