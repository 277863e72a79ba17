/*
 * Base for a bindable form field that holds a value, an obligatory flag and an error message, each
 * raising a change notification. Subclasses define IsNotValid. Validate marks the field as
 * validated and re-raises IsNotValid so bound views read it again.
 */
using MvvmCross.ViewModels;

namespace Evrinor.Core.Validation
{
    public abstract class Validatable<T> : MvxNotifyPropertyChanged
    {
        private T _value;

        public T Value
        {
            get { return _value; }
            set { this.RaiseAndSetIfChanged(ref _value, value, () => Value); }
        }

        public bool Obligatory { get; set; }

        private bool _validated;

        public bool Validated
        {
            get { return _validated; }
            set { this.RaiseAndSetIfChanged(ref _validated, value, ()=>Validated); }
        }
        
        public void Validate()
        {
            Validated = true;
            // IsNotValid has no backing field, so views would not refresh it without this explicit
            // raise.
            this.RaisePropertyChanged(() => IsNotValid);
        }

        public abstract bool IsNotValid { get; internal set; }

        private string _errorMessage;

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { this.RaiseAndSetIfChanged(ref _errorMessage, value, () => ErrorMessage); }
        }
    }
}
