// Stand-in for Xam.Plugin.Media: the host has no camera and no gallery. The camera saves a blank placeholder photo
// in the device's picture folder ($JALRANO_DATA/Pictures/<Directory>/<Name>); the album is the Core's gallery picker
// (Xamarin.Essentials.MediaPicker: the newest file of $JALRANO_DATA/Pictures, nothing chosen when it holds none).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync();
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new FolderMedia();

        class FolderMedia : IMedia
        {
            /// <summary>A blank 1x1 PNG.</summary>
            static readonly byte[] placeholder = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

            public bool IsCameraAvailable => true;

            public bool IsTakePhotoSupported => true;

            public bool IsPickPhotoSupported => true;

            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                var folder = Path.Combine(Android.Headless.DeviceFolders.Sub("Pictures"), options?.Directory ?? "");
                Directory.CreateDirectory(folder);
                var path = Path.Combine(folder, options?.Name ?? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png");
                File.WriteAllBytes(path, placeholder);
                return Task.FromResult(new MediaFile(path));
            }

            public async Task<MediaFile> PickPhotoAsync()
            {
                var picked = await Xamarin.Essentials.MediaPicker.PickPhotoAsync();
                return picked == null ? null : new MediaFile(picked.FullPath);
            }
        }
    }
}
