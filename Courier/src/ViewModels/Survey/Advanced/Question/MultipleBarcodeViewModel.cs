/*
 * Presents a question about a set of barcodes. Each expected barcode gets an option view model,
 * seeded with the matching default type if there is one. HasItemsToScan tracks whether any option
 * is still not of type Web. StartScanningCommand builds a ScanningViewModel, navigates to it, and
 * emits ScanningArgs when navigation emits. Tags reported by that scanner turn the matching
 * options into Web, and Input returns every option that has a type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Models.Navigation;
using Courier.Services.Interfaces;
using Courier.ViewModels.Initializers.Interfaces;
using Courier.ViewModels.Survey.Basic.Question;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using EvriNor.Mobile.Scan.Models;
using EvriNor.Mobile.Scan.Services.Interfaces;
using Splat;
using Survey.Models.Advanced.Question.MultipleBarcode;
using Survey.Presentation.Interfaces;

namespace Courier.ViewModels.Survey.Advanced.Question
{
    public class MultipleBarcodeViewModel :
        BaseQuestionViewModel,
        IComponentPresentation<IReadOnlyCollection<MultipleBarcodeOption>>
    {
        public MultipleBarcodeViewModel(
            MultipleBarcode multipleBarcode,
            INavigationService navigationService = null) : base(multipleBarcode)
        {
            navigationService ??= Locator.Current.GetService<INavigationService>();

            // The default type for a barcode is looked up by Id. A barcode missing from Default,
            // or a null Default, leaves the option's Type null.
            InputViewModels = multipleBarcode.Barcodes
                .Select(barcode => new MultipleBarcodeOptionViewModel(barcode, multipleBarcode.Default?.FirstOrDefault(d => d.Id == barcode)?.Type))
                .ToList();

            // This re-evaluates whenever any option's Type changes. It emits true as long as at
            // least one option is not Web, and that value gates StartScanningCommand.
            HasItemsToScan = InputViewModels
                .Select(viewModel => viewModel.WhenAnyValue(x => x.Type))
                .CombineLatest()
                .Select(types => types.Any(type => type != MultipleBarcodeOptionType.Web));

            StartScanningCommand = ReactiveCommand.CreateFromObservable(
                () =>
                {
                    // The scanner is stored before navigating so the subscription below attaches
                    // to its Result. The ScanningArgs are built from this same instance after
                    // navigation emits, so they carry its final Target and Scanned lists.
                    ScanningViewModel = CreateScanningViewModel();
                    return navigationService
                        .Navigate(ScanningViewModel)
                        .Select(_ => new ScanningArgs(
                            Id,
                            ScanningViewModel.Target?.ToList(),
                            ScanningViewModel.Scanned.ToList()));
                }, HasItemsToScan.ObserveOn(RxApp.MainThreadScheduler));

            // Switch keeps only the newest scanner's Result subscribed. Starting a new scan drops
            // the previous scanner's results.
            this.WhenAnyValue(x => x.ScanningViewModel)
                .Where(viewModel => viewModel is not null)
                .ObserveOn(RxApp.TaskpoolScheduler)
                .Select(scanningViewModel => scanningViewModel.Result
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(result =>
                    {
                        // A scanned Id that matches no option is ignored.
                        if (InputViewModels.FirstOrDefault(option => option.Barcode == result.Id) is { } viewModel)
                            viewModel.Type = MultipleBarcodeOptionType.Web;
                    }))
                .Switch()
                .Subscribe();
        }

        /// <summary>
        /// Every barcode becomes the target, and the options already marked Web are passed in as
        /// scanned. For example, with 3 barcodes of which 1 is Web, the scanner starts at 1 of 3
        /// and needs 2 more tags.
        /// </summary>
        private ScanningViewModel CreateScanningViewModel() => new ScanningViewModel(
            this.Id,
            InputViewModels.Select(viewModel => viewModel.Barcode).ToList(),
            InputViewModels
                .Where(viewModel => viewModel.Type == MultipleBarcodeOptionType.Web)
                .Select(viewModel => viewModel.Barcode)
                .ToList());

        public IObservable<bool> HasItemsToScan { get; }

        [Reactive]
        private ScanningViewModel? ScanningViewModel { get; set; }

        /// <summary>
        /// Options whose Type is still null are left out. The result can therefore be shorter than
        /// InputViewModels.
        /// </summary>
        public IReadOnlyCollection<MultipleBarcodeOption> Input => InputViewModels
            .Where(viewModel => viewModel.Type is not null)
            .Select(viewModel => new MultipleBarcodeOption(viewModel.Barcode, viewModel.Type!.Value))
            .ToList();

        public IReadOnlyList<MultipleBarcodeOptionViewModel> InputViewModels { get; }

        public ReactiveCommand<Unit, ScanningArgs> StartScanningCommand { get; }

        /// <summary>
        /// Ids with no matching option are skipped. If an Id appears twice, the later entry's Type
        /// wins.
        /// </summary>
        public void SetInput(IEnumerable<MultipleBarcodeOption> input)
        {
            foreach (var i in input)
            {
                if (InputViewModels.
                    FirstOrDefault(vm => vm.Barcode == i.Id) is { } inputViewModel)
                    inputViewModel.Type = i.Type;
            }
        }
    }
}
