namespace QualaDor.Reporter.Lib.Core
{
    /// <summary>
    /// Skipping mode
    /// </summary>
    public enum SkippingMode
    {
        /// <summary>
        /// When any of the related questions causes a skip, skip the question and continue
        /// </summary>
        Any,

        /// <summary>
        /// When all of the related questions cause a skip, skip the question and continue.
        /// </summary>
        All,
    }
}
