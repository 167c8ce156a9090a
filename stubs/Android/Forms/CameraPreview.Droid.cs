// Stands in for the Android side of the CameraPreview library: ScanningOptionsBase, which only 001's (unused)
// copy of the library's Android IDecoder names, and ZXing.Net.Droid.CameraPreviewSettingsForZXing, whose Init
// 001's Platform.Init calls (nothing to set up headless: there is no camera).
namespace CameraPreview
{
    public class ScanningOptionsBase { }
}

namespace ZXing.Net.Droid
{
    public static class CameraPreviewSettingsForZXing
    {
        public static void Init() { }
    }
}
