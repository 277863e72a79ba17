using System.Collections.Generic;
using Newtonsoft.Json;

namespace Courier.Models
{
    /// <summary>
    /// A named quantity of goods with the tags that identify them.
    /// </summary>
    public class Units
    {
        public Units(string unitName, double amount, IReadOnlyList<Tag> tags)
        {
            Name = unitName;
            Amount = amount;
            Tags = tags;
        }

        [JsonProperty("unitName")]
        public string Name { get; }

        public double Amount { get; }

        public IReadOnlyList<Tag> Tags { get; }
    }
}
