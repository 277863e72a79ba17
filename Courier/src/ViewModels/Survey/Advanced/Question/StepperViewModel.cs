/*
 * Presents a numeric stepper question. Input starts at the question's default or 0, Min defaults
 * to 0, and Max is optional. AddCommand and SubtractCommand change Input by 1 and are enabled only
 * while Input is strictly inside the bounds. Each command also checks the bound itself before
 * changing the value.
 */
using System.Reactive;
using System.Reactive.Linq;
using Courier.ViewModels.Survey.Basic.Question;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Survey.Models.Advanced.Question;
using Survey.Presentation.Interfaces;

namespace Courier.ViewModels.Survey.Advanced.Question
{
    public class StepperViewModel : BaseQuestionViewModel,
        IComponentPresentation<double>
    {
        private const int DefaultValue = 0;
        private const int DefaultMin = 0;

        public StepperViewModel(Stepper stepper) : base(stepper)
        {
            Input = stepper.Default ?? DefaultValue;
            Title = stepper.Title;
            Max = stepper.Max;
            Min = stepper.Min ?? DefaultMin;

            AddCommand = ReactiveCommand.Create(
                () =>
                {
                    // When Max is null, the lifted comparison is false, so Add is unbounded.
                    if (Input >= Max)
                        return;

                    ++Input;
                },
                Max.HasValue
                    ? this
                        .WhenAnyValue(x => x.Input)
                        .Select(input => input < Max)
                        .ObserveOn(RxApp.MainThreadScheduler)
                    : Observable
                        .Return(true, RxApp.MainThreadScheduler));

            SubtractCommand = ReactiveCommand.Create(
                () =>
                {
                    // Only the lower bound is checked. For example, with Min 0 and Input 1, one
                    // press gives 0 and disables the command.
                    if (Input > Min)
                        --Input;
                },
                this
                    .WhenAnyValue(x => x.Input)
                    .Select(input => input > Min)
                    .ObserveOn(RxApp.MainThreadScheduler));
        }

        [Reactive]
        public double Input { get; set; }

        public string Title { get; }

        public double? Max { get; }

        public double Min { get; }

        public ReactiveCommand<Unit, Unit> AddCommand { get; }

        public ReactiveCommand<Unit, Unit> SubtractCommand { get; }
    }
}
