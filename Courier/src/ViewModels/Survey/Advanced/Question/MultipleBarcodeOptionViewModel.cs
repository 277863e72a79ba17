/*
 * Represents one barcode in a multiple-barcode question together with its option type. A status
 * label follows the Type property. The options command asks the view for a new type through an
 * interaction and applies the answer only when one was chosen, and that change refreshes the
 * label.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Courier.Resources;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using MultipleBarcode = Survey.Models.Advanced.Question.MultipleBarcode;

namespace Courier.ViewModels.Survey.Advanced.Question
{
    public class MultipleBarcodeOptionViewModel : BaseViewModel
    {
        public string Barcode { get; }

        [Reactive]
        public string? Status { get; private set; }

        [Reactive]
        public MultipleBarcode.MultipleBarcodeOptionType? Type { get; set; }

        public ReactiveCommand<Unit, MultipleBarcode.MultipleBarcodeOptionType?> OptionsCommand { get; }

        public Interaction<Unit, MultipleBarcode.MultipleBarcodeOptionType?> OptionsInteraction { get; }

        public MultipleBarcodeOptionViewModel(string barcode, MultipleBarcode.MultipleBarcodeOptionType? type)
        {
            Barcode = barcode;
            Type = type;
            
            // Scanned and null map to a null Status, which means no label. Unscannable, Manco and
            // Damaged each map to their own localized text. An enum value outside these cases
            // throws.
            this.WhenAnyValue(x => x.Type)
                .Select(t => t switch
                {
                    MultipleBarcode.MultipleBarcodeOptionType.Scanned => default,
                    MultipleBarcode.MultipleBarcodeOptionType.Unscannable => AppResources.SurveyMultipleBarcodeStatusUnscannable,
                    MultipleBarcode.MultipleBarcodeOptionType.Manco => AppResources.SurveyMultipleBarcodeStatusManco,
                    MultipleBarcode.MultipleBarcodeOptionType.Damaged => AppResources.SurveyMultipleBarcodeStatusDamaged,
                    null => default,
                    _ => throw new ArgumentOutOfRangeException(nameof(t), t, null)
                })
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(status => Status = status)
                .Subscribe();

            // The view registers a handler for this interaction and returns the chosen option, or
            // null.
            OptionsInteraction = new Interaction<Unit, MultipleBarcode.MultipleBarcodeOptionType?>();
            
            // Catch turns any error from Handle, for example when no handler is registered, into a
            // null result. The command therefore completes with null instead of failing.
            OptionsCommand = ReactiveCommand.CreateFromObservable(() => OptionsInteraction
                .Handle(Unit.Default)
                .Catch<MultipleBarcode.MultipleBarcodeOptionType?, Exception>(e => Observable.Return(default(MultipleBarcode.MultipleBarcodeOptionType?)))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(result =>
                {
                    // A null result, meaning the choice was dismissed, leaves Type as it was.
                    // Choosing Damaged sets Type, and the WhenAnyValue pipeline then sets Status
                    // to the damaged text.
                    if(result != default) Type = result;
                }));
        }
    }
}
