namespace Courier.Models.Survey.Answer
{
    /// <summary>
    /// The answer to one input of a survey, keyed by the input's id.
    /// </summary>
    public abstract class Answer
    {
        protected Answer(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
