/*
 * A string field that is invalid while it is obligatory and its value is null or empty. New
 * instances start as obligatory.
 */
namespace Evrinor.Core.Validation
{
    public class ValidatableString : Validatable<string>
    {
        public ValidatableString(string errorMessage = "")
        {
            ErrorMessage = errorMessage;
            Obligatory = true;
        } 
        
        public override bool IsNotValid
        {
            get { return Obligatory && string.IsNullOrEmpty(Value); }
            internal set { }
        }
    }
}
