/*
 * Contract exposing scanned tags as an observable stream, whatever the source.
 */
using EvriNor.Mobile.Scan.Models;
using System;

namespace EvriNor.Mobile.Scan.Services.Interfaces
{
    public interface IScanService
    {
        IObservable<PhysicalTag> ScannedTags { get; }
    }
}
