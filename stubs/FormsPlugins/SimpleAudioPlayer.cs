// Stand-in for Xam.Plugin.SimpleAudioPlayer: the headless device has no speaker, so a loaded sound that is
// played is printed by the text screen (Android.Headless.Display.Transient, as the toasts are).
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
            return new ScreenAudioPlayer();
        }

        class ScreenAudioPlayer : ISimpleAudioPlayer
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
                    Android.Headless.Display.Transient($"sound: played ({loadedBytes} bytes)");
                }
            }
        }
    }
}
