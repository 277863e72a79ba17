/*
 * Photo capture contract: TakePhoto yields MediaFile results for a configuration on a given
 * scheduler.
 */
namespace EvriNor.Mobile.Camera.Services.Interfaces;

using System;
using System.Reactive.Concurrency;
using Models;

public interface ICameraService
{
    IObservable<MediaFile> TakePhoto(
        PhotoCaptureConfiguration configuration,
        IScheduler scheduler);
}
