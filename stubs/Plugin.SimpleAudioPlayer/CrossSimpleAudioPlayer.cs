// Stand-in for Plugin.SimpleAudioPlayer: a player with no sound output. Load reads the audio into
// memory and Play writes what would be played to the console log.
using System;
using System.IO;

namespace Plugin.SimpleAudioPlayer
{
    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer CreateSimpleAudioPlayer()
        {
            return new SimpleAudioPlayerImplementation();
        }
    }

    public interface ISimpleAudioPlayer : IDisposable
    {
        /// <summary>
        /// False when there is no stream or it holds no data.
        /// </summary>
        bool Load(Stream audioStream);

        void Play();
    }

    public class SimpleAudioPlayerImplementation : ISimpleAudioPlayer
    {
        private byte[] _audio;

        public bool Load(Stream audioStream)
        {
            if (audioStream == null)
            {
                return false;
            }

            using (var memory = new MemoryStream())
            {
                audioStream.CopyTo(memory);
                _audio = memory.Length > 0 ? memory.ToArray() : null;
            }

            return _audio != null;
        }

        public void Play()
        {
            if (_audio != null)
            {
                Console.WriteLine($"[Audio] play {_audio.Length} bytes");
            }
        }

        public void Dispose()
        {
            _audio = null;
        }
    }
}
