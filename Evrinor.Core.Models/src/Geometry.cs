/*
 * Spatial part of a geocoding result: a point location, a location-type string and two rectangles,
 * bounds and viewport. Each rectangle is given by opposite corners.
 */
namespace Evrinor.Core.Models
{
    using System.Runtime.Serialization;

    [DataContract]
    public class Geometry
    {
        #region Constructors

        public Geometry()
        {
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Bounds and Viewport share the Bounds type, and either is null when its key is absent.
        /// </summary>
        [DataMember(Name = "bounds")]
        public Bounds Bounds { get; set; }

        [DataMember(Name = "location")]
        public Location Location { get; set; }

        [DataMember(Name = "location_type")]
        public string LocationType { get; set; }

        [DataMember(Name = "viewport")]
        public Bounds Viewport { get; set; }

        #endregion
    }


}
