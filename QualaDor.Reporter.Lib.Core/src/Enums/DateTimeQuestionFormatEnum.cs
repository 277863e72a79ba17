namespace QualaDor.Reporter.Lib.Core.Enums
{
    /// <summary>
    /// Date time question format indicating wether it should include date, date & time or just time
    /// </summary>
    public enum DateTimeQuestionFormatEnum
    {
        /// <summary>
        /// Date & time input - show both
        /// </summary>
        DateAndTime,

        /// <summary>
        /// Only date input - hide time picker
        /// </summary>
        DateOnly,

        /// <summary>
        /// Only time input - hide date picker
        /// </summary>
        TimeOnly
    }
}
