/*
 * Immutable scanned tag holding its raw identifier and kind. Alongside it is the shared intent
 * action constant used by both the profile configuration and the receiver filter.
 */
namespace EvriNor.Mobile.Scan.Models
{
    public class PhysicalTag
    {
        public PhysicalTag(string id, PhysicalTagType type)
        {
            Id = id;
            Type = type;
        }

        public string Id { get; }

        public PhysicalTagType Type { get; }
    }
}
namespace EvriNor.Mobile.Scan
{
    public static class Constants
    {
        public const string DataWedgeIntentAction = "barcodescanner.RECVR";
    }
}
