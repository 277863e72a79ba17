namespace Evrinor.Core.Models
{
    using System.Runtime.Serialization;

    [DataContract]
    public class ServiceCentre
    {
        #region Constructors and Destructors

        public ServiceCentre(string code, string country)
        {
            this.Code = code;
            this.Country = country;
        }

        public ServiceCentre(string code, string name, string country)
        {
            this.Code = code;
            this.Name = name;
            this.Country = country;
        }

        public ServiceCentre()
        {
            // Chained assignment sets all three to empty; the other constructors leave Name null
            // where not given.
            this.Name = this.Code = this.Country = string.Empty;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets the HubCode of the ServiceCentre.
        /// </summary>
        [DataMember(Name = "Code")]
        public string Code { get; set; }

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the Country.
        /// </summary>
        [DataMember(Name = "Country")]
        public string Country { get; set; }

        #endregion
    }
}
