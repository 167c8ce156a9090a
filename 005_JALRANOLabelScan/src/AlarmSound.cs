/*
 * Loads three MP3 sounds that are built into the assembly and plays them on request. Every method
 * catches all exceptions, so a sound failure never reaches the caller. The alarm sound goes into
 * the shared CrossSimpleAudioPlayer.Current player. The OK and quantity-reminder sounds each get
 * their own player, created as static fields. Load has to run before the play methods for a sound
 * to be loaded.
 */
using Plugin.SimpleAudioPlayer;
using System;

namespace JALRANO.LabelScan
{
    /// <summary>
    /// 声音相关
    /// </summary>
    public static class AlarmSound
    {
        /// <summary>
         /// 音源初始化（进度栏的播放时使用）
         /// </summary>
        public static void Load()
        {
            // All three loads share this one try block, so an exception stops any sounds after it
            // from loading.
            try
            {
                // 检查MP3声音文件是否存在
                var assembly = typeof(AlarmSound).Assembly;
                // The resource name is the default namespace plus the folder path. A null stream
                // means the file is not embedded, and that sound is skipped.
                var stream = assembly.GetManifestResourceStream("JALRANO.LabelScan.Assets.AlarmSound.mp3");
                if (stream != null)
                {
                    // 加载MP3声音文件
                    CrossSimpleAudioPlayer.Current.Load(stream);
                }

                //OK声音播放
                var assembly2 = typeof(AlarmSound).Assembly;
                var stream2 = assembly2.GetManifestResourceStream("JALRANO.LabelScan.Assets.OKPlay.mp3");
                if (stream2 != null)
                {
                    // 加载MP3声音文件
                    okSound.Load(stream2);
                }

                //数量提醒声音播放
                var assembly3 = typeof(AlarmSound).Assembly;
                var stream3 = assembly3.GetManifestResourceStream("JALRANO.LabelScan.Assets.QtyRemind.mp3");
                if (stream3 != null)
                {
                    // 加载MP3声音文件
                    qtyRemindSound.Load(stream3);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 播放(进度栏的播放时使用)
        /// </summary>
        public static void Play()
        {
            try
            {
                // Plays whatever Load put into the shared player, which is the alarm sound.
                CrossSimpleAudioPlayer.Current.Play();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// These players are separate from Current, so each of the three sounds is loaded into its
        /// own instance.
        /// </summary>
        public static ISimpleAudioPlayer okSound = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
        public static ISimpleAudioPlayer qtyRemindSound = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();

        /// <summary>
        /// 播放(OK声音播放时使用)
        /// </summary>
        public static void OKPlay()
        {
            try
            {
                okSound.Play();
            }
            catch (Exception)
            {
            }
        }

        public static void QtyRemindPlay()
        {
            try
            {
                qtyRemindSound.Play();
            }
            catch (Exception)
            {
            }
        }

    }
}
