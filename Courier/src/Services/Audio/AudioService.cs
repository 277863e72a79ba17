/*
 * Plays embedded sound resources, keeping one loaded audio player per resource name and creating
 * it on demand. Load reads the resource from this assembly and caches the player only if loading
 * succeeds. Play loads the sound first when its name is not cached yet, and Dispose releases every
 * cached player and empties the cache.
 */
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reflection;
using EvriNor.Mobile.Core.Services.Interfaces;
using Plugin.SimpleAudioPlayer;
using Splat;

namespace Courier.Services.Audio
{
    public class AudioService : IAudioService
    {
        /// <summary>
        /// Names passed to Load and Play are looked up in the assembly that contains this class, so
        /// they must be full manifest resource names such as the one ScanAudioService uses.
        /// </summary>
        private static readonly Assembly Assembly = typeof(AudioService).Assembly;

        private readonly ILoggingService _logService;

        private readonly Dictionary<string, ISimpleAudioPlayer> _players = new();

        public AudioService(ILoggingService logService = null)
        {
            _logService = (logService ?? Locator.Current.GetService<ILoggingService>()).Bind(this);

            _logService.Information("Created");
        }

        public void Load(string file)
        {
            _logService.Information("Loading {file}", file);
            // Repeated loads of the same name return here, so each name has at most one player.
            if (_players.ContainsKey(file))
            {
                _logService.Information("{file} already loaded", file);
                return;
            }

            var player = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            var stream = Assembly.GetManifestResourceStream(file);
            // A failed load caches nothing, so the next Load or Play for that name tries again.
            if (player.Load(stream))
            {
                _logService.Information("{file} loaded", file);
                _players.Add(file, player);
            }
            else
            {
                _logService.Information("{file} loading failed", file);
            }
        }

        public void Play(string file)
        {
            _logService.Information("Playing {file}", file);
            if (! _players.ContainsKey(file))
            {
                Load(file);
            }

            // If loading just failed, no player was added, so nothing is played this time.
            if (! _players.TryGetValue(file, out var player))
            {
                return;
            }

            player.Play();
            _logService.Information("{file} played", file);
        }

        public void Dispose()
        {
            _logService.Information("Disposing");
            foreach (var player in _players.Values)
            {
                player.Dispose();
            }

            // Because the cache is cleared here, a later Play builds fresh players through Load
            // instead of reaching disposed ones.
            _players.Clear();
            _logService.Information("Disposed");
        }
    }
}
