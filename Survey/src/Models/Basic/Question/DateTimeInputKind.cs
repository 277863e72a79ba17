namespace Survey.Models.Basic.Question
{
    /// <summary>
    /// Date is 0, so an unset DateTimeInputKind equals Date.
    /// </summary>
    public enum DateTimeInputKind
    {
        Date,
        DateTime,
        // The name the Android view reads for DateTime, whose date and time pickers it shows
        // with a separator between them.
        Separator = DateTime
    }
}
