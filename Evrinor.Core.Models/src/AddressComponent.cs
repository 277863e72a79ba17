/*
 * Holds one part of a geocoded address: its long text, its short text and the type tags that
 * classify it. These are read from the snake_case keys long_name, short_name and types.
 */
namespace Evrinor.Core.Models
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class AddressComponent
    {
        public AddressComponent()
        {
       
        }

        [DataMember(Name = "long_name")]
        public string LongName { get; set; }

        [DataMember(Name = "short_name")]
        public string ShortName { get; set; }

        [DataMember(Name = "types")]
        public IList<string> Types { get; set; }
    }


}
