namespace QualaDor.Reporter.Lib.Core
{
    /// <summary>
    /// Result of saving a questionary
    /// </summary>
    public enum QuestionairyProviderResultEnum
    {
        /// <summary>
        /// The names are kept as declared, because renaming a member breaks code that uses it by
        /// name.
        /// </summary>
        Succes,
        ConditionFailed,
        Failed
    }
}
