namespace Survey.Models.Basic.Question
{
    /// <summary>
    /// Date is 0, so an unset DateTimeInputKind equals Date.
    /// </summary>
    public enum DateTimeInputKind
    {
        Date,
        DateTime
    }
}
