using System;
using JALRANO.Core.Popup.Pages;
using System.Threading.Tasks;

namespace JALRANO.Core.Popup.Contracts
{
    /// <summary>
    /// Provide all the basic functions of the popup interaction with the specific platform.
    /// </summary>
    public interface IPopupPlatform
    {
        /// <summary>
        /// Invoked when initialized.
        /// </summary>
        event EventHandler OnInitialized;

        /// <summary>
        /// Indicates whether this platform implementation has been initialized.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Accessiblity: indicates whether you have turned on the mobile phone's built-in animation features.
        /// while true，it means you can use the native animation [for IsSystemAnimationEnabled OnAndroid;]
        /// otherwise，need to use an additional plugin such as rg.plugins.popup.animations
        /// </summary>
        bool IsSystemAnimationEnabled { get; }

        /// <summary>
        /// Add the Popup to the support platform.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="page">layer</param>
        Task AddAsync(PopupPage page);

        /// <summary>
        /// Remove the Popup from the support platform.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="page">layer</param>
        Task RemoveAsync(PopupPage page);
    }
}
