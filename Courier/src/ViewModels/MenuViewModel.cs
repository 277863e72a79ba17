/*
 * Holds the side menu's state: the profile name and email, route figures, and the commands the
 * menu binds to. The email is read once from the auth service at construction. The name follows
 * user storage and is updated on the main thread. The command properties are settable reactive
 * properties. The To stream uses WhenAnyObservable, so it follows whichever stops-list and
 * back-to-route commands are current.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Models;
using Courier.Models.Navigation;
using Courier.Models.Util;
using Courier.Storage.Interfaces;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.Services.Interfaces;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using Splat;

namespace Courier.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        public MenuViewModel(
            MenuType menuType,
            ReactiveCommand<Unit, Unit> logoutCommand,
            IUserStorage userStorage = null,
            IFirebaseAuthService firebaseAuthService = null)
        {
            MenuType = menuType;
            LogoutCommand = logoutCommand;
            firebaseAuthService ??= Locator.Current.GetService<IFirebaseAuthService>();
            userStorage ??= Locator.Current.GetService<IUserStorage>();
            ProfileEmail = firebaseAuthService.CurrentUserEmail;
            // Placeholder that only returns false until the property is given another command.
            StopRouteCommand = ReactiveCommand.Create(() => false);
            // Observable.Return(false) as canExecute keeps this command disabled, so its empty-id
            // StopsArgs is not emitted unless the command is replaced.
            ShowStopsListCommand = ReactiveCommand.Create(() => new StopsArgs(string.Empty, string.Empty), 
                Observable.Return(false));
            ShowAvailableRoutesCommand = ReactiveCommand.Create(() => { });
            // Disabled in the same way as the stops-list command; its empty ids and null value are
            // not emitted unless the property is replaced.
            BackToRouteCommand = ReactiveCommand.Create(() => new RouteItemDetailsArgs(string.Empty, string.Empty, null),
                Observable.Return(false));
            
            // A null user gives a null name. Values are moved to the main thread before they reach
            // the bound property.
            userStorage.Get()
                .Select(user => user?.Name)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, x => x.ProfileName);
        }

        [Reactive]
        public MenuType MenuType { get; set; }

        [Reactive]
        public string ProfileName { get; set; }
        
        [Reactive]
        public string ProfileEmail { get; set; }

        [Reactive]
        public string RouteName { get; set; }
        
        [Reactive]
        public string TotalStops { get; set; }
        
        [Reactive]
        public string TotalDistanceKm { get; set; }

        public ReactiveCommand<Unit, Unit> LogoutCommand { get; }

        [Reactive]
        public ReactiveCommand<Unit, bool> StopRouteCommand { get; set; }
        
        [Reactive]
        public ReactiveCommand<Unit, StopsArgs> ShowStopsListCommand { get; set; }
        
        [Reactive]
        public ReactiveCommand<Unit, Unit> ShowAvailableRoutesCommand { get; set; }
        
        [Reactive]
        public ReactiveCommand<Unit, RouteItemDetailsArgs> BackToRouteCommand { get; set; }

        /// <summary>
        /// The page that shows the menu; its view sets it.
        /// </summary>
        public IPageViewModel ViewModel { get; set; }

        /// <summary>
        /// Emits when the menu leads away from its page: to the stops list or back to the route.
        /// </summary>
        public IObservable<Unit> To => this.WhenAnyObservable(x => x.ShowStopsListCommand).Select(_ => Unit.Default)
            .Merge(this.WhenAnyObservable(x => x.BackToRouteCommand).Select(_ => Unit.Default));
    }
}
