namespace QualaDor.Reporter.Lib.Core.Domain
{
    /// <summary>
    /// Abstract base class representing either a full questionary or a quick questionary
    /// </summary>
    public abstract class QuestionaryBase
    {
        /// <summary>
        /// The created GUID
        /// </summary>
        public string UniqueQuestionaryIdId { get; set; }

        /// <summary>
        /// Title of the questionary, descibes what the questionary is about
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Extra description to describe what the questionary is about 
        /// (for example)
        /// <para>Title = What did you do on vacation?</para>
        /// <para>SubTitle = Fill in what precautions you have taken and describe what you have done on vacation</para>
        /// </summary>
        public string SubTitle { get; set; }

        /// <summary>
        /// Icon for the questionary
        /// </summary>
        public string IconAsBase64 { get; set; }

        /// <summary>
        /// The person who have filled in this questionary
        /// </summary>
        public string FilledInBy { get; set; }

        /// <summary>
        /// Determines weather this questionary is completed/finished.
        /// </summary>
        public bool Finished { get; internal set; }
    }
}
