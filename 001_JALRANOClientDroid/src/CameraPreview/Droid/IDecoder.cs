/*
 * Declares an async contract for decoding an Android Bitmap into an IScanResult, with settable
 * callback hooks, image dimensions and a scanning-options update method.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using ZXing;

namespace CameraPreview.Droid
{
    public interface IDecoder
    {
        Task<IScanResult> Decode(Bitmap image);

        Func<bool> CanProcessImage { get; set; }

        Func<IScanResult, bool> FinishProcessImage { get; set; }

        Action<Exception> HandleExceptionFromProcessImage { get; set; }

        int ImageSizeX { get; }

        int ImageSizeY { get; }

        void ScanningOptionsUpdate(ScanningOptionsBase options);
    }
}
