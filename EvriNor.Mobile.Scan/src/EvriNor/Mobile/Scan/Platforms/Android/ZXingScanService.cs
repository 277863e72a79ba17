/*
 * Decodes barcodes from a stream of camera frames with ZXing on the task pool and emits each
 * decoded text as a barcode tag through a shared stream. Each frame is first decoded as is,
 * cropped to RecognitionFrame when that is set. On a miss, the frame data is rotated by 90 degrees
 * into a reused buffer and decoded again, with the crop rectangle remapped into rotated
 * coordinates. Frames with no barcode, or that throw IndexOutOfRangeException while decoding, are
 * dropped. One reader and one rotation buffer serve all frames, so the pipeline relies on Rx
 * delivering frames one at a time.
 */
using EvriNor.Mobile.Camera.Services.Interfaces;
using EvriNor.Mobile.Camera.Models;
using EvriNor.Mobile.Scan.Models;
using System;
using System.Drawing;
using ReactiveUI;
using System.Reactive.Linq;
using EvriNor.Mobile.Scan.Services.Interfaces;
using EvriNor.Mobile.Camera.Services;

namespace EvriNor.Mobile.Scan.Platforms.Android
{
    public class ZXingScanService : IScanService
    {
        /// <summary>
        /// Degrees passed to the rotate call for the second decode attempt.
        /// </summary>
        private const int DefaultRotation = 90;

        private readonly IYuvImageService _yuvImageService;
        /// <summary>
        /// Allocated on the first miss, sized to that frame's data, then reused for later frames to
        /// avoid an allocation per frame.
        /// </summary>
        private byte[] _rotatedFrame;

        public ZXingScanService(IObservable<CameraFrame> cameraFrames, IYuvImageService yuvImageService = null)
        {
            _yuvImageService = yuvImageService ?? new YuvImageService();
            var reader = new ZXing.MultiFormatReader();
            // ObserveOn moves decoding off the thread that delivers frames. Publish().RefCount()
            // shares one decode pipeline among all subscribers and only subscribes to the frames
            // while any subscriber exists.
            ScannedTags = cameraFrames
                .ObserveOn(RxApp.TaskpoolScheduler)
                .Where(frame => frame != null)
                .Select(
                    frame =>
                    {
                        var luminanceSource = BuildLuminanceSource(frame);
                        var binaryBitmap = new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(luminanceSource));
                        try
                        {
                            // decodeWithState returns null when nothing is found rather than
                            // throwing, so a null result triggers the rotated retry.
                            var barcode = reader.decodeWithState(binaryBitmap)?.Text;
                            if (barcode == null)
                            {
                                // Clears the reader state left by the failed attempt before
                                // decoding the rotated image.
                                reader.reset();

                                var data = frame.Data;
                                var width = frame.Width;
                                var height = frame.Height;
                                if (_rotatedFrame == null)
                                {
                                    _rotatedFrame = new byte[data.Length];
                                }

                                // Rotates the frame data into _rotatedFrame so a barcode lying
                                // sideways to the first attempt can still be read.
                                _yuvImageService.Rotate(data, width, height, DefaultRotation, ref _rotatedFrame);

                                // Width and height are swapped for the rotated image, and the crop
                                // rectangle is remapped to match.
                                luminanceSource = BuildRotatedLuminanceSource(
                                        new CameraFrame(_rotatedFrame, frame.Height, frame.Width));
                                binaryBitmap = new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(luminanceSource));
                                barcode = reader.decodeWithState(binaryBitmap)?.Text;
                            }

                            return barcode;
                        }
                        catch (IndexOutOfRangeException)
                        {
                            // A decode that throws IndexOutOfRangeException counts as no barcode,
                            // so one bad frame does not end the stream.
                            return null;
                        }
                        finally
                        {
                            // Runs on every path, so reader state from this frame never carries
                            // into the next.
                            reader.reset();
                        }
                    })
                .Where(barcode => barcode != null)
                .Select(barcode => new PhysicalTag(barcode, PhysicalTagType.Barcode))
                .Publish()
                .RefCount();
        }

        public IObservable<PhysicalTag> ScannedTags { get; }

        /// <summary>
        /// Crop region given as fractions of the frame, 0 to 1 on each axis; null means the whole
        /// frame is decoded.
        /// </summary>
        public RectangleF? RecognitionFrame { get; set; }

        /// <summary>
        /// Scales the fractional rectangle to pixels and truncates. For example, a 640x480 frame
        /// with Left 0.25, Top 0.1, Width 0.5 and Height 0.2 gives a 320x96 crop at (160, 48).
        /// </summary>
        private ZXing.PlanarYUVLuminanceSource BuildLuminanceSource(CameraFrame cameraFrame)
        {
            if (!RecognitionFrame.HasValue)
            {
                return BuildDefaultLuminanceSource(cameraFrame);
            }

            var recognitionFrame = RecognitionFrame.Value;
            return new ZXing.PlanarYUVLuminanceSource(
                cameraFrame.Data,
                cameraFrame.Width,
                cameraFrame.Height,
                (int)(recognitionFrame.Left * cameraFrame.Width),
                (int)(recognitionFrame.Top * cameraFrame.Height),
                (int)(recognitionFrame.Width * cameraFrame.Width),
                (int)(recognitionFrame.Height * cameraFrame.Height),
                false);
        }

        /// <summary>
        /// Maps the unrotated rectangle into the rotated frame: the distance from the top becomes
        /// the distance from the right, left becomes top, and width and height trade places. For a
        /// 480x640 frame and the rectangle 0.25, 0.1, 0.5, 0.2, this gives left 0.9, top 0.25,
        /// width 0.2 x 480 = 96 and height 0.5 x 640 = 320. The result is a 96x320 crop at (0.9 x
        /// 480 - 96, 160) = (336, 160).
        /// </summary>
        private ZXing.PlanarYUVLuminanceSource BuildRotatedLuminanceSource(CameraFrame cameraFrame)
        {
            if (!RecognitionFrame.HasValue)
            {
                return BuildDefaultLuminanceSource(cameraFrame);
            }

            var recognitionFrame = RecognitionFrame.Value;
            var left = 1 - recognitionFrame.Top;
            var top = recognitionFrame.Left;
            var width = recognitionFrame.Height * cameraFrame.Width;
            var height = recognitionFrame.Width * cameraFrame.Height;
            return new ZXing.PlanarYUVLuminanceSource(
                cameraFrame.Data,
                cameraFrame.Width,
                cameraFrame.Height,
                (int)(left * cameraFrame.Width - width),
                (int)(top * cameraFrame.Height),
                (int)width,
                (int)height,
                false);
        }

        /// <summary>
        /// Covers the full frame, with no crop and no horizontal mirroring.
        /// </summary>
        private ZXing.PlanarYUVLuminanceSource BuildDefaultLuminanceSource(CameraFrame cameraFrame) =>
            new ZXing.PlanarYUVLuminanceSource(
                cameraFrame.Data,
                cameraFrame.Width,
                cameraFrame.Height,
                0,
                0,
                cameraFrame.Width,
                cameraFrame.Height,
                false);
    }
}
