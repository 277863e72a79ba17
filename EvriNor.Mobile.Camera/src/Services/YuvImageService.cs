/*
 * Rotates a row-major byte image clockwise in 90-degree steps. Each pass moves the first
 * width*height bytes into the layout of an image with width and height swapped. For more than one
 * step, the result is copied into a reusable buffer and rotated again.
 */
namespace EvriNor.Mobile.Camera.Services;

using System;
using Interfaces;

public class YuvImageService : IYuvImageService
{
    private const int RotationUnit = 90;
    /// <summary>
    /// Allocated at the first call that needs more than one step, sized from that call's output,
    /// and kept for later calls.
    /// </summary>
    private byte[]? _buffer;

    public void Rotate(byte[] input, int width, int height, int degree, ref byte[] output)
    {
        // no degree, just copy
        if (degree == 0)
        {
            // Output must hold at least input.Length bytes.
            System.Array.Copy(input, output, input.Length);
            return;
        }

        while (degree > 0)
        {
            for (var h = 0; h < height; h++)
            {
                for (var w = 0; w < width; w++)
                {
                    var inputIndex = h * width + w;
                    // Example: with width 4 and height 2, the pixel at h=1, w=0 (index 4) lands at
                    // 0*2+(2-1-1)=0.
                    var outputIndex = w * height + (height - 1 - h);

                    if (inputIndex >= input.Length || outputIndex >= input.Length)
                    {
                        break;
                    }

                    output[outputIndex] = input[inputIndex];
                }
            }

            degree -= RotationUnit;

            // For 180, the second pass reads the first pass's result with the sides swapped.
            if (degree != 0)
            {
                // to avoid mass memory allocation create a buffer only if needed
                if (this._buffer is null)
                {
                    this._buffer = new byte[output.Length];
                }

                // make a copy of the current result
                Array.Copy(output, this._buffer, output.Length);

                // rotate to new output
                input = this._buffer;
                (width, height) = (height, width);
            }
        }
    }
}
