namespace QualaDor.Reporter.Lib.Core.Navigation
{
    /// <summary>
    /// Where a question stands in its questionary: its position (1-based) among the questions
    /// that are walked, and how many there are.
    /// </summary>
    public class QuestionaryProgress
    {
        public QuestionaryProgress(int position, int total)
        {
            Position = position;
            Total = total;
        }

        public int Position { get; }
        public int Total { get; }
    }
}
