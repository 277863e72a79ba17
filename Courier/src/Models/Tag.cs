/*
 * Pairs a tag's identifier with its TagType; both are set only by the constructor.
 */
namespace Courier.Models
{
    public class Tag
    {
        public Tag(string id, TagType type)
        {
            Id = id;
            Type = type;
        }

        public string Id { get; }

        public TagType Type { get; }
    }
}
