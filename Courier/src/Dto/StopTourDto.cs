/*
 * Position and time captured when a tour is stopped.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Courier.Dto
{
    [ExcludeFromCodeCoverage]
    public class StopTourDto
    {
        public CapturedGeolocationDto CapturedGeolocationDto { get; set; }

        public DateTimeOffset StopTime { get; set; }
    }
}
