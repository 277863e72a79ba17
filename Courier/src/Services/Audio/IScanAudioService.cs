using System;

namespace Courier.Services.Audio
{
    /// <summary>
    /// Plays the feedback sounds of the scanner.
    /// </summary>
    public interface IScanAudioService : IDisposable
    {
        void PlaySuccess();
    }
}
