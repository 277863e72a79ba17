namespace Evrinor.Core.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Geocoding response.
    /// </summary>
    public class GeocodingResponse
    {
        #region Constructors

        /// <summary>
        /// Results can be null or empty when Status reports a failure; check Status first.
        /// </summary>
        public GeocodingResponse() { }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the results.
        /// </summary>
        /// <value>
        /// The results.
        /// </value>
        public IList<GeocodingResult> Results { get; set; }

        /// <summary>
        /// Gets or sets the status of the geocoding request.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public string Status { get; set; }

        /// <summary>
        /// Indicates what went wrong
        /// </summary>
        public string ErrorMessage { get; set; }
        #endregion
    }
}
