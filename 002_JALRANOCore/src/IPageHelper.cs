/*
 * Declares calls for showing feedback to the user: plain, progress, success, error, toast and
 * image messages, and Dismiss.
 */
using System.Threading.Tasks;

namespace JALRANO.Core
{
    public interface IPageHelper
    {
        Task Show(string msg);
        Task ShowProgress(string msg, int value);
        Task ShowSuccess(string msg, int fromSeconds);

        Task ShowError(string msg, int fromSeconds);

        Task ShowToast(string msg, int fromSeconds);

        Task ShowImage(string msg, byte[] image);

        Task Dismiss();
    }
}
