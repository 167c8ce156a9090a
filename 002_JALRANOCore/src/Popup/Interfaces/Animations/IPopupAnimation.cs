using JALRANO.Core.Popup.Pages;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.Core.Popup.Interfaces.Animations
{
    /// <summary>
    /// See: https://github.com/exyte/Macaroon
    /// Transitioning animation interface.
    /// </summary>
    public interface IPopupAnimation
    {
        /// <param name="content">content.</param>
        /// <param name="page">child view.</param>
        /// <summary>
        /// used to prepare the initial animation state.
        /// </summary>
        void Preparing(View content, PopupPage page);

        /// <summary>
        /// future reserve.
        /// </summary>
        /// <param name="content">content.</param>
        /// <param name="page">child view.</param>
        void Disposing(View content, PopupPage page);

        /// <param name="content">content.</param>
        /// <param name="page">child view.</param>
        /// <returns>The async.</returns>
        /// <summary>
        /// 打开弹窗的动画
        /// </summary>
        Task Appearing(View content, PopupPage page);

        /// <param name="content">content.</param>
        /// <param name="page">child view.</param>
        /// <returns>The async.</returns>
        /// <summary>
        /// animation of closing the pop-up window.
        /// </summary>
        Task Disappearing(View content, PopupPage page);
    }
}
