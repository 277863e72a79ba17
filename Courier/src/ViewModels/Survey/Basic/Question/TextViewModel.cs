/*
 * Text question that starts from the model's default and, when a maximum length is set, keeps a
 * "length/max" indicator in step with Input while the view is active.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Survey.Models.Basic.Question;
using Survey.Presentation.Interfaces;

namespace Courier.ViewModels.Survey.Basic.Question
{
    public class TextViewModel : BaseQuestionViewModel, IComponentPresentation<string>
    {
        public TextViewModel(Text text) : base(text)
        {
            Input = text.Default;
            Placeholder = text.Placeholder;
            MaxLength = text.Max;
            // The first indicator is computed here so it exists before activation, with a null
            // Input counting as 0. A default of "abc" with max 10 gives "3/10". With no max, the
            // indicator stays null.
            LengthIndication = MaxLength == default ? default : CreateLengthIndication(Input?.Length ?? 0, MaxLength.Value);
            
            // The binding lives only while the view is activated and is disposed on deactivation.
            // MaxLength is read-only, so checking it once per activation is enough.
            this.WhenActivated(disposables =>
            {
                if (MaxLength != default)
                {
                    this
                        .WhenAnyValue(x => x.Input)
                        .Select(input => input?.Length ?? 0)
                        .Select(length => CreateLengthIndication(length, MaxLength.Value))
                        .BindTo(this, x => x.LengthIndication)
                        .DisposeWith(disposables);
                }
            });
        }

        private static string CreateLengthIndication(int length, int maxLength) => $"{length}/{maxLength}";
            
        [Reactive]
        public string? Input { get; set; }
        
        public string? Placeholder { get;  }
        
        public int? MaxLength { get; }
        
        [Reactive]
        public string? LengthIndication { get; private set; }
    }
}
