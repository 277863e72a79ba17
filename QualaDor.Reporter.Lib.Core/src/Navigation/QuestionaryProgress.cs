namespace QualaDor.Reporter.Lib.Core.Navigation
{
    /// <summary>
    /// Where a question stands in its questionary, as the navigator reports it.
    /// </summary>
    public class QuestionaryProgress
    {
    }
}
