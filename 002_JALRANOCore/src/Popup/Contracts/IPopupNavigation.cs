using JALRANO.Core.Popup.Pages;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JALRANO.Core.Popup.Contracts
{
    /// <summary>
    /// Interact the popup stack
    /// </summary>
    public interface IPopupNavigation
    {
        /// <summary>
        /// Gets the popup pages currently on the stack.
        /// </summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        /// <summary>
        /// Pushs a popup on the stack.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="page">Popup instance.</param>
        /// <param name="animate">Using animation.</param>
        Task PushAsync(PopupPage page, bool animate = true);

        /// <summary>
        /// Pop the first popup from the stack.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="animate">Using animation.</param>
        Task PopAsync(bool animate = true);

        /// <summary>
        /// Pop all popup pages from the stack.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="animate">Using animation.</param>
        Task PopAllAsync(bool animate = true);

        /// <summary>
        /// Remove the popup from the stack.
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="page">Popup instance.</param>
        /// <param name="animate">Using animation.</param>
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}
