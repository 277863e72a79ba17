/*
 * Contract for rotating raw image bytes by a degree into a caller-supplied array.
 */
namespace EvriNor.Mobile.Camera.Services.Interfaces;

public interface IYuvImageService
{
    void Rotate(byte[] input, int width, int height, int degree, ref byte[] output);
}
