using System;

using QualaDor.Reporter.Lib.Core.Hiding;
using QualaDor.Reporter.Lib.Core.Linking;
using QualaDor.Reporter.Lib.Core.Skipping;

namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// The basic question interface for reporting
    /// </summary>
    public interface IQuestion : ISkippable, IHidable, ILinkable
    {
        /// <summary>
        /// Short description of what is asked by the question
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Optional add-on to description for more context 
        /// </summary>
        string SubDescription { get; set; }

        /// <summary>
        /// Unique identifier for the question (or task)
        /// </summary>
        string QuestionId { get; }

        /// <summary>
        /// The next question if the condition and equality for the linking are not satisfied
        /// </summary>
        IQuestion DefaultNextQuestion { get; set; }

        /// <summary>
        /// Indicates wether the question has been filled in by the user.
        /// </summary>
        bool IsFilledIn { get; set; }

        /// <summary>
        /// Retrieves the value of the given question as a string.
        /// </summary>
        string ValueToString();

        /// <summary>
        /// Latitude of where the answer is given
        /// </summary>
        double Latitude { get; set; }

        /// <summary>
        /// Longitude of where the answer is given
        /// </summary>
        double Longitude { get; set; }

        /// <summary>
        /// DateTime of when the answer is given
        /// </summary>
        DateTime? AnsweredOn { get; }

        /// <summary>
        /// Determines whether a question should be read only.
        /// </summary>
        bool ReadOnly { get; set; }
    }

    /// <summary>
    /// The typed base question interface for reporting
    /// </summary>
    public interface IQuestion<T> : IQuestion, ILinkable<T>
    {

        /// <summary>
        /// If no value is set, it defaults to the DefaultValue.
        /// </summary>
        T DefaultValue { get; }

        /// <summary>
        /// Set or get the value of the question.
        /// </summary>
        T Value { get; set; }

        /// <summary>
        /// Try to convert a string representation of type T into type T.
        /// </summary>
        /// <param name="stringRepresentation">The input, the string representation of T.</param>
        /// <param name="typeToConvert">The converted value, the value T.</param>
        /// <returns>true when succesfully converted, false otherwise.</returns>
        bool TryParseValueFromString(string stringRepresentation, out T typeToConvert);

    }
}
