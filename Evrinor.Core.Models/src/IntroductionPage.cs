namespace Evrinor.Core.Models
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Model used for the introduction pages presented on application start.
    /// </summary>
    [DataContract]
    public class IntroductionPage
    {
        /// <summary>
        /// Not serialized: no property has DataMember, so a data contract serializer would write
        /// none of them.
        /// </summary>
        public IntroductionPage() { }

        #region properties

        /// <summary>
        /// Image that has to be presented.
        /// </summary>
        public byte[] Image { get; set; }

        /// <summary>
        /// Header text for the introduction page.
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// Description text for the introduction page.
        /// </summary>
        public string DescriptionText { get; set; }

        #endregion
    }
}
