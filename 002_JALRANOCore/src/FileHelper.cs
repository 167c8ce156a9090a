using Xamarin.Forms;

namespace JALRANO.Core
{
    /// <summary>
    /// The platform's files, plug-in loading, Bluetooth printing and scanner input (IFileHelper), as the
    /// platform head registers it with DependencyService.
    /// </summary>
    public static class FileHelper
    {
        public static IFileHelper Instance => DependencyService.Get<IFileHelper>(DependencyFetchTarget.GlobalInstance);
    }
}
