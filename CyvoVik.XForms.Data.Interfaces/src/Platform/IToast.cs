namespace CyvoVik.XForms.Data.Interfaces.Platform
{
    using System.Threading.Tasks;

    /// <summary>
    /// An interface for displaying native texts and windows across platforms.
    /// </summary>
    public interface IToast
    {
        /// <summary>
        /// Displays a text for a short duration.
        /// </summary>
        /// <param name="text">The text to display.</param>
        void ToastForTextShortDuration(string text);

        /// <summary>
        /// Displays a text for a long duration.
        /// </summary>
        /// <param name="text">The text to display.</param>
        void ToastForTextLongDuration(string text);

        /// <summary>
        /// Displays a pop up window with a text.
        /// </summary>
        /// <param name="text">The text to display.</param>
        /// <param name="isError">Whether the text is an error or not.</param>
        /// <returns>The task associated to the method call.</returns>
        Task<bool> ShowPopUp(string text, bool isError = false);

        /// <summary>
        /// Displays a pop up window with a text and lets the language customize title and ok button.
        /// </summary>
        /// <param name="text">The text to display.</param>
        /// <param name="title">The title of the pop up.</param>
        /// <param name="buttonText">The text of the button.</param>
        /// <returns>The task associated with the method call.</returns>
        Task<bool> ShowPopUp(string text, string title, string buttonText);
    }
}
