namespace QualaDor.Reporter.Lib.Core.Interfaces
{
    /// <summary>
    /// Provides Filtering for certain operations in the core 
    /// </summary>
    public enum QuestionFilterMode
    {
        /// <summary>
        /// Each mode is its own value. Value 3 is not defined, and the combined filter has its own
        /// member, 4.
        /// </summary>
        None = 0,
        NoHiddenQuestions = 1,
        NoSummaryHiddenQuestions = 2,
        NoHiddenAndSummaryHiddenQuestions = 4,
        Answered = 8

    }
}
