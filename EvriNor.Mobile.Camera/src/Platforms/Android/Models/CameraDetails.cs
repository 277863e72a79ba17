/*
 * Pairs a Camera2 camera id with that camera's CameraCharacteristics, both fixed at construction.
 */
namespace EvriNor.Mobile.Camera.Platforms.Android.Models;

using global::Android.Hardware.Camera2;

public class CameraDetails
{
    public CameraDetails(string id, CameraCharacteristics characteristics)
    {
        this.Id = id;
        this.Characteristics = characteristics;
    }

    public string Id { get; }

    public CameraCharacteristics Characteristics { get; }
}
