/*
 * Shows one multiple-barcode question as a list of option rows plus a scan button. Each non-null
 * ViewModel gets a new MultipleBarcodeOptionAdapter built from its InputViewModels. While the
 * holder is active, the scan command is bound, each value it emits is used to navigate to
 * scanning, and the button is shown only while HasItemsToScan is true.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Courier.Droid.Services.Navigation;
using Courier.Droid.Views.Survey.Basic;
using Courier.ViewModels.Survey.Advanced.Question;
using Courier.Resources;
using ReactiveUI;

namespace Courier.Droid.Views.Survey.Advanced.Question
{
    public class MultipleBarcodeViewHolder : BaseViewHolder<MultipleBarcodeViewModel>
    {
        public MultipleBarcodeViewHolder(ViewGroup parent) : base(parent, Resource.Layout.MultipleBarcodeViewHolder)
        {
            // Implicit wiring matches each property to the view whose resource id has the same
            // name, so the two properties below need no attribute.
            this.WireUpControls(ControlFetcherMixin.ResolveStrategy.Implicit);

            ScanButton.Text = AppResources.SurveyMultipleBarcodeScanButton;

            var context = parent.Context;

            RecyclerView.SetLayoutManager(new LinearLayoutManager(context));

            var dividerHeight = (int)parent.Context.Resources.GetDimension(Resource.Dimension.survey_item_spacing);

            RecyclerView.AddItemDecoration(new Courier.Droid.Views.Survey.Basic.DividerItemDecoration(dividerHeight));
            
            // This runs outside WhenActivated, so the list fills even before activation. Binding
            // to another view model swaps in a fresh adapter rather than updating the old one.
            this
                .WhenAnyValue(x => x.ViewModel)
                .Where(viewModel => viewModel != null)
                .Select(viewModel => new MultipleBarcodeOptionAdapter(viewModel.InputViewModels))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(adapter => RecyclerView.SetAdapter(adapter))
                .Subscribe();

            // Everything here is disposed on deactivation. Navigation uses the controller found
            // from this holder's View and runs on the main thread.
            this.WhenActivated(disposables =>
            {
                this
                    .WhenAnyObservable(x => x.ViewModel.StartScanningCommand)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(args => AndroidX.Navigation.Navigation.FindNavController(this.View).NavigateToScanning(args))
                    .Subscribe()
                    .DisposeWith(disposables);

                this
                   .BindCommand(ViewModel, x => x.StartScanningCommand, x => x.ScanButton)
                   .DisposeWith(disposables);

                this
                    .WhenAnyObservable(x => x.ViewModel.HasItemsToScan)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(canScan => ScanButton.Visibility = canScan ? ViewStates.Visible : ViewStates.Gone)
                    .Subscribe()
                    .DisposeWith(disposables);
            });
        }

        RecyclerView RecyclerView { get; set; }
        Button ScanButton { get; set; }
    }
}
