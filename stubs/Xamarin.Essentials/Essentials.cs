// Stand-in for Xamarin.Essentials (device info, app info, preferences, permissions, pickers, display):
// the members JALRANO calls, for the headless host. Files live in the device's data folder
// (Android.Headless.DeviceFolders.Data: JALRANO_DATA, default ./appdata); what the device would show or do
// (vibration, the settings screen) is printed by the text screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>Key/value settings kept in preferences.json in the device's data folder.</summary>
    public static class Preferences
    {
        static readonly object sync = new object();

        static string FilePath
        {
            get
            {
                string folder = Android.Headless.DeviceFolders.Data;
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, "preferences.json");
            }
        }

        static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static string Get(string key, string defaultValue)
        {
            lock (sync)
            {
                return Load().TryGetValue(key, out string value) ? value : defaultValue;
            }
        }

        public static void Set(string key, string value)
        {
            lock (sync)
            {
                var all = Load();
                all[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
            }
        }
    }

    /// <summary>The installed app: its version is the manifest's.</summary>
    public static class AppInfo
    {
        public static string VersionString => Android.Headless.Manifest.VersionName;

        public static string BuildString => Android.Headless.Manifest.VersionCode;

        public static void ShowSettingsUI()
        {
            Android.Headless.Display.Transient("settings: the app's settings screen is opened");
        }
    }

    public static class DeviceInfo
    {
        public static string Name => Environment.MachineName;

        public static string VersionString => Environment.OSVersion.Version.ToString();
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    /// <summary>Every permission the app asks for is granted on the host.</summary>
    public static class Permissions
    {
        public abstract class BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }
    }

    public static class Vibration
    {
        public static void Vibrate(TimeSpan duration)
        {
            Android.Headless.Display.Transient($"vibrate: {duration.TotalMilliseconds} ms");
        }
    }

    public static class DeviceDisplay
    {
        public static bool KeepScreenOn { get; set; }
    }

    /// <summary>A picked file.</summary>
    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public Task<Stream> OpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }
    }

    /// <summary>The picker's options: the one caller passes null.</summary>
    public class PickOptions
    {
    }

    /// <summary>The gallery: the person picks the newest file of the device's DATA/Pictures; none there: the picker is cancelled.</summary>
    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync()
        {
            return FilePicker.Newest("Pictures");
        }
    }

    /// <summary>The file browser: the person picks the newest file of the device's DATA/Download; none there: the picker is cancelled.</summary>
    public static class FilePicker
    {
        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            return Newest("Download");
        }

        internal static Task<FileResult> Newest(string folder)
        {
            var file = new DirectoryInfo(Android.Headless.DeviceFolders.Sub(folder)).GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault();
            return Task.FromResult(file == null ? null : new FileResult(file.FullName));
        }
    }
}

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    /// <summary>The host's network: connected while any of its interfaces is not down, unless the JALRANO_NETWORK setting is "off" (flight mode).</summary>
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess =>
            Environment.GetEnvironmentVariable("JALRANO_NETWORK") != "off" && System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                .Any(a => a.OperationalStatus != System.Net.NetworkInformation.OperationalStatus.Down)
                ? NetworkAccess.Internet : NetworkAccess.None;
    }
}
