using System.Collections.ObjectModel;
using QualaDor.Reporter.Lib.Core.Domain;
using QualaDor.Reporter.Lib.Core.Validation;

namespace QualaDor.Reporter.Lib.Core.Interfaces
{
    /// <summary>
    /// Question types are registered by type. The new() constraint lets the host create instances.
    /// Validators are bound to a validatable question type.
    /// </summary>
    public interface IPlugInHost
    {
        ReadOnlyCollection<IQuestion> SupportedQuestionTypes { get; }
        void RegisterQuestion<TQuestion>() where TQuestion:IQuestion, new();
        void UnregisterQuestion<TQuestion>() where TQuestion : IQuestion, new();
        bool Contains<TQuestion>() where TQuestion : IQuestion, new();
        void RegisterValidatorFor<TQuestion,TValidator>() where TQuestion:IValidatable  where TValidator:IValidator,new();
        /// <summary>
        /// This takes a question instance, while registering a validator takes a type parameter.
        /// </summary>
        void UnregisterValidator(IValidatable questionToUnregisterValidatorFor);
    }
}
