/*
 * Plays one fixed success sound for scans through an audio service that is either injected or
 * taken from the Splat locator. The constructor preloads the sound so the first PlaySuccess does
 * not have to load it.
 */
using Splat;

namespace Courier.Services.Audio
{
   public class ScanAudioService: IScanAudioService
    {
        private const string SuccessSound = "Courier.Resources.Sounds.sound_success.mp3";

        private readonly IAudioService _audioService;

        public ScanAudioService(IAudioService audioService = null)
        {
            _audioService = audioService ?? Locator.Current.GetService<IAudioService>();

            InitSounds();
        }

        public void PlaySuccess()
        {
           Play(SuccessSound);
        }

        public void Dispose()
        {
            // This disposes the whole audio service it was given, including every player that
            // service caches.
            _audioService.Dispose();
        }

        private void Play(string file)
        {
            _audioService.Play(file);
        }

        private void InitSounds()
        {
            _audioService.Load(SuccessSound);
        }
    }
}
