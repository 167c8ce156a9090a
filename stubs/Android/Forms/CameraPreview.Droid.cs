// Stands in for the CameraPreview library's ScanningOptionsBase, which only 001's (unused) copy of the
// library's Android IDecoder names. ZXing.Net.Droid.CameraPreviewSettingsForZXing is in FormsAppCompatActivity.cs.
namespace CameraPreview
{
    public class ScanningOptionsBase { }
}
