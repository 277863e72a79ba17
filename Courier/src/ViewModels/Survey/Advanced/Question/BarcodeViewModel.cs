/*
 * Backs a barcode question whose answer comes from a separate scanning screen. The scan command
 * navigates to the current ScanningViewModel and emits ScanningArgs carrying this question's Id.
 * The constructor's pipeline listens to that scanner's results, copies each result's Id into
 * Input, and then swaps in a fresh ScanningViewModel for the next scan.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Services.Interfaces;
using Courier.ViewModels.Survey.Basic.Question;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Scan.Models;
using Survey.Models.Advanced.Question;
using Survey.Presentation.Interfaces;
using Splat;
using Courier.Models.Navigation;

namespace Courier.ViewModels.Survey.Advanced.Question
{
    public class BarcodeViewModel : BaseQuestionViewModel, IComponentPresentation<string>
    {

        [Reactive]
        public ScanningViewModel ScanningViewModel { get; set; }

        [Reactive]
        public string Input { get; set; }

        public ReactiveCommand<Unit, ScanningArgs> ScanCommand { get; }

        public BarcodeViewModel(Barcode input, INavigationService? navigationService = null) : base(input)
        {
            // When no service is passed in, the one registered with Splat's locator is used.
            navigationService ??= Locator.Current.GetService<INavigationService>();
            
            ScanningViewModel = new ScanningViewModel(this.Id);
           
            ScanCommand = ReactiveCommand.CreateFromObservable<ScanningArgs>(() =>
                navigationService
                    .Navigate(ScanningViewModel)
                    .Select(_ => new ScanningArgs(this.Id)));

            // Switch keeps only the latest ScanningViewModel's Result subscribed. Each result sets
            // Input and then replaces ScanningViewModel, which re-fires WhenAnyValue and switches
            // to the new instance, so every scan uses a fresh scanner.
            this.WhenAnyValue(x => x.ScanningViewModel)
                .ObserveOn(RxApp.TaskpoolScheduler)
                .Select(scanningViewModel => scanningViewModel.Result.ObserveOn(RxApp.MainThreadScheduler).Do(result => Input = result.Id))
                .Switch()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(_ => ScanningViewModel = new ScanningViewModel(this.Id))
                .Subscribe();
        }
    }
}
