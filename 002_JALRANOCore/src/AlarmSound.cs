/*
 * Loads an embedded MP3 resource into the shared cross-platform audio player and plays it. Load
 * must run before Play so the player has a stream. Each method swallows any exception thrown
 * inside it, so a missing or failing sound never reaches the caller.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Plugin.SimpleAudioPlayer;

namespace JALRANO.Core
{
    public static class AlarmSound
    {
        public static void Load()
        {
            try
            {

               
                Stream fileStream = typeof(AlarmSound).Assembly.GetManifestResourceStream("JALRANO.Core.Assets.AlarmSound.mp3");
                
                // GetManifestResourceStream returns null when no resource has exactly this name,
                // and then loading is silently skipped.
                if (fileStream != null)
                {
                    
                    CrossSimpleAudioPlayer.Current.Load(fileStream);

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same steps as the parameterless Load, but the caller supplies the full manifest resource
        /// name, such as the one used above.
        /// </summary>
        public static void Load(string name)
        {
            try
            {


                Stream fileStream = typeof(AlarmSound).Assembly.GetManifestResourceStream(name);

                if (fileStream != null)
                {
                    CrossSimpleAudioPlayer.Current.Load(fileStream);

                }
            }
            catch (Exception)
            {
            }
        }

        public static void Play()
        {
            try
            {
                CrossSimpleAudioPlayer.Current.Play();
            }
            catch (Exception)
            {
            }
        }

    }
}
