/*
 * Offers the map navigation services built by a factory as the options of one multiple-choice
 * list, and mirrors the chosen option's id into SelectedNavigationServiceId. Two commands then
 * start navigation to the constructor's coordinates with the chosen service. The "once" command
 * navigates directly. The "always" command first saves the chosen id to storage and then runs the
 * "once" command, so both commands share one enable condition. Any dependency not passed in is
 * resolved from Splat's locator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Factory.Service.Interfaces;
using Courier.Models;
using Courier.Services.Interfaces;
using Courier.Storage.Interfaces;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Core.ViewModels;
using EvriNor.Mobile.Core.ViewModels.Interfaces;
using Splat;
using Survey.Models.Basic.Question;

namespace Courier.ViewModels
{
    public class NavigationSelectionViewModel : BaseViewModel, IPageViewModel, ILoggingViewModel, IExceptionHandlingViewModel, IActivatableViewModel
    {
        public NavigationSelectionViewModel(Coordinates coordinates,
                                            string addressDescription,
                                            VehicleType vehicleType,
                                            IMapNavigationServiceFactory mapNavigationServiceFactory = null,
                                            IMapNavigationServiceIdStorage mapNavigationServiceIdStorage = null)
        {
            // The factory is called once, and the same collection supplies both the option ids and
            // the lookup at execution time, so a selected id always refers to a service from this
            // list.
            MapNavigationServices = (mapNavigationServiceFactory ?? Locator.Current.GetService<IMapNavigationServiceFactory>())
                .CreateMapNavigators();
            mapNavigationServiceIdStorage = mapNavigationServiceIdStorage ?? Locator.Current.GetService<IMapNavigationServiceIdStorage>();

            MultipleChoiceViewModel = new MultipleChoiceViewModel(MapNavigationServices
                .Select(service => new MultipleChoiceOption(service.Id, service.Name)).ToList(), null, 1);

            // An empty selection maps to a null id, which disables both commands; more than one
            // selected item would make SingleOrDefault throw.
            this.WhenAnyValue(x => x.MultipleChoiceViewModel.Input)
                .Select(input => input.SingleOrDefault()?.Id)
                .ObserveOn(RxApp.MainThreadScheduler)
                .BindTo(this, x => x.SelectedNavigationServiceId);

            // The coordinates, description and vehicle type are captured from the constructor, so
            // each execution navigates to the same destination; only the chosen service varies.
            NavigateOnceCommand = ReactiveCommand.Create(() => MapNavigationServices
                    .First(mapNavigationService => mapNavigationService.Id == SelectedNavigationServiceId)
                    .Navigate(coordinates, addressDescription, vehicleType),
                this.WhenAnyValue(x => x.SelectedNavigationServiceId)
                    .Select(id => !string.IsNullOrWhiteSpace(id))
                    .ObserveOn(RxApp.MainThreadScheduler));

            // Navigation runs once for each value Save emits, so a Save that completes without
            // emitting never navigates, and a Save error stops it; reusing
            // NavigateOnceCommand.CanExecute keeps both commands enabled together.
            NavigateAlwaysCommand = ReactiveCommand.CreateFromObservable(() => mapNavigationServiceIdStorage
                .Save(SelectedNavigationServiceId)
                .ObserveOn(RxApp.MainThreadScheduler)
                .SelectMany(_ => NavigateOnceCommand.Execute()),
                NavigateOnceCommand.CanExecute);
        }

        /// <summary>
        /// Only the binding in the constructor writes this, and its change notifications drive both
        /// commands' enable state.
        /// </summary>
        [Reactive]
        public string SelectedNavigationServiceId { get; private set; }

        public MultipleChoiceViewModel MultipleChoiceViewModel { get; }

        public ReactiveCommand<Unit, Unit> NavigateOnceCommand { get; }
        
        public ReactiveCommand<Unit, Unit> NavigateAlwaysCommand { get; }

        private IReadOnlyCollection<IMapNavigationService> MapNavigationServices { get; }

        public EvriNor.Mobile.Core.Services.Interfaces.ILoggingService LoggingService { get; set; }

        public EvriNor.Mobile.Core.Services.Exception.Interfaces.IExceptionService ExceptionService { get; set; }
    }
}
