using System;

namespace Courier.Services.Audio
{
    /// <summary>
    /// Plays sounds embedded in the app by their resource name.
    /// </summary>
    public interface IAudioService : IDisposable
    {
        void Load(string file);

        void Play(string file);
    }
}
