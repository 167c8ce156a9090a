// Stand-in for Xam.Plugin.SimpleAudioPlayer: a loaded sound that is played is printed on the screen.
using System;
using System.IO;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        bool Load(Stream audioStream);

        void Play();
    }

    public static class CrossSimpleAudioPlayer
    {
        static readonly Lazy<ISimpleAudioPlayer> current = new Lazy<ISimpleAudioPlayer>(CreateSimpleAudioPlayer);

        public static ISimpleAudioPlayer Current => current.Value;

        public static ISimpleAudioPlayer CreateSimpleAudioPlayer()
        {
            return new ConsoleAudioPlayer();
        }

        class ConsoleAudioPlayer : ISimpleAudioPlayer
        {
            long loadedBytes = -1;

            public bool Load(Stream audioStream)
            {
                loadedBytes = audioStream.Length;
                return true;
            }

            public void Play()
            {
                if (loadedBytes >= 0)
                {
                    Console.WriteLine($"[sound] played ({loadedBytes} bytes)");
                }
            }
        }
    }
}
