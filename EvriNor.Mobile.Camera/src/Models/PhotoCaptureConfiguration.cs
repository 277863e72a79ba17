/*
 * Settings for a photo capture. Quality starts at 100 unless the caller sets it.
 */
namespace EvriNor.Mobile.Camera.Models;

public class PhotoCaptureConfiguration
{
    public int Quality { get; set; } = 100;
}
