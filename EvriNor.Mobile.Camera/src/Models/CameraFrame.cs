/*
 * Immutable holder for one frame's raw bytes and its pixel width and height. The array is stored
 * as given, not copied.
 */
namespace EvriNor.Mobile.Camera.Models;

public class CameraFrame
{
    public CameraFrame(byte[] data, int width, int height)
    {
        this.Data = data;
        this.Width = width;
        this.Height = height;
    }

    public byte[] Data { get; }
    public int Width { get; }
    public int Height { get; }
}
