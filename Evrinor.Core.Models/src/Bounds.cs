/*
 * Describes a rectangular area by its northeast and southwest corner points, read from the
 * lowercase keys of the same names.
 */
namespace Evrinor.Core.Models
{
    using System.Runtime.Serialization;

    [DataContract]
    public class Bounds
    {
        public Bounds()
        {
        }

        [DataMember(Name = "northeast")]
        public Location Northeast { get; set; }

        [DataMember(Name = "southwest")]
        public Location Southwest { get; set; }
    }


}
