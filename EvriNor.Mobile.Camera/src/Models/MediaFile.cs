/*
 * Wraps a captured file's raw bytes in a read-only property.
 */
namespace EvriNor.Mobile.Camera.Models;

public class MediaFile
{
    public MediaFile(byte[] bytes)
    {
        this.Bytes = bytes;
    }

    public byte[] Bytes { get; }
}
