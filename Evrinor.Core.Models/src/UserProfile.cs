/*
 * User settings serialized by data contract: theme and language as strings, whether to share
 * location, and whether to show unformatted addresses. That last setting starts as true on
 * construction.
 */
namespace Evrinor.Core.Models
{

    using System.Runtime.Serialization;

    /// <summary>
    /// User profile.
    /// </summary>
    [DataContract]
    public class UserProfile
    {
        #region Public Properties

        [DataMember(Name = "Theme")]
        public string Theme { get; set; }

        [DataMember(Name = "ApplicationLanguage")]
        public string ApplicationLanguage { get; set; }

        [DataMember(Name = "ShareLocation")]
        public bool ShareLocation { get; set; }

        [DataMember] public bool ShowUnformattedAddress { get; set; } = true;

        #endregion
    }
}
