namespace QualaDor.Reporter.Lib.Core.Evaluator
{
    /// <summary>
    /// Represents the equality mode for comparing equality in links and hide conditions.
    /// </summary>
    public enum EqualityEnum
    {
        /// <summary>
        /// Indicates that linked items are the same or link condition are the same.
        /// </summary>
        Equal,

        /// <summary>
        /// Indicates that linked items are NOT the same or link conditions are NOT the same.
        /// </summary>
        NotEqual,

        /// <summary>
        /// Indicates that linked items are smaller than the other.
        /// </summary>
        Smaller
    }
}
